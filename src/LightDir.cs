/*
 * Each LateUpdate, also in edit mode, copies the position of the object tagged "lightt" into the
 * "_Pos" vector of this renderer's shared material.
 */
using UnityEngine;

//把灯光位置传给材质
[ExecuteInEditMode]
public class LightDir : MonoBehaviour {
    GameObject lightPosition;
    Vector3 lightPos;





    private void LateUpdate() {
        lightPosition = GameObject.FindWithTag("lightt");
        lightPos = lightPosition.transform.position;

        Renderer rendererComponent = GetComponent<Renderer>();
        if (rendererComponent && rendererComponent.sharedMaterial) {
            rendererComponent.sharedMaterial.SetVector("_Pos", lightPos);
        }
    }
}
