using UnityEngine;

/*! 
 \~korean 특정 모델에 종속된 파라메터에 대한 처리는 각 개발 프로젝트에 따라 달라지므로
 몇 가지 샘플 코드만 제공합니다. 실제 사용 시 프로그램에 맞게 코드를 수정해 주셔야 합니다. \~
 \~chinese 특정모델에 종속된 파라메터에 대한 처리는 각 개발 프로젝트에 따라 달라지므로
 몇 가지 샘플 코드만 제공합니다. 실제 사용 시 프로그램에 맞게 코드를 수정해 주셔야 합니다. \~
 \~english Because processing for a model's params varies with project, some sample codes are provided only. You need to modify sample codes \~
*/


public class EffectScriptSample : NcEffectBehaviour {



}
