/*
 * Holds five static dictionaries, keyed by unit id, that PathDir fills by height band and empties
 * in Reset. Start replaces them with new empty ones, so PathDir code that touches them needs this
 * Start to have run. startRun enables PathDir on children 0 to count minus one, one child per
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathStart : MonoBehaviour
{
    public static Dictionary<int, GameObject> group1;
    public static Dictionary<int, GameObject> group2;
    public static Dictionary<int, GameObject> group3;
    public static Dictionary<int, GameObject> group4;
    public static Dictionary<int, GameObject> group5;

    int count = 0;


    GameObject[] children;

    // Use this for initialization
    void Start()
    {
        group1 = new Dictionary<int, GameObject>();
        group2 = new Dictionary<int, GameObject>();
        group3 = new Dictionary<int, GameObject>();
        group4 = new Dictionary<int, GameObject>();
        group5 = new Dictionary<int, GameObject>();
    }

    IEnumerator startRun()
    {
        for (int i = 0; i < count; ++i)
        {
            transform.GetChild(i).gameObject.GetComponent<PathDir>().enabled = true;
            yield return 0;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
