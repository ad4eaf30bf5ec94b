using UnityEngine;
using UnityEngine.UI;

public class SetGoodsName : MonoBehaviour {

    public Animator ani;
    // Use this for initialization
    void Start () {
		int shopcounts = transform.childCount;
        for (int i = 0; i < shopcounts; i++)
        {
            // Children are named 1..n in hierarchy order, so reordering them changes their names.
            transform.GetChild(i).gameObject.name = (i + 1).ToString();
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
