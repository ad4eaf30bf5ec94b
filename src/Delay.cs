using UnityEngine;

public class Delay : MonoBehaviour {

    // Delay time 1 seconds
    public float delayTime = 1f;
	
	// Use this for initialization
	void Start () {

        // Deactivate this gameObject at first
        gameObject.SetActiveRecursively(false);

        Invoke("DelayFunc", delayTime);
	}
	
  

    /// <summary>
    /// Reactivates this object and its children delayTime seconds after Start.
    /// </summary>
    void DelayFunc()
    {
        gameObject.SetActiveRecursively(true);
    }
}
