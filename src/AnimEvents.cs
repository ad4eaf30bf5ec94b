/*
 * Plays audio clips for a game object. PlaySkill spawns a copy of the SkillAudio prefab at the
 * position of enemyself, which Start and Update refresh each frame, plays the clip there and
 * destroys the copy after DestroyTime seconds. PlayAudio plays the clip on audioS instead.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour {

	public AudioSource audioS;
	public Vector3 Enemylocation { get; set; }
	public GameObject enemyself;
	public GameObject SkillAudio;
	public float DestroyTime = 5f;


	// Use this for initialization
	void Start () {
		Enemylocation = enemyself.GetComponent<Transform>().position;
	}
	
	// Update is called once per frame
	void Update () {
		Enemylocation = enemyself.GetComponent<Transform>().position;
	}

	private void PlaySkill(AudioClip audio) {
		GameObject audioObject = Instantiate(SkillAudio,Enemylocation,Quaternion.identity);
		audioObject.GetComponent<AudioSource> ().PlayOneShot (audio);
		Object.Destroy (audioObject, DestroyTime);
	}
	private void PlayAudio(AudioClip audio) {
		// Random.Range with float arguments includes both ends, so the volume falls between 0.5
		// and 0.681.
		audioS.volume = Random.Range(0.5f , 0.681f);
		audioS.PlayOneShot (audio);
	} 
}
