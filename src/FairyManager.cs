/*
 * Once Init starts it, a coroutine calls SpawnFairy repeatedly, once every FairySpawnInterval
 * seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

using Hellmade.Sound;

public class FairyManager : Singleton<FairyManager> {

    public float FairySpawnInterval = 360f;
    
    public void Init() {
        StartCoroutine(SpawnFairyCoroutine());
    }

    IEnumerator SpawnFairyCoroutine() {
        // The wait is built once, so changes to FairySpawnInterval after Init do not change the
        // spacing.
        WaitForSeconds wait = new WaitForSeconds(FairySpawnInterval);
        while(true) {
            yield return wait;
            SpawnFairy();
        }
    }


    public void SpawnFairy() {
    }
}
