/*
 * Spawns dialogue popups from the "Popups" pool under this transform and despawns them when they
 * close. Critical dialogues are queued and shown one at a time, and each close spawns the next.
 * Only one normal box is kept: a request of higher category hides the current box and waits as
 * pending data until the close handler spawns it, while equal or lower requests are dropped. Enemy
 * dialogues spawn unconditionally, each with its own close binding. Init must run before
 * ShowCritical, since Init creates the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class DialogueHandler : MonoBehaviour
{
    [SerializeField]
    private RectTransform selfRect;
    
    [SerializeField]
    private RectTransform criticalMessagePrefab;
    
    [SerializeField]
    private RectTransform normalMessagePrefab;
    
    [SerializeField]
    private RectTransform enemyMessagePrefab;

    private Queue<CriticalDialogueData> cricticalDialogues;
    [ReadOnly]
    public CricticalDialogueBox activeCritcalDialogue;
    [ReadOnly]
    public NormalDialogueBox activeNormalDialogue;

    [ReadOnly]
    public EnemyDialgogueBox activeEnemyDialogue;
    NormalDialogueData pendingData;

    public void Init(){
        activeCritcalDialogue = null;
        cricticalDialogues = new Queue<CriticalDialogueData>();
    }

    public void ShowCritical(CriticalDialogueData dialogue){
        cricticalDialogues.Enqueue(dialogue);
        // A box is spawned only when none is open; otherwise the entry waits in the queue until
        // CriticalDialogueClosed takes it.
        if(activeCritcalDialogue == null){
            CreateCriticalDialogue();
        }
    }

    public void ShowNormal(NormalDialogueData dialogue){
        if(activeNormalDialogue == null){
            pendingData = null;
            CreateNormalDialogue(dialogue);
        }else if(activeNormalDialogue.category < dialogue.dialogueType){
            pendingData = dialogue;
            activeNormalDialogue.Hide();
        }else{
            Debug.Log(dialogue.assigneeName+"/'s message ignored because of low priority");
        }
    }

    public void ShowEnemyDialogue(DialogueData dialogue)
    {
        CreateEnemyDialogue(dialogue);
    }

    public void HideCritical(){
        if(activeCritcalDialogue == null){
            return;
        }
        activeCritcalDialogue.Hide();
    }

    void CreateCriticalDialogue(){
        Transform popup = PathologicalGames.PoolManager.Pools["Popups"].Spawn(criticalMessagePrefab);
        popup.SetParent(transform);
        popup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        activeCritcalDialogue = popup.GetComponent<CricticalDialogueBox>();
        activeCritcalDialogue.OnDialogueClosed += CriticalDialogueClosed;
        activeCritcalDialogue.Show(cricticalDialogues.Dequeue());
    }

    void CriticalDialogueClosed(){
        activeCritcalDialogue.OnDialogueClosed -= CriticalDialogueClosed;

        PathologicalGames.PoolManager.Pools["Popups"].Despawn(activeCritcalDialogue.transform);
        // Cleared before the queue check so the next CreateCriticalDialogue assigns a fresh box.
        activeCritcalDialogue = null;

        if(cricticalDialogues.Count>0){
            CreateCriticalDialogue();
        }
    }

    void CreateNormalDialogue(NormalDialogueData data){
        Transform popup = PathologicalGames.PoolManager.Pools["Popups"].Spawn(normalMessagePrefab);
        popup.SetParent(transform);
        popup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        activeNormalDialogue = popup.GetComponent<NormalDialogueBox>();
        activeNormalDialogue.OnDialogueClosed += NormalDialogueClosed;
        activeNormalDialogue.Show(data);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_JEEVES_ENTRY_2);
    }

    void NormalDialogueClosed(){
        activeNormalDialogue.OnDialogueClosed -= NormalDialogueClosed;
        
        PathologicalGames.PoolManager.Pools["Popups"].Despawn(activeNormalDialogue.transform);

        // During a swap, activeNormalDialogue is not nulled because CreateNormalDialogue reassigns
        // it at once; pendingData is cleared only after the new box exists.
        if(pendingData == null){
            activeNormalDialogue = null;
        }else{
            CreateNormalDialogue(pendingData);
            pendingData = null;
        }
    }
    void CreateEnemyDialogue(DialogueData data)
    {
        Transform popup = PathologicalGames.PoolManager.Pools["Popups"].Spawn(enemyMessagePrefab);
        popup.SetParent(transform);
        popup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        activeEnemyDialogue = popup.GetComponent<EnemyDialgogueBox>();
        EnemyCloser closer = new EnemyCloser { owner = this, box = activeEnemyDialogue };
        activeEnemyDialogue.OnDialogueClosed += closer.Closed;
        activeEnemyDialogue.Show(data);
    }

    // Binds each enemy box to its own close handler so the box that closed is the one released.
    private class EnemyCloser
    {
        public DialogueHandler owner;
        public EnemyDialgogueBox box;

        public void Closed()
        {
            box.OnDialogueClosed -= Closed;
            owner.EnemyDialogueClosed(box);
        }
    }

    void EnemyDialogueClosed(EnemyDialgogueBox box)
    {
        PathologicalGames.PoolManager.Pools["Popups"].Despawn(box.transform);
        // The field is cleared only if this is still the latest enemy box, so an older box closing
        // leaves a newer one tracked.
        if(activeEnemyDialogue == box){
            activeEnemyDialogue = null;
        }
    }
}
