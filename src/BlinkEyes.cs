using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkEyes : MonoBehaviour {

    public Image head;

    public string openEyesSpriteSuffix = "_Open";
    public string closedEyesSpriteSuffix = "_Closed";

    public float minInterval = 2.5f;
    public float maxInterval = 7.5f;

	// Use this for initialization
	void Start () {
        // Replaces any head assigned in the Inspector with this object's own Image, which is null
        // if there is none.
        head = GetComponent<Image>();
	}
	
    public IEnumerator Blink()
    {
        yield return null;
    }

	// Update is called once per frame
	void Update () {
		
	}
}
