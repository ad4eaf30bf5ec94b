using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLogin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    public void LoadSceneClick()
    {
        // Build index 1, so the scene build order must keep it there.
        SceneManager.LoadScene(1);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
