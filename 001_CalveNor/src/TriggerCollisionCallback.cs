/*
 * Turns Unity physics messages into inspector-configured UnityEvents. Each message handler builds
 * a debug string and hands the collider or collision to one of four filters: Trigger, Trigger2D,
 * Collisione or Collisione2D. When usaTag is on, each filter drops contacts whose tag is not in
 * listaTag. Collisione also drops 3D collisions whose impulse is below a threshold. A contact that
 * passes is logged through DebugPrint, and its event is invoked with this component and the
 * physics data. Reset creates the four event groups that the handlers read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public partial class TriggerCollisionCallback : MonoBehaviour {
	/// <summary>
	/// Only controls which event groups the inspector enables, through Is3D and Is2D. The message
	/// handlers below never check it.
	/// </summary>
	public enum Dimensioni {
		TreDimensioni3D,
		Bidimensionale2D,
	}

	[Header("Impostazioni")]
	public Dimensioni dimensione = Dimensioni.TreDimensioni3D;
	[Tooltip("Attiva il Debug.Log")]
	public bool debugLog = true;

	[Space]
	[HeaderStackable("Chiama l'evento solo se l'impatto supera un certo valore. Non funziona con Trigger, solo Collision", 11, true)]
	[SerializeField]
	private bool inspector_header_31;
	[ToggleSinistra]
	public bool usaSogliaImpatto = false;
	[Indent]
	[EnableIf("usaSogliaImpatto")]
	public float sogliaImpatto = 100f;

	[Space]
	[HeaderStackable("Chiama l'evento solo se la collisione avviene con una delle tag indicate", 11, true)]
	[SerializeField]
	private bool inspector_header_38;
	[ToggleSinistra]
	public bool usaTag = false;

	[Indent]
	[EnableIf("usaTag")]
	public TagDaComparare compareTag = new TagDaComparare();
	[System.Serializable]
	public class TagDaComparare {
		[Reordable] public List<string> listaTag;
		[SerializeField]
		[ButtonInspector("AggiungiElemento", null, 0f, 1f, 1.25f, false, false, false)]
		private bool inspector_bottone_49;
		/// <summary>
		/// Target of the ButtonInspector above. It appends a blank entry to be edited in the
		/// inspector.
		/// </summary>
		void AggiungiElemento() { this.listaTag.Add(""); }
    }

	[SerializeField]
	[HeaderStackable("EVENTI", 16, true)]
	[Space(15f)]
	private bool inspector_header_54;
	[EnableIf("Is3D")]
	public EventiTrigger3D eventiTrigger3D;
	[EnableIf("Is3D")]
	public EventiCollisione3D eventiCollisione3D;

	[EnableIf("Is2D")]
	public EventiTrigger2D eventiTrigger2D;
	[EnableIf("Is2D")]
	public EventiCollisione2D eventiCollisione2D;

	/// <summary>
	/// Referenced by name in the EnableIf attributes on the event groups.
	/// </summary>
	bool Is3D() { return this.dimensione == TriggerCollisionCallback.Dimensioni.TreDimensioni3D; }
	bool Is2D() { return this.dimensione == TriggerCollisionCallback.Dimensioni.Bidimensionale2D; }

	[System.Serializable]
	public class EventiTrigger3D {
		public UnityEventTrigger eventoTriggerEnter;
		public UnityEventTrigger eventoTriggerStay;
		public UnityEventTrigger eventoTriggerExit;
    }
	[System.Serializable]
	public class EventiCollisione3D {
		public UnityEventCollisione eventoCollisionEnter;
		public UnityEventCollisione eventoCollisionStay;
		public UnityEventCollisione eventoCollisionExit;
	}

	[System.Serializable]
	public class EventiTrigger2D {
		public UnityEventTrigger2D eventoTriggerEnter2D;
		public UnityEventTrigger2D eventoTriggerStay2D;
		public UnityEventTrigger2D eventoTriggerExit2D;
	}
	[System.Serializable]
	public class EventiCollisione2D {
		public UnityEventCollisione2D eventoCollisionEnter2D;
		public UnityEventCollisione2D eventoCollisionStay2D;
		public UnityEventCollisione2D eventoCollisionExit2D;
	}

#region TRIGGER 3D

	/// <summary>
	/// The debug string is interpolated before Trigger runs, even when debugLog is false or the
	/// contact is later filtered out.
	/// </summary>
	void OnTriggerEnter(Collider collisore) {
		this.Trigger(collisore, this.eventiTrigger3D.eventoTriggerEnter, $"OnTriggerEnter ({collisore.gameObject.name})");
	}

	void OnTriggerStay(Collider collisore) {
		this.Trigger(collisore, this.eventiTrigger3D.eventoTriggerStay, $"OnTriggerStay ({collisore.gameObject.name})");
	}

	void OnTriggerExit(Collider collisore) {
		this.Trigger(collisore, this.eventiTrigger3D.eventoTriggerExit, $"OnTriggerExit ({collisore.gameObject.name})");
	}

#endregion TRIGGER 3D

#region COLLISION 3D

	/// <summary>
	/// collisione.collider is the other object's collider, so its name and tag are used, not this
	/// object's.
	/// </summary>
	void OnCollisionEnter(Collision collisione) {
		this.Collisione(collisione, this.eventiCollisione3D.eventoCollisionEnter, $"OnCollisionEnter ({collisione.collider.gameObject.name})");
	}

	void OnCollisionStay(Collision collisione) {
		this.Collisione(collisione, this.eventiCollisione3D.eventoCollisionStay, $"OnCollisionStay ({collisione.collider.gameObject.name})");
	}

	void OnCollisionExit(Collision collisione) {
		this.Collisione(collisione, this.eventiCollisione3D.eventoCollisionExit, $"OnCollisionExit ({collisione.collider.gameObject.name})");
	}

#endregion COLLISION 3D

#region TRIGGER 2D

	void OnTriggerEnter2D(Collider2D collisore) {
		this.Trigger2D(collisore, this.eventiTrigger2D.eventoTriggerEnter2D, $"OnTriggerEnter2D ({collisore.gameObject.name})");
	}

	void OnTriggerStay2D(Collider2D collisore) {
		this.Trigger2D(collisore, this.eventiTrigger2D.eventoTriggerStay2D, $"OnTriggerStay2D ({collisore.gameObject.name})");
	}

	void OnTriggerExit2D(Collider2D collisore) {
		this.Trigger2D(collisore, this.eventiTrigger2D.eventoTriggerExit2D, $"OnTriggerExit2D ({collisore.gameObject.name})");
	}

#endregion TRIGGER 2D

#region COLLISION 2D

	void OnCollisionEnter2D(Collision2D collisione) {
		this.Collisione2D(collisione, this.eventiCollisione2D.eventoCollisionEnter2D, $"OnCollisionEnter2D ({collisione.collider.gameObject.name})");
	}

	void OnCollisionStay2D(Collision2D collisione) {
		this.Collisione2D(collisione, this.eventiCollisione2D.eventoCollisionStay2D, $"OnCollisionStay2D ({collisione.collider.gameObject.name})");
	}

	void OnCollisionExit2D(Collision2D collisione) {
		this.Collisione2D(collisione, this.eventiCollisione2D.eventoCollisionExit2D, $"OnCollisionExit2D ({collisione.collider.gameObject.name})");
	}

#endregion COLLISION 2D

	/// <summary>
	/// The threshold is checked before the tag, so a weak hit is logged as a threshold rejection
	/// even if its tag would also fail.
	/// </summary>
	void Collisione(Collision collisione, UnityEventCollisione evento, string messaggioDebug) {
		if (this.usaSogliaImpatto && collisione.impulse.magnitude < this.sogliaImpatto) {
			this.DebugPrint($"ignorato per soglia impatto. Impatto: {collisione.impulse.magnitude}");
			return;
        }
		if (this.usaTag && !compareTag.listaTag.Contains(collisione.collider.tag)) {
			this.DebugPrint($"ignorato per tag \"{collisione.collider.tag}\" non in lista");
			return;
        }
		this.DebugPrint(messaggioDebug);
		// Listeners receive this component and the full Collision, so one handler can serve
		// several callback objects.
		evento.Invoke(this, collisione);
	}
	/// <summary>
	/// Has no impulse check, so usaSogliaImpatto has no effect on 2D collisions.
	/// </summary>
	void Collisione2D(Collision2D collisione, UnityEventCollisione2D evento, string messaggioDebug) {
		if (this.usaTag && !compareTag.listaTag.Contains(collisione.collider.tag)) {
			this.DebugPrint($"ignorato per tag \"{collisione.collider.tag}\" non in lista");
			return;
		}
		this.DebugPrint(messaggioDebug);
		evento.Invoke(this, collisione);
	}

	void Trigger(Collider collider, UnityEventTrigger evento, string messaggioDebug) {
		if (this.usaTag && !compareTag.listaTag.Contains(collider.tag)) {
			this.DebugPrint($"ignorato per tag \"{collider.tag}\" non in lista");
			return;
		}
		this.DebugPrint(messaggioDebug);
		evento.Invoke(this, collider);
	}
	void Trigger2D(Collider2D collider, UnityEventTrigger2D evento, string messaggioDebug) {
		if (this.usaTag && !compareTag.listaTag.Contains(collider.tag)) {
			this.DebugPrint($"ignorato per tag \"{collider.tag}\" non in lista");
			return;
		}
		this.DebugPrint(messaggioDebug);
		evento.Invoke(this, collider);
	}
	/// <summary>
	/// Public so other code can log with the same object-name prefix and the same debugLog switch.
	/// </summary>
	public void DebugPrint(object log) {
		if (this.debugLog) {
			Debug.Log($"[{this.name}] - {log}");
		}
	}



	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor. It assigns fresh,
	/// empty event groups so the handlers never read a null group.
	/// </summary>
	void Reset() {
		this.eventiTrigger3D = new EventiTrigger3D();
		this.eventiCollisione3D = new EventiCollisione3D();
		this.eventiTrigger2D = new EventiTrigger2D();
		this.eventiCollisione2D = new EventiCollisione2D();
	}
}
