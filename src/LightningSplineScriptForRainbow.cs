using DigitalRuby.ThunderAndLightning;
using UnityEngine;

/// <summary>
/// The rainbow power's lightning bolt: a bolt through the points of LightningPath, from the rainbow
/// (point 0) to each candy it strikes. The board fills and moves the points; the bolt follows them.
/// </summary>
public class LightningSplineScriptForRainbow : MonoBehaviour
{
    public ReorderableList_Vector3 LightningPath = new ReorderableList_Vector3();
}
