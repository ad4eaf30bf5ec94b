/*
 * Sets the camera's aspect ratio to aspect whenever the component is enabled, editor included.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class ForceAspect : MonoBehaviour
{
    public float aspect = 1.0f;


    void OnEnable()
    {
        GetComponent<Camera>().aspect = aspect;
    }
}
