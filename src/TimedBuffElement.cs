/*
 * Holds one timed buff icon with its text and returns itself to the BuffElements pool.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;

public class TimedBuffElement : MonoBehaviour {

	public UnityEngine.UI.Image icon;
	public TextMeshProUGUI message;

	public void Despawn(){
		PoolManager.Pools ["BuffElements"].Despawn (transform);
	}

}
