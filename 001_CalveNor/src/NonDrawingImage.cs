using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Graphic with no mesh and no material rebuilds: nothing is drawn, but it can still be hit by UI
/// raycasts and catch clicks.
/// </summary>
public class NonDrawingImage : Graphic
{
    public override void SetMaterialDirty() { return; } //Overriden to do nothing
    public override void SetVerticesDirty() { return; } //Overriden to do nothing

    protected override void OnPopulateMesh(VertexHelper vh) { return; }
}
