/*
 * Stacks buff notifications on a panel. SpawnBuffElement takes a BufflElement from the
 * BuffElements pool and tracks it until its despawn event removes it. SpawnTimedBuffElement
 * collects timed icons in a single TimedBuffHolder strip that is kept as the last child. The strip
 * counts as one of the maxActiveStrips rows, so while it exists one fewer regular element fits
 * before the one with the lowest remainingTime is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;

public class BuffPanel : MonoBehaviour {

	[SerializeField] private Transform buffPrefab;
	[SerializeField] private Transform timedBuffStripPrefab;
	[SerializeField] private Transform timedBuffIconPrefab;
	[SerializeField] private int maxActiveStrips = 4;

	private List<BufflElement> activeElements;
	private List<TimedBuffElement> activeTimedElements;
	private TimedBuffHolder timedStrip;

	void Awake(){
		activeElements = new List<BufflElement> ();
		activeTimedElements = new List<TimedBuffElement> ();
	}

	public BufflElement SpawnBuffElement(){
		// Example with the default of 4: without a strip, the fifth element evicts one; with a
		// strip, the fourth does.
		if ((timedStrip == null && activeElements.Count >= maxActiveStrips) || (timedStrip != null && activeElements.Count >= maxActiveStrips-1)) {
			DespawnLast ();
		}

		Transform t = PoolManager.Pools["BuffElements"].Spawn(buffPrefab);

		if (timedStrip != null) {
			// childCount - 2 puts the new element just ahead of the final child, keeping the timed
			// strip at the bottom.
			t.SetSiblingIndex (transform.childCount - 2);
		}

		BufflElement ele = t.GetComponent<BufflElement> ();

		ele.OnDespawnEvent += OnDespawn;
		activeElements.Add (ele);

		return ele;
	}

	public TimedBuffElement SpawnTimedBuffElement(){
		if (timedStrip == null) {
			Transform t = PoolManager.Pools["BuffElements"].Spawn(timedBuffStripPrefab);
			timedStrip = t.GetComponent<TimedBuffHolder> ();
			
			t.SetAsLastSibling ();
			
			timedStrip.Show ();
		}

		Transform itt = PoolManager.Pools["BuffElements"].Spawn(timedBuffIconPrefab);

		TimedBuffElement ele = itt.GetComponent<TimedBuffElement> ();

		activeTimedElements.Add (ele);

		itt.SetParent (timedStrip.holder);

		return ele;
	}

	public void Despawn(TimedBuffElement element){

		activeTimedElements.Remove (element);
		element.Despawn ();

		// Once its last icon goes, the strip is hidden and forgotten, so the next timed element
		// spawns a fresh strip.
		if (activeTimedElements.Count == 0) {
			timedStrip.Hide ();
			timedStrip = null;
		}
	}

	public void DespawnLast(){
		// Needs at least one active element. remainingTime counts up from the last Show or
		// UpdateMessage, so the element picked is the one shown or refreshed most recently.
		BufflElement t = activeElements [0];

		for (int i = 0; i < activeElements.Count; i++) {
			if (activeElements [i].remainingTime < t.remainingTime) {
				t = activeElements [i];
			}
		}

		t.Hide ();
	}

	private void OnDespawn(BufflElement element){
		element.OnDespawnEvent -= OnDespawn;
		activeElements.Remove (element);
	}
}
