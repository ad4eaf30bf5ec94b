/*
 * Moves the camera with a target by adding the target's per-frame movement in x and y, keeping
 * camera z fixed.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {

	public float distanceAway;
	public float distanceUp;
	public float smooth;
	
	private GameObject hovercraft;
	private Vector3 targetPosition;

	public Vector3 TotalMoveDis;
	public GameObject follow;

	public Vector3 LastPos;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (null == follow) {
			return;
		}
		// The first delta is measured from LastPos as initially set, zero by default.
		Vector3 deltaPos = follow.transform.position - LastPos;
		deltaPos.z = 0;
		transform.position += deltaPos;
		TotalMoveDis += deltaPos;
		LastPos = follow.transform.position;

	}

	public void Reset(){
	}

}
