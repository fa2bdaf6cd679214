/*
 * Keeps the GameObject's world position inside per-axis bounds. Start caches the transform and
 * clamps once. After that, Limita runs again each frame in whichever of Update, FixedUpdate or
 * LateUpdate tipoUpdate selects, as long as isAttivo is set. With isAttivo off, clamping happens
 * only in Start and whenever another script calls Limita.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LimitaPosizione : MonoBehaviour
{
	private void Start()
	{
		this.myTransform = base.transform;
		this.Limita();
	}

	private void Update()
	{
		if (this.isAttivo && this.tipoUpdate == TipoUpdate.Update)
		{
			this.Limita();
		}
	}

	private void FixedUpdate()
	{
		if (this.isAttivo && this.tipoUpdate == TipoUpdate.FixedUpdate)
		{
			this.Limita();
		}
	}

	private void LateUpdate()
	{
		if (!this.isAttivo || this.tipoUpdate != TipoUpdate.LateUpdate)
		{
			return;
		}
		this.Limita();
	}

	/// <summary>
	/// Clamps each enabled axis in turn on a copy of the position and writes the copy back after
	/// each change, so later checks see earlier clamps. Example: with limitaMinimaX set,
	/// limiteMinimoX 0 and x at -3, x becomes 0. Limits are inclusive, so a value exactly equal to
	/// a limit is rewritten unchanged.
	/// </summary>
	public void Limita()
	{
		Vector3 vector = this.myTransform.position;
		if (this.limitaMinimaX)
		{
			if (vector.x <= this.limiteMinimoX)
			{
				vector.x = this.limiteMinimoX;
				this.myTransform.position = vector;
			}
		}
		if (this.limitaMassimaX && vector.x >= this.limiteMassimoX)
		{
			vector.x = this.limiteMassimoX;
			this.myTransform.position = vector;
		}
		if (this.limitaMinimaY)
		{
			if (vector.y <= this.limiteMinimoY)
			{
				vector.y = this.limiteMinimoY;
				this.myTransform.position = vector;
			}
		}
		if (this.limitaMassimaY && vector.y >= this.limiteMassimoY)
		{
			vector.y = this.limiteMassimoY;
			this.myTransform.position = vector;
		}
		if (this.limitaMinimaZ)
		{
			if (vector.z <= this.limiteMinimoZ)
			{
				vector.z = this.limiteMinimoZ;
				this.myTransform.position = vector;
				// Returns as soon as the lower Z bound applies, so the upper Z check does not run
				// in that call.
				return;
			}
		}
		if (this.limitaMassimaZ && vector.z >= this.limiteMassimoZ)
		{
			vector.z = this.limiteMassimoZ;
			this.myTransform.position = vector;
		}
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the Inspector. It turns the
	/// component on and leaves every axis unclamped.
	/// </summary>
	private void Reset()
	{
		this.isAttivo = true;
		this.limitaMassimaX = (this.limitaMassimaY = (this.limitaMassimaZ = (this.limitaMinimaX = (this.limitaMinimaY = (this.limitaMinimaZ = false)))));
	}

	[Tooltip("Disattivalo se vuoi chiamarlo da uno script!")]
	public bool isAttivo = true;

	[Header("Opzioni")]
	public TipoUpdate tipoUpdate;

	[ToggleSinistra("X ►")]
	[Tooltip("if ( x >= limiteMassimoX )")]
	[Space]
	public bool limitaMassimaX;

	[EnableIf("limitaMassimaX", false)]
	[Indent]
	public float limiteMassimoX;

	[ToggleSinistra("X ◄")]
	[Tooltip("if ( x >= limiteMinimoX )")]
	public bool limitaMinimaX;

	[EnableIf("limitaMinimaX", false)]
	[Indent]
	public float limiteMinimoX;

	[Space]
	[ToggleSinistra("Y ▲")]
	[Tooltip("if ( y >= limiteMassimoY )")]
	public bool limitaMassimaY;

	[EnableIf("limitaMassimaY", false)]
	[Indent]
	public float limiteMassimoY;

	[ToggleSinistra("Y ▼")]
	[Tooltip("if ( y >= limiteMinimoY )")]
	public bool limitaMinimaY;

	[EnableIf("limitaMinimaY", false)]
	[Indent]
	public float limiteMinimoY;

	[ToggleSinistra("Z ▲")]
	[Tooltip("if ( z >= limiteMassimoZ )")]
	[Space]
	public bool limitaMassimaZ;

	[EnableIf("limitaMassimaZ", false)]
	[Indent]
	public float limiteMassimoZ;

	[Tooltip("if ( z >= limiteMinimoZ )")]
	[ToggleSinistra("Z ▼")]
	public bool limitaMinimaZ;

	[EnableIf("limitaMinimaZ", false)]
	[Indent]
	public float limiteMinimoZ;

	private Transform myTransform;
}
