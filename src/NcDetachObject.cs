using UnityEngine;

/*! \~korean 
void OnUpdateEffectSpeed( float fSpeedRate ) 에서
m_LinkGameObject 를 이펙트의 속도 조절에 맞게 변경해 주어야 합니다. 
일반적으로 하위의 모든 파티클의 속도를 fSpeedRate 로 변경해 주면 됩니다.\~
\~english 
void OnUpdateEffectSpeed( float fSpeedRate ) 에서
m_LinkGameObject 를 이펙트의 속도 조절에 맞게 변경해 주어야 합니다. 
일반적으로 하위의 모든 파티클의 속도를 fSpeedRate 로 변경해 주면 됩니다.\~
\~chinese 
void OnUpdateEffectSpeed( float fSpeedRate ) 에서
m_LinkGameObject 를 이펙트의 속도 조절에 맞게 변경해 주어야 합니다. 
일반적으로 하위의 모든 파티클의 속도를 fSpeedRate 로 변경해 주면 됩니다.\~
*/

public class NcDetachObject : NcEffectBehaviour {

	public	GameObject  m_LinkGameObject;

	/// <summary>
	/// Adds the component to parentObj and links linkObject, which receives speed changes.
	/// </summary>
	public static NcDetachObject	Create(	GameObject parentObj, GameObject linkObject ) 
	{
		NcDetachObject component = parentObj.AddComponent< NcDetachObject >();
		component.m_LinkGameObject = linkObject;
		return component;
	}

	public override void OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime ) 
	{
		// Only runtime speed updates reach the linked object; other updates leave it untouched.
		if( bRuntime )
			AdjustSpeedRuntime( m_LinkGameObject, fSpeedRate );
	}

	
}
