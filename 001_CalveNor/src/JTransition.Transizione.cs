/*
 * Runs JTransition's entry and exit by building, on first use, a Transizione component on the same
 * object and copying JTransition's settings into it. Appear and Disappear raise isAppearing or
 * isDisappearing, hand the work to Appari or Scompari, and lower the flag in the completion
 * callback before running the caller's action. The Converti overloads map each English settings
 * type onto its Italian counterpart, returning an empty object or null when there is nothing to
 * copy.
 */
using System;
using UnityEngine;

/// <summary>
/// JTransition is Transizione's English twin: its entry and exit run on a Transizione that holds
/// the same settings.
/// </summary>
public partial class JTransition
{
	/// <summary>
	/// Null until GetTransizione first runs; after that every entry and exit goes through this one
	/// component.
	/// </summary>
	private Transizione transizione;

	private bool IsPlaying() => Application.isPlaying;

	/// <summary>
	/// Takes no arguments so it can be wired to a button event; it runs Appear with no callback,
	/// and DisappearButton likewise uses Disappear's defaults.
	/// </summary>
	public void AppearButton()
	{
		Appear();
	}

	public void DisappearButton()
	{
		Disappear();
	}

	public void Appear(Action callback = null)
	{
		// Raised before handing off and cleared inside the completion callback, so it stays true
		// for the length of the entry.
		isAppearing = true;
		GetTransizione().Appari(() =>
		{
			isAppearing = false;
			if (callback != null)
				callback();
		});
	}

	/// <summary>
	/// With disable the object switches off once the exit is over.
	/// </summary>
	public void Disappear(bool disable = true, Action callback = null)
	{
		// While this is true IsShown reports false, so Play treats a transition that is leaving as
		// hidden and brings it back in.
		isDisappearing = true;
		GetTransizione().Scompari(disable, () =>
		{
			isDisappearing = false;
			if (callback != null)
				callback();
		});
	}

	/// <summary>
	/// Settings are copied only on the first call; changes to JTransition's fields made later never
	/// reach the cached Transizione.
	/// </summary>
	private Transizione GetTransizione()
	{
		if (transizione != null)
			return transizione;
		transizione = gameObject.AddComponent<Transizione>();
		transizione.timeIndipendent = timeIndependent;
		transizione.statico = isStatic;
		transizione.ENTRATA = ENTRY;
		transizione.USCITA = EXIT;
		// Disappear's argument alone decides whether the object switches off.
		transizione.disattivaAllUscita = true;
		transizione.animazioneEntrata = Converti(entryAnimation);
		transizione.animazioneUscita = Converti(exitAnimation);
		return transizione;
	}

	private static Transizione.AnimazioneCompleta Converti(FullAnimation animazione)
	{
		Transizione.AnimazioneCompleta completa = new Transizione.AnimazioneCompleta();
		if (animazione == null)
			return completa;
		completa.SCALA = animazione.SCALE;
		// Each sub-animation is built even when the English one is null, with Converti(null)
		// giving default parameters.
		completa.scala = new Transizione.AnimazioneScala { parametri = Converti(animazione.scale?.parameters) };
		completa.MOVIMENTO = animazione.MOVEMENT;
		completa.movimento = new Transizione.AnimazioneMovimento { parametri = Converti(animazione.movement?.parameters) };
		if (animazione.movement != null)
		{
			// Cast through int, so TipoMovimento must list its members in the same order as the
			// enum of movementType.
			completa.movimento.tipoMovimento = (Transizione.AnimazioneMovimento.TipoMovimento)(int)animazione.movement.movementType;
			completa.movimento.coordinateLocali = animazione.movement.localCoordinates;
			completa.movimento.posizioneMovimento = animazione.movement.movementPosition;
		}
		completa.ROTAZIONE = animazione.ROTATION;
		completa.rotazione = new Transizione.AnimazioneRotazione { parametri = Converti(animazione.rotation?.parameters) };
		completa.OPACITA = animazione.OPACITY;
		completa.opacita = new Transizione.AnimazioneOpacita { parametri = Converti(animazione.opacity?.parameters) };
		if (animazione.opacity != null)
		{
			completa.opacita.opacita = animazione.opacity.opacity;
			// An empty or null name leaves Transizione's own default property name in place.
			if (!string.IsNullOrEmpty(animazione.opacity.colorPropertyName))
				completa.opacita.nomeProprietaColore = animazione.opacity.colorPropertyName;
		}
		completa.SUONO = animazione.SOUND;
		completa.suono = new Transizione.ParametriSuono();
		if (animazione.sound != null)
		{
			completa.suono.suono = animazione.sound.sound;
			completa.suono.pitch = animazione.sound.pitch;
			completa.suono.randomPitch = animazione.sound.randomPitch;
			completa.suono.volume = animazione.sound.volume;
		}
		completa.eventoAnimazioneIniziata = Converti(animazione.animationStartedEvent);
		completa.eventoAnimazioneFinita = Converti(animazione.animationFinishedEvent);
		return completa;
	}

	private static ParametriAnimazione Converti(AnimationParameters parametri)
	{
		ParametriAnimazione convertiti = new ParametriAnimazione();
		if (parametri == null)
			return convertiti;
		convertiti.delay = parametri.delay;
		convertiti.durata = parametri.duration;
		convertiti.curva = parametri.curve;
		convertiti.scala = parametri.scale;
		convertiti.larghezza = parametri.width;
		convertiti.altezza = parametri.height;
		convertiti.angolo = parametri.angle;
		convertiti.posizione = parametri.position;
		convertiti.colore = parametri.color;
		return convertiti;
	}

	private static EventoWrapped Converti(WrappedEvent evento)
	{
		// No event, or one whose inner evento is null, becomes null rather than an empty
		// EventoWrapped.
		if (evento == null || evento.evento == null)
			return null;
		EventoWrapped convertito = new EventoWrapped();
		convertito.evento = evento.evento;
		return convertito;
	}
}
