using UnityEngine;

/// <summary>
/// Fades a footprint out over 300 frames and then destroys it. Because the fade counts frames, its
/// speed depends on frame rate.
/// </summary>
public class FeetController : MonoBehaviour {

	private int dieframe;
	private int framecnt;
	MeshRenderer render;
	// Use this for initialization
	void Start () {
		dieframe = 300;
		framecnt = 0;
		render = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(framecnt<1000)
		{
			framecnt++;
			// Alpha goes from 1 down to 0 in a straight line. For example, at frame 150 it is
			// (300-150)/300 = 0.5.
			render.material.SetFloat("_alpha",((float)dieframe-(float)framecnt )/(float)dieframe);
		}

		else
		{
			framecnt = 0;
		}
		if(framecnt>=dieframe)
		{
			Destroy(gameObject);
		}
	}
}
