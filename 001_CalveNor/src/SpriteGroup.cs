/*
 * Applies one alpha or one colour to a cached set of SpriteRenderers under this object, and can
 * snapshot and restore their colours. ExecuteInEditMode and the OnValueChanged hooks let inspector
 * edits take effect in the editor. PrendiChildren must fill listaSpriteRenderer before the other
 * methods run, since each of them loops over it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteGroup : MonoBehaviour
{
    [OnValueChanged(nameof(SetAlfaEditor)), RangeStackable(0, 1)] public float alfa = 1f;
    [OnValueChanged(nameof(SetColoreEditor))] public Color colore;

    [ReadOnly] public SpriteRenderer[] listaSpriteRenderer = null;
    [ReadOnly] public Color[] coloriIniziali = null;

    [ButtonInspector(nameof(PrendiChildren), null, 0f, 1f, 1.25f, false, false, false), SerializeField] private bool inspector_bottone_19;
    [ButtonInspector(nameof(ImpostaValoriIniziali), null, 0f, 1f, 1.25f, false, false, false), SerializeField] private bool inspector_bottone_191;
    [ButtonInspector(nameof(ReimpostaValoriIniziali), null, 0f, 1f, 1.25f, false, false, false), SerializeField] private bool inspector_bottone_192;

    public void PrendiChildren()
    {
        // Without includeInactive, renderers on inactive children are not collected. A
        // SpriteRenderer on this object itself is included.
        listaSpriteRenderer = GetComponentsInChildren<SpriteRenderer>();
    }
    public void ImpostaValoriIniziali()
    {
        coloriIniziali = new Color[listaSpriteRenderer.Length];

        for (int i = 0; i < listaSpriteRenderer.Length; i++)
        {
            SpriteRenderer spriteRenderer = listaSpriteRenderer[i];
            coloriIniziali[i] = spriteRenderer.color;
        }
    }
    public void ReimpostaValoriIniziali()
    {
        // Restores nothing when the snapshot is missing or its size no longer matches, for example
        // after PrendiChildren picked up a new child.
        if (coloriIniziali == null || coloriIniziali.Length != listaSpriteRenderer.Length) return;

        for (int i = 0; i < listaSpriteRenderer.Length; i++)
        {
            SpriteRenderer spriteRenderer = listaSpriteRenderer[i];
            spriteRenderer.color = coloriIniziali[i];
        }
    }

    public void SetAlfa(float alfa)
    {
        for (int i = 0; i < listaSpriteRenderer.Length; i++)
        {
            SpriteRenderer spriteRenderer = listaSpriteRenderer[i];
            Color old = spriteRenderer.color;
            spriteRenderer.color = new Color(old.r, old.g, old.b, alfa);
        }

        this.alfa = alfa;
    }
    public void SetColore(Color colore)
    {
        for (int i = 0; i < listaSpriteRenderer.Length; i++)
        {
            SpriteRenderer spriteRenderer = listaSpriteRenderer[i];
            // Only the RGB of colore is used; alpha comes from the alfa field, so SetColore never
            // changes transparency.
            spriteRenderer.color = new Color(colore.r, colore.g, colore.b, alfa);
        }

        this.colore = colore;
    }

    private void SetAlfaEditor() => SetAlfa(alfa);
    private void SetColoreEditor() => SetColore(colore);

    private void Reset()
    {
        // Order matters: ImpostaValoriIniziali sizes its array from the list that PrendiChildren
        // fills.
        PrendiChildren();
        ImpostaValoriIniziali();
    }
}
