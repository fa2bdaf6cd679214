/*
 * Draws a CurvaBezier into a LineRenderer on Start and/or every LateUpdate, depending on the
 * flags. ExecuteAlways makes this happen in the editor too.
 */
using UnityEngine;

[ExecuteAlways]
public class BezierRenderer : MonoBehaviour
{
	private void Start()
	{
		bool flag = this.onStart;
		if (flag)
		{
			this.Disegna();
		}
	}

	private void LateUpdate()
	{
		bool flag = this.onUpdate;
		if (flag)
		{
			this.Disegna();
		}
	}

	public void Disegna()
	{
		bool flag = this.curva == null;
		if (flag)
		{
			Debug.LogError("Curva non impostata", this);
		}
		else
		{
			// The vertex count is set first, so the renderer holds risoluzioneLinea positions
			// before GetPoints fills them.
			this.lineRenderer.positionCount = this.risoluzioneLinea;
			this.lineRenderer.SetPositions(this.curva.GetPoints(this.risoluzioneLinea));
		}
	}

	private void Reset()
	{
		// Looks up a LineRenderer on the same object when the component is added or reset, and
		// warns if there is none.
		this.lineRenderer = base.gameObject.GetComponent<LineRenderer>();
		bool flag = this.lineRenderer == null;
		if (flag)
		{
			Debug.LogWarning("Componente LineRenderer mancante", this);
		}
	}

	[Tooltip("Esegue il render OnStart")]
	public bool onStart;

	[Tooltip("Esegue il render ogni frame")]
	public bool onUpdate;

	[Tooltip("Quanti vertici ha il lineRenderer")]
	public int risoluzioneLinea;

	[Tooltip("Il componente LineRenderer")]
	public LineRenderer lineRenderer;

	public CurvaBezier curva;
}
