/*
 * At Start, sends the attached NavMeshAgent once toward targetObj's position.
 */
using UnityEngine;

public class navi : MonoBehaviour {

	public Transform targetObj;

	void Start () {
		GetComponent<UnityEngine.AI.NavMeshAgent>().destination = targetObj.position;
	}

}
