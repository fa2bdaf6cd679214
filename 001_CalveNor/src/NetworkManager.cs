/*
 * Runs HTTP GET and form POST requests as coroutines started on the MonoBehaviour held in
 * scriptPadre, so that field must be set before any public starter is called. Each public method
 * only builds arguments and starts the matching coroutine. The overloads come in pairs that take
 * either Action<string> or UnityEventStringa callbacks and share the same logic. A coroutine
 * raises its busy flag, waits for the request and lowers the flag. It then calls the success
 * callback with the response text or the failure callback with the error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Networking;

public partial class NetworkManager {

	private MonoBehaviour scriptPadre;
    
	public bool connesso = false;
	public bool isCheckingConnection = false;
	public bool isScaricandoValore = false;
	public bool isCaricandoValore = false;

	public void CheckConnection(Action callbackSuccesso = null, Action callbackFallimento = null,  int tempoTimeOut = 20, string urlDaTestare = "https://connection-test.example/Games/ConnectionTest.txt", bool debug = true) {
		scriptPadre.StartCoroutine(CheckConnectionCoroutine(callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut:tempoTimeOut, urlDaTestare: urlDaTestare, debug: debug));
	}
    
	public IEnumerator CheckConnectionCoroutine(Action callbackSuccesso = null, Action callbackFallimento = null,  int tempoTimeOut = 20, string urlDaTestare = "https://connection-test.example/Games/ConnectionTest.txt", bool debug = true)
	{
		// Cleared first, so connesso reads false while the check runs and after a failure; only
		// the success branch sets it back to true.
		connesso = false;
		isCheckingConnection = true;
		
		UnityWebRequest conn = UnityWebRequest.Get(urlDaTestare);
		// timeout is in seconds: with the default 20, a request that gets no response within 20 s
		// is aborted, its result is not Success, and the failure branch runs.
		conn.timeout = tempoTimeOut;

		yield return conn.SendWebRequest();
		
		// Every non-Success result lands here, including HTTP error statuses such as 404, not only
		// an unreachable network.
		if (conn.result != UnityWebRequest.Result.Success)
		{
			isCheckingConnection = false;

			if (debug) Debug.LogWarning("Impossibile recuperare i dati da: " + urlDaTestare + ". Errore: "+conn.error);
            if (callbackFallimento != null)
				callbackFallimento();
		} else {
				
						
			isCheckingConnection = false;
				
			// downloadedBytes is unsigned and is cast only for printing; the ping figure comes
			// from a response header named ping, so it prints empty when the server sends none.
			if (debug) Debug.Log("Bytes recuperati:" + ((long)conn.downloadedBytes).ToString() + ". Ping: " + conn.GetResponseHeader("ping")+ "ms");
			
			connesso = true;
			if (callbackSuccesso != null)
				callbackSuccesso();
		}
		
	}
	
	
	/* Scarica del testo da un URL */
	public void ScaricaValore(string urlFileTXT, UnityEventStringa callbackSuccesso =null, UnityEventStringa callbackFallimento = null, int tempoTimeOut = 20)
	{
		scriptPadre.StartCoroutine(ScaricaValoreCoroutine(urlFileTXT: urlFileTXT, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut));
	}
	
	/// <summary>
	/// A call with just a URL picks this overload. default(Action&lt;string&gt;) passes a typed
	/// null, so the call resolves to the Action&lt;string&gt; coroutine rather than being ambiguous
	/// with the UnityEventStringa one.
	/// </summary>
	public void ScaricaValore(string urlFileTXT)
	{
	    //non ha bisogno di eventi
	    scriptPadre.StartCoroutine(ScaricaValoreCoroutine(urlFileTXT, default(Action<string>)));
	}
	
	public void ScaricaValore(string urlFileTXT, Action<string> callbackSuccesso = null, Action<string> callbackFallimento = null, int tempoTimeOut = 20)
	{
		scriptPadre.StartCoroutine(ScaricaValoreCoroutine(urlFileTXT: urlFileTXT, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut));
	}
	
	public IEnumerator ScaricaValoreCoroutine(string urlFileTXT, Action<string> callbackSuccesso = null, Action<string> callbackFallimento = null, int tempoTimeOut = 20) {
		
		isScaricandoValore = true;
		
		// The query value built from Time.time makes the URL differ between requests made at
		// different times, so caches don't return an earlier copy. With Time.time 12.5 it becomes
		// 12+5 where the decimal separator is a dot, and 125 where it is a comma. Calls in the
		// same frame share the value.
		UnityWebRequest www = UnityWebRequest.Get(urlFileTXT + "?alongtimeago=" + (Time.time).ToString().Replace(",", "").Replace(".", "+"));
		www.timeout = tempoTimeOut;
		yield return www.SendWebRequest();
		
		if (www.result != UnityWebRequest.Result.Success) {
			
			ahm("Impossibile recuperare i dati da: "+urlFileTXT+". Errore: "+www.error);
		    isScaricandoValore = false;
			if (callbackFallimento != null)
				callbackFallimento(www.error);
		} else {
			// The flag is lowered before the callback runs, so a callback that checks it, or
			// starts another download, sees this one as finished.
			isScaricandoValore = false;
			if (callbackSuccesso != null)
				callbackSuccesso(www.downloadHandler.text);
			ahn("Dati recuperati da: "+urlFileTXT);
		}
	}

	/// <summary>
	/// Same steps as the Action&lt;string&gt; version, with the callbacks invoked as events.
	/// </summary>
	public IEnumerator ScaricaValoreCoroutine(string urlFileTXT, UnityEventStringa callbackSuccesso = null, UnityEventStringa callbackFallimento = null, int tempoTimeOut = 20) {
		
		isScaricandoValore = true;
		
		UnityWebRequest www = UnityWebRequest.Get(urlFileTXT + "?alongtimeago=" + (Time.time).ToString().Replace(",", "").Replace(".", "+"));
		www.timeout = tempoTimeOut;
		yield return www.SendWebRequest();
		
		if (www.result != UnityWebRequest.Result.Success) {
			
			ahm("Impossibile recuperare i dati da: "+urlFileTXT+". Errore: "+www.error);
		    isScaricandoValore = false;
			if (callbackFallimento != null)
				callbackFallimento.Invoke(www.error);
		} else {
			isScaricandoValore = false;
			if (callbackSuccesso != null)
				callbackSuccesso.Invoke(www.downloadHandler.text);
			ahn("Dati recuperati da: "+urlFileTXT);
		}
	}
	
	/* Carica del testo su un php che scrive un file di testo */
	public void CaricaValore(string urlDoveCaricare, string valoreDaCaricare) => CaricaValore(urlDoveCaricare, valoreDaCaricare, _ => AzioneVuota());

	private void AzioneVuota(){
		//non fara' nulla
	}
    
	/// <summary>
	/// Wraps the string in a form field named valoreDaCaricare and passes it to the form overload,
	/// so the server reads the value under that key.
	/// </summary>
	public void CaricaValore(string urlDoveCaricare, string valoreDaCaricare, UnityEventStringa callbackSuccesso = null, UnityEventStringa callbackFallimento = null, int tempoTimeOut = 20) {
		WWWForm form = new WWWForm(); //create the form 
		form.AddField("valoreDaCaricare", valoreDaCaricare); //add your field to the form 
		CaricaValore(urlDoveCaricare: urlDoveCaricare, formDaCaricare: form, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut);
	}
    
	public void CaricaValore(string urlDoveCaricare, WWWForm formDaCaricare, UnityEventStringa callbackSuccesso = null, UnityEventStringa callbackFallimento = null, int tempoTimeOut = 20)
	{
		scriptPadre.StartCoroutine(CaricaValoreCoroutine(urlDoveCaricare: urlDoveCaricare, formDaCaricare: formDaCaricare, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut));
	}
	
	public void CaricaValore(string urlDoveCaricare, string valoreDaCaricare, Action<string> callbackSuccesso = null, Action<string> callbackFallimento = null, int tempoTimeOut = 20) {
		WWWForm form = new WWWForm(); //create the form 
		form.AddField("valoreDaCaricare", valoreDaCaricare); //add your field to the form 
		CaricaValore(urlDoveCaricare: urlDoveCaricare, formDaCaricare: form, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut);
	}
    
	public void CaricaValore(string urlDoveCaricare, WWWForm formDaCaricare, Action<string> callbackSuccesso = null, Action<string> callbackFallimento = null, int tempoTimeOut = 20)
	{
		scriptPadre.StartCoroutine(CaricaValoreCoroutine(urlDoveCaricare: urlDoveCaricare, formDaCaricare: formDaCaricare, callbackSuccesso: callbackSuccesso, callbackFallimento: callbackFallimento, tempoTimeOut: tempoTimeOut));
	}
	
	public IEnumerator CaricaValoreCoroutine(string urlDoveCaricare, WWWForm formDaCaricare, Action<string> callbackSuccesso = null, Action<string> callbackFallimento = null, int tempoTimeOut = 20) {
		
		isCaricandoValore = true;
		
		// Post sends the form as the request body; the success callback receives the server's
		// response text, not the uploaded value.
		UnityWebRequest www = UnityWebRequest.Post(urlDoveCaricare+ "?alongtimeago=" + (Time.time).ToString().Replace(",", "").Replace(".", "+"), formDaCaricare);
		www.timeout = tempoTimeOut;
		yield return www.SendWebRequest();

		if (www.result != UnityWebRequest.Result.Success) {
			ahm("Impossibile recuperare i dati da: "+urlDoveCaricare+". Errore: "+www.error);
		    isCaricandoValore = false;
			if (callbackFallimento != null)
				callbackFallimento.Invoke(www.error);
		} else {
			isCaricandoValore = false;
			if (callbackSuccesso != null)
				callbackSuccesso.Invoke(www.downloadHandler.text);
			ahn("Dati recuperati da: "+urlDoveCaricare);
		}
            
	}
	
	/// <summary>
	/// Mirror of the Action&lt;string&gt; upload coroutine, for event callbacks.
	/// </summary>
	public IEnumerator CaricaValoreCoroutine(string urlDoveCaricare, WWWForm formDaCaricare, UnityEventStringa callbackSuccesso = null, UnityEventStringa callbackFallimento = null, int tempoTimeOut = 20) {
		
		isCaricandoValore = true;
		
		UnityWebRequest www = UnityWebRequest.Post(urlDoveCaricare+ "?alongtimeago=" + (Time.time).ToString().Replace(",", "").Replace(".", "+"), formDaCaricare);
		www.timeout = tempoTimeOut;
		yield return www.SendWebRequest();

		if (www.result != UnityWebRequest.Result.Success) {
			ahm("Impossibile recuperare i dati da: "+urlDoveCaricare+". Errore: "+www.error);
		    isCaricandoValore = false;
			if (callbackFallimento != null)
				callbackFallimento.Invoke(www.error);
		} else {
			isCaricandoValore = false;
			if (callbackSuccesso != null)
				callbackSuccesso.Invoke(www.downloadHandler.text);
			ahn("Dati recuperati da: "+urlDoveCaricare);
		}
            
	}
	
	private void ahm(string stringa){
	}
    
	private void ahn(string stringa) {
	}
}
