/*
 * Adds extension methods on GameObject and Transform that pass show and hide requests to a
 * Transizione component on the same object. If no Transizione is attached, the calls do nothing.
 * Every Scompari overload that takes no bool passes true for disattiva, so hiding deactivates by
 * default. Any callback is handed to Transizione unchanged.
 */
using System;
using UnityEngine;

public static class TransizioneExtensionMethod {
    public static void Appari(this GameObject proprietario, Action callbackAppari = null) {
        Transizione transizione = proprietario.GetComponent<Transizione>();
        if (transizione != null) {
            transizione.Appari(callbackAppari);
        }
    }

    public static void Appari(this Transform proprietario, Action callbackAppari = null) {
        Transizione transizione = proprietario.GetComponent<Transizione>();
        if (transizione != null) {
            transizione.Appari(callbackAppari);
        }

    }
    public static void Scompari(this GameObject proprietario, bool disattiva = true, Action callbackScompari = null) {
        Transizione transizione = proprietario.GetComponent<Transizione>();
        if (transizione != null) {
            transizione.Scompari(disattiva, callbackScompari);
        }

    }
    /// <summary>
    /// Lets a caller pass only a callback. A lone Action argument cannot bind to the leading bool
    /// parameter of the overload above.
    /// </summary>
    public static void Scompari(this GameObject proprietario, Action callbackScompari) {
        proprietario.Scompari(true, callbackScompari);
    }

    public static void Scompari(this Transform proprietario, bool disattiva = true, Action callbackScompari = null) {
        Transizione transizione = proprietario.GetComponent<Transizione>();
        if (transizione != null) {
            transizione.Scompari(disattiva, callbackScompari);
        }

    }
    public static void Scompari(this Transform proprietario, Action callbackScompari = null) {
        proprietario.Scompari(true, callbackScompari);
    }
}
