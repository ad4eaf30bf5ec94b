using UnityEngine;

/*! \~korean 
자동으로 Active 시키지 않는다.
\~english 
Prevent auto active processing of child objects
\~chinese 
자동으로 Active 시키지 않는다.
\~
*/
public class NcDontActive : NcEffectBehaviour {
	
	/// <summary>
	/// Awake and OnEnable both deactivate, so any activation is immediately undone.
	/// </summary>
	void Awake() 
	{
		gameObject.SetActive( false );	
	}
	
	void OnEnable() 
	{
		gameObject.SetActive( false );	
	}
}
