using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CaricatoreSceneAsync
{
	//PROPRIETA | FIELDS
	//------------------------------------------------------------------------------------
	//public
	public float progresso = 0;
	//private
	private AsyncOperation operazioneAsincrona;
	private bool scenaCaricata = false;

	//METODI | METHODS
	//------------------------------------------------------------------------------------
	//PUBLIC
	public bool ScenaCaricata { get{ return scenaCaricata; } }

	/// <summary>
	/// Starts loading the scene at once, on chiamante's coroutines.
	/// </summary>
	public CaricatoreSceneAsync(string nomeScena, MonoBehaviour chiamante, bool attivaScenaAlCompletamento = false, bool additiva = false, Action callbackOnCaricata = null, Action<float> callbackOnUpdate = null)
	{
		chiamante.StartCoroutine(CoroutineCaricaScenaAsync(nomeScena, attivaScenaAlCompletamento, additiva, callbackOnCaricata, callbackOnUpdate));
	}

	/// <summary>
	/// Allows the loaded scene to activate and clears the loaded flag; both callbacks are ignored.
	/// </summary>
	public void AttivaScena(Action callbackSuccesso = null, Action callbackFallimento = null)
	{
		if (operazioneAsincrona != null)
			operazioneAsincrona.allowSceneActivation = true;
		scenaCaricata = false;
	}

	public IEnumerator CoroutineCaricaScenaAsync(string nomeScena, bool attivaScenaAlCompletamento = false, bool additiva = false, Action callbackOnCaricata = null, Action<float> callbackOnUpdate = null)
	{
		LoadSceneMode modalitaCaricamento = additiva ? LoadSceneMode.Additive : LoadSceneMode.Single;

		// Unity reports progress up to 0.9 while activation is held back; the scene only finishes,
		// and isDone only turns true, after allowSceneActivation is set.
		operazioneAsincrona = SceneManager.LoadSceneAsync(nomeScena, modalitaCaricamento);
		operazioneAsincrona.allowSceneActivation = attivaScenaAlCompletamento; // Evita l'attivazione automatica della scena
		bool callbackChiamata = false;

		while(!operazioneAsincrona.isDone)
		{
			progresso = operazioneAsincrona.progress;

			// Chiama onProgress se specificato
			if (callbackOnUpdate != null)
				callbackOnUpdate(operazioneAsincrona.progress);

			// Controlla se il caricamento è completo
			if (progresso >= 0.9f && !attivaScenaAlCompletamento && !callbackChiamata)
			{
				// When activation was not asked for up front, the scene waits at 0.9 until
				// AttivaScena is called; the loaded callback fires only once.
				callbackChiamata = true; // Permetti all'utente di attivare la scena
				scenaCaricata = true;

				// Chiama onComplete se specificato
				if (callbackOnCaricata != null)
					callbackOnCaricata();
			}

			yield return null; // Attendi il prossimo frame
		}

		yield return null;
	}
}
