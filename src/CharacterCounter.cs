/*
 * On start, logs each distinct character of the assigned text asset once, joined into one string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/* Script to count characters in text file input  */

public class CharacterCounter : MonoBehaviour {

    [SerializeField]
    TextAsset txtFile;

	// Use this for initialization
	void Start ()
    {

        Dictionary<int, char> counter = new Dictionary<int, char>();
        char[] characters = txtFile.text.ToCharArray();

        // Characters are sorted by code before they go into the dictionary, so each code enters in
        // ascending order; for example, "baab" sorts to "aabb" and keeps one 'a' and one 'b'.
        IEnumerable<char> query = from ch in characters orderby (int)ch select ch;

        int inc = -1;
        foreach (char c in query)
        {
            inc = (int)c;
            if (!counter.ContainsKey(inc))
            {
                counter.Add((int) c, c);
            }
        }
        string tnd = string.Empty;
        foreach(char v in counter.Values)
        {
            tnd += v;
        }
        Debug.Log(tnd);
	}
}
