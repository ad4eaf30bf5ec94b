/*
 * Makes the attached camera, in the editor too, render all objects with flatShader while this
 * component is enabled.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class Solidify : MonoBehaviour
{ 
    public Shader flatShader; 
    private Camera cam; 

    void OnEnable() 
    { 
        cam = GetComponent<Camera>(); 
        cam.SetReplacementShader(flatShader, string.Empty);  
    }

    void OnDisable()
    {
        cam.ResetReplacementShader();
    }
}
