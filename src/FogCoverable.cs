/*
 * Shows or hides three skinned meshes under this object according to two FieldOfView visibility
 * events. Each event handler records whether this object's transform is in the list it receives,
 * and Update enables the meshes while either flag is true and disables them otherwise. The
 * handlers are added in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class FogCoverable : MonoBehaviour
{
    private SkinnedMeshRenderer renderer;
    private SkinnedMeshRenderer renderer2;
    private SkinnedMeshRenderer renderer3;
    private SkinnedMeshRenderer renderer4;
    private MeshRenderer renderer5;

    private bool isVisibleBase;
    private bool isVisibleLight;

    private void Start()
    {
        // Needs a first child with at least four children; the meshes come from its children 1 to
        // 3, and GetChild throws if an index is out of range.
        renderer2 = transform.GetChild(0).GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>();
        renderer3 = transform.GetChild(0).GetChild(2).gameObject.GetComponent<SkinnedMeshRenderer>();
        renderer4 = transform.GetChild(0).GetChild(3).gameObject.GetComponent<SkinnedMeshRenderer>();
        isVisibleBase = false;
        isVisibleLight = false;

        FieldOfView.OnTargetsVisibilityChange += FieldOfViewOnTargetsVisibilityChange;
        FieldOfView.OnTargetsVisibilityChange2 += FieldOfViewOnTargetsVisibilityChange2;
    }

    private void Update()
    {
        if (isVisibleBase || isVisibleLight)
        {
            renderer2.enabled = true;
            renderer3.enabled = true;
            renderer4.enabled = true;
        }
        else
        {
            renderer2.enabled = false;
            renderer3.enabled = false;
            renderer4.enabled = false;
        }
    }

    private void OnDestroy()
    {
        FieldOfView.OnTargetsVisibilityChange -= FieldOfViewOnTargetsVisibilityChange;
        FieldOfView.OnTargetsVisibilityChange2 -= FieldOfViewOnTargetsVisibilityChange2;
    }

    /// <summary>
    /// Each event replaces its flag outright, so an object missing from the latest list is hidden
    /// unless the other list still holds it.
    /// </summary>
    private void FieldOfViewOnTargetsVisibilityChange(List<Transform> newTargets)
    {
        isVisibleBase = newTargets.Contains(transform);
    }

    private void FieldOfViewOnTargetsVisibilityChange2(List<Transform> newTargets)
    {
        isVisibleLight = newTargets.Contains(transform);
    }
}
