using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;

public static partial class LorrariaFramework
{
    /// <summary>
    /// Property names that the shader-colour lookups try, in this order: "_Color" first, then
    /// "_BaseColor", the latter being the main colour name in Universal Render Pipeline shaders.
    /// </summary>
    private static string[] nomiComuniColoriMaterials = { "_Color", "_BaseColor" };

    #region DLL
    /// <summary>
    /// Takes the namespace of this class. Type.Namespace is null when a type is declared outside
    /// any namespace, so callers must accept a null path.
    /// </summary>
    public static string percorsoFramework => typeof(LorrariaFramework).Namespace;
    #endregion

    #region EXTENSION METHODS

    #region ARRAYS
    /// <summary>
    /// Controlla se un valore è contenuto in una Array o IEnumerable di valori
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"> Ci troviamo il valore? </param>
    /// <param name="elementoDaCercare"> Valore da cercare </param>
    /// <returns> true se lo troviamo, false se non esiste nell'array </returns>
    public static bool Contains<T>(this T[] array, T elementoDaCercare) => Array.Exists(array, b => b.Equals(elementoDaCercare));

    /// <summary>
    /// Mette una array dopo un'altra, l'effetto è unire le array
    /// </summary>
    /// <typeparam name="T"> Tipo variabile qualunque. 
    ///                      In poche parole le due array passate devono essere di tipo generico. </typeparam>
    /// <param name="array"> Array 1 </param>
    /// <param name="arrayDaAggiungere"> Array 2 </param>
    /// <returns> La prima array che conterrà due array unite </returns>
    public static void ConcatenaArray<T>(ref T[] array, T[] arrayDaAggiungere) => array = array.Concat(arrayDaAggiungere).ToArray();

    /// <summary>
    /// Somma tutti i valori dell'array
    /// </summary>
    /// <param name="array"> Array di puro valori </param>
    /// <returns> somma dei valori. </returns>
    public static int Somma(this int[] array) => array.Sum();

    /// <summary>
    /// Somma tutti i valori dell'array
    /// </summary>
    /// <param name="array"> Array di puro valori </param>
    /// <returns> somma dei valori. </returns>
    public static float Somma(this float[] array) => array.Sum();

    /// <summary>
    /// Aggiunge un valore all'array
    /// </summary>
    /// <typeparam name="T"> Tipo valore che può essere aggiunto(Es. un tipo di dato allo stato puro senza array) </typeparam>
    /// <param name="array"> Array in cui aggiungere il valore </param>
    /// <param name="elemento"> Valore da aggiungere </param>
    /// <returns></returns>
    public static void AggiungiAllArray<T>(ref T[] array, T elemento)
    {
        // Array.Resize allocates a new array. Only the ref passed in sees the added element.
        Array.Resize(ref array, array.Length + 1);
        array[array.Length - 1] = elemento;
    }

    /// <summary>
    /// Copia il Valore da un'Array e lo inserisce in un altra
    /// </summary>
    /// <typeparam name="T"> Tipo di Array </typeparam>
    /// <param name="array1"> Array da copiare </param>
    /// <param name="array2"> Array in cui copiare l'altra </param>
    /// <returns> void </returns>
    public static void CopiaArray<T>(T[] array1, ref T[] array2) => (array1, array2) = (array2, array1);

    /// <summary>
    /// Controlla se due array sono uguali
    /// </summary>
    /// <typeparam name="T"> Qualsiasi </typeparam>
    /// <param name="array1">  </param>
    /// <param name="array2">  </param>
    /// <returns> True se sono uguali, false se sono diverse </returns>
    public static bool ComparaArray<T>(T[] array1, T[] array2) => array1.SequenceEqual(array2);

    /// <summary>
    /// Stampa un array di qualsiasi tipo
    /// </summary>
    /// <typeparam name="T"> Tipo Qualsiasi </typeparam>
    /// <param name="array"> Array da Stampare sul debug </param>
    public static void StampaArray<T>(T[] array) => Debug.Log($"ARRAY: {array.Stringify()}");

    /// <summary>
    /// Controlla se tutti i valori di un array sono true.
    /// </summary>
    /// <param name="array1"> Array da Controllare </param>
    /// <returns> true se tutti i valori sono true, false se uno o più sono false </returns>
    public static bool IsArrayTrue(bool[] array1) => array1.All(a => a);

    /// <summary>
    /// Controlla se tutti i valori di un array sono true.
    /// </summary>
    /// <param name="array"> Array da Controllare </param>
    /// <returns> true se tutti i valori sono true, false se uno o più sono false </returns>
    public static bool IsTrue(this bool[] array) => array.All(a => a);

    /// <summary>
    /// Controlla se tutti i valori di un array sono false.
    /// </summary>
    /// <param name="array"> Array da Controllare </param>
    /// <returns> true se tutti i valori sono false, false se uno o più sono true </returns>
    public static bool IsFalse(this bool[] array) => array.All(a => !a);

    /// <summary>
    /// Ritorna il numero di valori che sono true in un array
    /// </summary>
    /// <param name="array"> Array in analisi </param>
    /// <returns> Numero di elementi che sono true </returns>
    public static int ContaTrue(this bool[] array) => array.Where(c => c).ToArray().Length;

    /// <summary>
    /// Ritorna il numero di valori che sono false in un array
    /// </summary>
    /// <param name="array"> Array in analisi </param>
    /// <returns> Numero di elementi che sono false </returns>
    public static int ContaFalse(this bool[] array) => array.Where(c => !c).ToArray().Length;

    /// <summary>
    /// Elimina tutti i valori null in  un array
    /// </summary>
    /// <param name="array">  </param>
    /// <returns> array pulito dei precedenti valori null </returns>
    public static T[] EliminaValoriNullDaArray<T>(T[] array) => array.Where(c => c != null).ToArray();
    #endregion

    #region OBJECTS
    /// <summary>
    /// Trova tutti gli oggetti di tipo T nel progetto, anche se sono disattivi
    /// </summary>
    /// <returns></returns>
    public static List<T> FindObjectsOfTypeAll<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T), true).Cast<T>().ToList();
    #endregion

    #region MISCELLANOUS

    /// <summary>
    /// Mischia un array o una lista
    /// </summary>
    /// <typeparam name="T"> Tipo valore da Mischiare </typeparam>
    /// <param name="lista"> Lista/Array da Mischiare </param>
    public static void Mischia<T>(this List<T> lista)
    {
        // A new System.Random is seeded from the clock, so calls made very close together can
        // produce the same order.
        System.Random randomGenerato = new System.Random();
        List<T> listaMischiata = new List<T>();

        // Moves items out at random indices until the source is empty. Each of the n! orders is
        // equally likely, although each RemoveAt makes the shuffle quadratic in time.
        while (lista.Count > 0)
        {
            int randomGenerated = randomGenerato.Next(lista.Count);

            listaMischiata.Add(lista[randomGenerated]);
            lista.RemoveAt(randomGenerated);
        }

        lista.Clear();
        // Refills the same list instance, so outside references to it see the shuffled contents.
        lista.AggiungiAllaLista(listaMischiata);
    }
    public static void Mischia<T>(this T[] array)
    {
        List<T> lista = array.ConvertToList();
        lista.Mischia();
        // Copies back into the caller's array, so the shuffle is in place and the length is
        // unchanged.
        lista.CopyTo(array);
    }

    /// <summary>
    /// Moves every element one slot. With loop on, the element that falls off re-enters at the
    /// other end. Otherwise that end is set to default. For example, [1,2,3] forward with loop off
    /// becomes [2,3,0]. An empty array throws on the first index.
    /// </summary>
    public static void Shift<T>(this T[] array, bool loop = false, bool indietreggia = false)
    {
        Debug.Log($"PRIMA DELLO SHIFT: {array.Stringify()}");
        T ultimoElemento, primoElemento;

        if (indietreggia)
        {
            ultimoElemento = array[array.Length - 1];

            for (int i = array.Length - 1; i > 0; i--)
                array[i] = array[i - 1];

            if (loop)
                array[0] = ultimoElemento;
            else
                array[0] = default;
        }
        else
        {
            primoElemento = array[0];

            for (int i = 0; i < (array.Length - 1); i++)
                array[i] = array[i + 1];

            if (loop)
                array[array.Length - 1] = primoElemento;
            else
                array[array.Length - 1] = default;
        }

        Debug.Log($"E ALLOR QUESTO È IL RISULTATO: {array.Stringify()}");
    }
    public static void Shift<T>(this List<T> array, bool loop = false, bool indietreggia = false)
    {
        T[] arrayShiftato = array.ToArray();
        arrayShiftato.Shift(loop, indietreggia);

        // Writes the result back into the same list, so its Count is unchanged.
        for (int i = 0; i < arrayShiftato.Length; i++)
            array[i] = arrayShiftato[i];
    }
    public static void Ordina<T>(this List<T> lista, Comparison<T> metodoPerParagonare) => lista.Sort(metodoPerParagonare);
    public static void Ordina<T>(this T[] array, Comparison<T> metodoPerParagonare) => Array.Sort(array, metodoPerParagonare);
    #endregion

    #region VECTOR 3
    public static Vector3 Centroide(Vector3[] vettori)
    {
        Vector3 somma = Vector3.zero;
        foreach (Vector3 v in vettori)
            somma += v;

        // An empty array divides by zero and gives NaN components.
        return somma / vettori.Length;
    }
    public static Vector3 PuntoMedio(Vector3 vettoreUno, Vector3 vettoreDue) => (vettoreUno + vettoreDue) / 2;
    /// <summary>
    /// Reads world-space positions at the moment of the call.
    /// </summary>
    public static Vector3[] ConvertiInVector3(this Transform[] arrayTransform) => arrayTransform.Select(a => a.position).ToArray();
    public static Vector3 InvertiComponente(this Vector3 vettore, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return vettore.InvertiX();
            case Asse.Y:
                return vettore.InvertiY();
            case Asse.Z:
                return vettore.InvertiZ();
        }

        return vettore;
    }
    public static Vector3 InvertiX(this Vector3 vettore) => new Vector3(vettore.x * -1f, vettore.y, vettore.z);
    public static Vector3 InvertiY(this Vector3 vettore) => new Vector3(vettore.x, vettore.y * -1f, vettore.z);
    public static Vector3 InvertiZ(this Vector3 vettore) => new Vector3(vettore.x, vettore.y, vettore.z * -1f);
    public static Vector2 InvertiComponente(this Vector2 vettore, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return vettore.InvertiX();
            case Asse.Y:
                return vettore.InvertiY();
        }

        return vettore;
    }
    public static Vector2 InvertiX(this Vector2 vettore) => new Vector2(vettore.x * -1f, vettore.y);
    public static Vector2 InvertiY(this Vector2 vettore) => new Vector2(vettore.x, vettore.y * -1f);
    public static Vector3 Inverti(this Vector3 vettore) => new Vector3(vettore.x * -1f, vettore.y * -1f, vettore.z * -1f);
    public static Vector2 Inverti(this Vector2 vettore) => new Vector2(vettore.x * -1f, vettore.y * -1f);
    public static Vector3 Abs(this Vector3 vettore) => new Vector3(Mathf.Abs(vettore.x), Mathf.Abs(vettore.y), Mathf.Abs(vettore.z));
    public static Vector2 Abs(this Vector2 vettore) => new Vector2(Mathf.Abs(vettore.x), Mathf.Abs(vettore.y));
    /// <summary>
    /// The default range is 0..1.
    /// </summary>
    public static Vector3 ClampaX(this Vector3 vettore, float minimo = 0f, float massimo = 1f) => new Vector3(vettore.x.Clamp(minimo, massimo), vettore.y, vettore.z);
    public static Vector3 ClampaY(this Vector3 vettore, float minimo = 0f, float massimo = 1f) => new Vector3(vettore.x, vettore.y.Clamp(minimo, massimo), vettore.z);
    public static Vector3 ClampaZ(this Vector3 vettore, float minimo = 0f, float massimo = 1f) => new Vector3(vettore.x, vettore.y, vettore.z.Clamp(minimo, massimo));
    public static Vector2 ClampaX(this Vector2 vettore, float minimo = 0f, float massimo = 1f) => new Vector2(vettore.x.Clamp(minimo, massimo), vettore.y);
    public static Vector2 ClampaY(this Vector2 vettore, float minimo = 0f, float massimo = 1f) => new Vector2(vettore.x, vettore.y.Clamp(minimo, massimo));
    public static Vector2 ClampaComponenti(this Vector2 vettore, float minimo = 0f, float massimo = 1f) => new Vector2(vettore.x.Clamp(minimo, massimo), vettore.y.Clamp(minimo, massimo));
    public static Vector3 ClampaComponenti(this Vector3 vettore, float minimo = 0f, float massimo = 1f) => new Vector3(vettore.x.Clamp(minimo, massimo), vettore.y.Clamp(minimo, massimo), vettore.z.Clamp(minimo, massimo));
    public static float Distanza2D(Vector3 a, Vector3 b, Asse asseDaEscludere = Asse.Z) => Vector2.Distance(a.ToVector2(asseDaEscludere), b.ToVector2(asseDaEscludere));
    /// <summary>
    /// vettore holds the range (x = from, y = to). An optional curve reshapes the parameter before
    /// the lerp. Mathf.Lerp clamps the parameter to 0..1.
    /// </summary>
    public static float Lerpa(this Vector2 vettore, float parametro, [Optional] AnimationCurve curva) => Mathf.Lerp(vettore.x, vettore.y, curva != null ? curva.Evaluate(parametro) : parametro);
    public static Vector3 Limita(this Vector3 vector3, Asse asseDaLimitare, float valoreMinimo, float valoreMassimo)
    {
        switch (asseDaLimitare)
        {
            case Asse.X:
                return vector3.LimitaX(valoreMinimo, valoreMassimo);
            case Asse.Y:
                return vector3.LimitaY(valoreMinimo, valoreMassimo);
            case Asse.Z:
                return vector3.LimitaZ(valoreMinimo, valoreMassimo);
        }

        return vector3;
    }
    public static Vector3 LimitaX(this Vector3 vector3, float valoreMinimo, float valoreMassimo) => new Vector3(vector3.x.Limita(valoreMinimo, valoreMassimo), vector3.y, vector3.z);
    public static Vector3 LimitaY(this Vector3 vector3, float valoreMinimo, float valoreMassimo) => new Vector3(vector3.x, vector3.y.Limita(valoreMinimo, valoreMassimo), vector3.z);
    public static Vector3 LimitaZ(this Vector3 vector3, float valoreMinimo, float valoreMassimo) => new Vector3(vector3.x, vector3.y, vector3.z.Limita(valoreMinimo, valoreMassimo));
    public static Vector3 AzzeraAsse(this Vector3 vector3, Asse asseDaEscludere = Asse.Z)
    {
        switch (asseDaEscludere)
        {
            case Asse.X:
                return vector3.AzzeraAsseX();
            case Asse.Y:
                return vector3.AzzeraAsseY();
            case Asse.Z:
                return vector3.AzzeraAsseZ();
        }

        return vector3;
    }
    public static Vector3 AzzeraAsseX(this Vector3 vector3) => new Vector3(0f, vector3.y, vector3.z);
    public static Vector3 AzzeraAsseY(this Vector3 vector3) => new Vector3(vector3.x, 0f, vector3.z);
    public static Vector3 AzzeraAsseZ(this Vector3 vector3) => new Vector3(vector3.x, vector3.y, 0f);
    public static Vector3 Moltiplica(this Vector3 vettore1, Vector3 vettoreMoltiplicando) => new Vector3(vettore1.x * vettoreMoltiplicando.x, vettore1.y * vettoreMoltiplicando.y, vettore1.z * vettoreMoltiplicando.z);
    public static Vector2 Moltiplica(this Vector2 vettore1, Vector2 vettoreMoltiplicando) => new Vector3(vettore1.x * vettoreMoltiplicando.x, vettore1.y * vettoreMoltiplicando.y);
    public static Vector3 Modifica(this Vector3 vector3, Asse asseDaModificare, float valore)
    {
        switch (asseDaModificare)
        {
            case Asse.X:
                return vector3.ModificaX(valore);
            case Asse.Y:
                return vector3.ModificaY(valore);
            case Asse.Z:
                return vector3.ModificaZ(valore);
        }

        return vector3;
    }
    public static Vector3 ModificaX(this Vector3 vector3, float valore) => new Vector3(valore, vector3.y, vector3.z);
    public static Vector3 ModificaY(this Vector3 vector3, float valore) => new Vector3(vector3.x, valore, vector3.z);
    public static Vector3 ModificaZ(this Vector3 vector3, float valore) => new Vector3(vector3.x, vector3.y, valore);
    public static Vector2 Modifica(this Vector2 vector2, Asse asseDaModificare, float valore)
    {
        switch (asseDaModificare)
        {
            case Asse.X:
                return vector2.ModificaX(valore);
            case Asse.Y:
                return vector2.ModificaY(valore);
        }

        return vector2;
    }
    public static Vector2 ModificaX(this Vector2 vector2, float valore) => new Vector2(valore, vector2.y);
    public static Vector2 ModificaY(this Vector2 vector2, float valore) => new Vector2(vector2.x, valore);
    public static Vector3 Aggiungi(this Vector3 vector3, Asse asseDaModificare, float valore)
    {
        switch (asseDaModificare)
        {
            case Asse.X:
                return vector3.AggiungiX(valore);
            case Asse.Y:
                return vector3.AggiungiY(valore);
            case Asse.Z:
                return vector3.AggiungiZ(valore);
        }

        return vector3;
    }
    public static Vector3 AggiungiX(this Vector3 vector3, float valore) => new Vector3(vector3.x + valore, vector3.y, vector3.z);
    public static Vector3 AggiungiY(this Vector3 vector3, float valore) => new Vector3(vector3.x, vector3.y + valore, vector3.z);
    public static Vector3 AggiungiZ(this Vector3 vector3, float valore) => new Vector3(vector3.x, vector3.y, vector3.z + valore);
    public static Vector2 Aggiungi(this Vector2 vector2, Asse asseDaModificare, float valore)
    {
        switch (asseDaModificare)
        {
            case Asse.X:
                return vector2.AggiungiX(valore);
            case Asse.Y:
                return vector2.AggiungiY(valore);
        }

        return vector2;
    }
    public static Vector2 AggiungiX(this Vector2 vector2, float valore) => new Vector2(vector2.x + valore, vector2.y);
    public static Vector2 AggiungiY(this Vector2 vector2, float valore) => new Vector2(vector2.x, vector2.y + valore);
    /// <summary>
    /// Drops the chosen axis and keeps the other two in X,Y,Z order. For example, with Y dropped,
    /// (1,2,3) becomes (1,3).
    /// </summary>
    public static Vector2 ToVector2(this Vector3 vector3, Asse asseDaEliminare = Asse.Z)
    {
        switch (asseDaEliminare)
        {
            case Asse.X:
                return new Vector2(vector3.y, vector3.z);
            case Asse.Y:
                return new Vector2(vector3.x, vector3.z);
            case Asse.Z:
                return new Vector2(vector3.x, vector3.y);
        }

        return Vector2.zero;
    }
    /// <summary>
    /// Puts 0 on the chosen axis and fills the others in order. For example, with X added, (1,2)
    /// becomes (0,1,2).
    /// </summary>
    public static Vector3 ToVector3(this Vector2 vector2, Asse asseDaAggiungere = Asse.Z)
    {
        switch (asseDaAggiungere)
        {
            case Asse.X:
                return new Vector3(0, vector2.x, vector2.y);
            case Asse.Y:
                return new Vector3(vector2.x, 0, vector2.y);
            case Asse.Z:
                return new Vector3(vector2.x, vector2.y, 0);
        }

        return Vector3.zero;
    }
    /// <summary>
    /// Gives an angle from 0 to 360 around axis, not the -180..180 range of SignedAngle. The signed
    /// result is offset by ±90 when antiorario is set, and by ±450 otherwise. Its difference from
    /// the unsigned angle then picks which form to return.
    /// </summary>
    public static float Angle360(Vector3 from, Vector3 to, Vector3 axis, bool normalizzoVettori = true, bool antiorario = false)
    {
        if (normalizzoVettori)
        {
            from = from.normalized;
            to = to.normalized;
        }

        float angle = Vector3.Angle(from, to);
        float signed = Angolo360ToSigned(Vector3.SignedAngle(from, to, axis));

        // Comparing with -0 is the same as comparing with 0 for floats, so both tests together
        // only exclude a zero angle.
        if (antiorario && signed != -0 && signed != 0)
            signed += signed > 0 ? 90f : -90f;
        else if (signed != -0 && signed != 0)
            signed += signed > 0 ? 450f : -450f;

        float returnValue = signed - angle == 90 || signed - angle == 450 ||
                            signed - angle == -90 || signed - angle == -450 ? signed :
                            antiorario || (!antiorario && signed == -0) ? angle : 360f - angle;

        return returnValue;
    }
    public static float Angolo360ToSigned(float angolo) => angolo > 180f ? angolo - 360f : angolo;
    public static float AngoloSignedTo360(float angolo) => angolo < 0f ? angolo + 360f : angolo;
    #endregion

    #region MAX AND MIN
    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore x più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMaggioreX(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        // Ties return the second position.
        if (posizioneUno.x > posizioneDue.x)
            return posizioneUno;

        return posizioneDue;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore y più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMaggioreY(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        if (posizioneUno.y > posizioneDue.y)
            return posizioneUno;

        return posizioneDue;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore z più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMaggioreZ(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        if (posizioneUno.z > posizioneDue.z)
            return posizioneUno;

        return posizioneDue;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha un valore maggiore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMaggiore(Vector3 posizioneUno, Vector3 posizioneDue, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return PrendiPosizioneConCoordinataMaggioreX(posizioneUno, posizioneDue);
            case Asse.Y:
                return PrendiPosizioneConCoordinataMaggioreY(posizioneUno, posizioneDue);
            case Asse.Z:
                return PrendiPosizioneConCoordinataMaggioreZ(posizioneUno, posizioneDue);
        }

        return posizioneDue;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore x più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMinoreX(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        // Ties return the first position.
        if (posizioneUno.x > posizioneDue.x)
            return posizioneDue;

        return posizioneUno;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore y più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMinoreY(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        if (posizioneUno.y > posizioneDue.y)
            return posizioneDue;

        return posizioneUno;
    }
    
    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore z più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMinoreZ(Vector3 posizioneUno, Vector3 posizioneDue)
    {
        if (posizioneUno.z > posizioneDue.z)
            return posizioneDue;

        return posizioneUno;
    }
    
    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha un valore minoure in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static Vector3 PrendiPosizioneConCoordinataMinore(Vector3 posizioneUno, Vector3 posizioneDue, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return PrendiPosizioneConCoordinataMinoreX(posizioneUno, posizioneDue);
            case Asse.Y:
                return PrendiPosizioneConCoordinataMinoreY(posizioneUno, posizioneDue);
            case Asse.Z:
                return PrendiPosizioneConCoordinataMinoreZ(posizioneUno, posizioneDue);
        }

        return posizioneUno;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore x più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMinoreX(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMinoreX(posizioneUno, posizioneDue).x;

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore y più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMinoreY(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMinoreY(posizioneUno, posizioneDue).y;
    
    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore z più minore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMinoreZ(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMinoreZ(posizioneUno, posizioneDue).z;
    

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha un valore minoure in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore minore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMinore(Vector3 posizioneUno, Vector3 posizioneDue, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return PrendiCoordinataMinoreX(posizioneUno, posizioneDue);
            case Asse.Y:
                return PrendiCoordinataMinoreY(posizioneUno, posizioneDue);
            case Asse.Z:
                return PrendiCoordinataMinoreZ(posizioneUno, posizioneDue);
        }

        // NaN tells the caller that the axis value was outside X, Y and Z.
        return float.NaN;
    }

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore x più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMaggioreX(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMaggioreX(posizioneUno, posizioneDue).x;

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore y più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMaggioreY(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMaggioreY(posizioneUno, posizioneDue).y;

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha il valore z più grande in confronto all'altro vettore
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMaggioreZ(Vector3 posizioneUno, Vector3 posizioneDue) => PrendiPosizioneConCoordinataMaggioreZ(posizioneUno, posizioneDue).z;

    /// <summary>
    /// SOURCE: https://www.daniweb.com/programming/software-development/threads/268179/vector3-math <br></br>
    /// Dichiara quale Vector 3 ha un valore maggiore in confronto all'altro vettore.
    /// </summary>
    /// <param name="posizioneUno">  </param>
    /// <param name="posizioneDue">  </param>
    /// <returns> Il valore maggiore tra i due vettori forniti </returns>
    public static float PrendiCoordinataMaggiore(Vector3 posizioneUno, Vector3 posizioneDue, Asse asse)
    {
        switch (asse)
        {
            case Asse.X:
                return PrendiCoordinataMaggioreX(posizioneUno, posizioneDue);
            case Asse.Y:
                return PrendiCoordinataMaggioreY(posizioneUno, posizioneDue);
            case Asse.Z:
                return PrendiCoordinataMaggioreZ(posizioneUno, posizioneDue);
        }

        return float.NaN;
    }

    /// <summary>
    /// Prende una array di gameobject e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista">
    /// Lista dal quale prendere il gameobject più vicino alla posizione
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, GameObject[] lista)
    {
        //Time:Complexity: O(n)
        float distano = Mathf.Infinity;
        int indicePiuVicino = 0;

        // Linear scan. On equal distances the first item found wins. A null item or a destroyed
        // object throws.
        for (int i = 0; i < lista.Length; i++)
        {
            float distanualla = Vector3.Distance(lista[i].transform.position, posizione);

            if (distanualla < distano && distanualla != distano)
            {
                distano = distanualla;
                indicePiuVicino = i;
            }
        }

        // An empty input gives null, not an exception.
        return lista.Length == 0 ? null : lista[indicePiuVicino];
    }

    /// <summary>
    /// Prende una array di transform e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista"> 
    /// Lista dal quale prendere il gameobject più vicino alla posizione indicata
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, Transform[] listaTransform) => TrovaPiuVicino(posizione, listaTransform.Select(a => a.gameObject).ToArray());

    /// <summary>
    /// Prende una array di tutti i monobehaviour e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista"> 
    /// Lista dal quale prendere il gameobject più vicino alla posizione indicata
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, MonoBehaviour[] listaScript) => TrovaPiuVicino(posizione, listaScript.Select(a => a.gameObject).ToArray());

    /// <summary>
    /// Prende una array di gameobject e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista">
    /// Lista dal quale prendere il gameobject più vicino alla posizione
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, List<GameObject> listaOggetti) => TrovaPiuVicino(posizione, listaOggetti.ToArray());

    /// <summary>
    /// Prende una array di transform e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista"> 
    /// Lista dal quale prendere il gameobject più vicino alla posizione indicata
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, List<Transform> listaTransform) => TrovaPiuVicino(posizione, listaTransform.ConvertToArray());

    /// <summary>
    /// Prende una array di tutti i monobehaviour e torna il gameobject più vicino alla posizione indicata
    /// </summary>
    /// <param name="posizione"> Posizione di riferimento per cercare il più vicino </param>
    /// <param name="lista"> 
    /// Lista dal quale prendere il gameobject più vicino alla posizione indicata
    /// </param>
    /// <returns> Il gameobject più vicino alla posizione specificata </returns>
    public static GameObject TrovaPiuVicino(Vector3 posizione, List<MonoBehaviour> listaScript) => TrovaPiuVicino(posizione, listaScript.ConvertToArray());
    #endregion

    #region BOX/SPHERE METHODS
    /// <summary>
    /// Every bound is inclusive, so a point lying on a face of the box counts as inside.
    /// </summary>
    public static bool IsInside(this Vector3 posizione, Box box) => posizione.x >= box.valoreMinimoX && posizione.x <= box.valoreMassimoX &&
                                                                    posizione.y >= box.valoreMinimoY && posizione.y <= box.valoreMassimoY &&
                                                                    posizione.z >= box.valoreMinimoZ && posizione.z <= box.valoreMassimoZ;
    public static bool IsInside(this Vector3 posizione, Sfera sfera, bool superficieConsiderataInterno = true) => posizione.IsInside(sfera.origine, sfera.raggio, superficieConsiderataInterno);
    /// <summary>
    /// Both sphere tests use Distanza2D with its default, which drops Z. A point is therefore
    /// "inside" when its X,Y distance from the centre is within the radius, whatever its Z. When
    /// superficieConsiderataInterno is false, a point exactly on the radius is outside.
    /// </summary>
    public static bool IsInside(this Vector3 posizione, Vector3 centroSfera, float raggioSfera, bool superficieConsiderataInterno = true) => Distanza2D(posizione, centroSfera) <= raggioSfera && (superficieConsiderataInterno || (!superficieConsiderataInterno && Distanza2D(posizione, centroSfera) != raggioSfera));
    #endregion

    #region SNAPPING
    /// <summary>
    /// Arrotonda e positiziona il vettore assegnato su una griglia
    /// </summary>
    /// <param name="punto"> Vettore da arrotondare/snappare </param>
    /// <param name="dimensioneGrigliaX"> Dimensione Griglia sull'asse delle X </param>
    /// <param name="dimensioneGrigliaY"> Dimensione Griglia sull'asse delle Y </param>
    /// <param name="tipoSnap"> Indica la direzione dello snap, default è <see langword="Snap"/> </param>
    /// <returns> Ritorna il vettore snappato </returns>
    public static Vector2 Snap(this Vector2 punto, float dimensioneGrigliaX, float dimensioneGrigliaY, TipoSnap tipoSnap = TipoSnap.Snap)
    {
        // Floors the point to the grid cell. For example, with grid 1, x = 2.7 gives 2, and x =
        // -0.3 gives -1.
        float x = Mathf.FloorToInt(punto.x / dimensioneGrigliaX) * dimensioneGrigliaX;
        float z = Mathf.FloorToInt(punto.y / dimensioneGrigliaY) * dimensioneGrigliaY;

        // Moves up one cell when float error in the division left the floor one cell too low. A
        // point already at or past the next line snaps to that line.
        if (x + dimensioneGrigliaX <= punto.x)
            x += dimensioneGrigliaX;

        if (z + dimensioneGrigliaY <= punto.y)
            z += dimensioneGrigliaY;

        return new Vector2(x, z);
    }

    /// <summary>
    /// Arrotonda e positiziona il vettore assegnato su una griglia
    /// </summary>
    /// <param name="punto"> Vettore da arrotondare/snappare </param>
    /// <param name="dimensioneGrigliaX"> Dimensione Griglia sull'asse delle X </param>
    /// <param name="dimensioneGrigliaY"> Dimensione Griglia sull'asse delle Y </param>
    /// <param name="dimensioneGrigliaZ"> Dimensione Griglia sull'asse delle Z </param>
    /// <param name="tipoSnap"> Indica la direzione dello snap, default è <see langword="Snap"/> </param>
    /// <returns> Ritorna il vettore snappato </returns>
    public static Vector3 Snap(this Vector3 punto, float dimensioneGrigliaX, float dimensioneGrigliaY, float dimensioneGrigliaZ, TipoSnap tipoSnap = TipoSnap.Snap)
    {
        float x = Mathf.FloorToInt(punto.x / dimensioneGrigliaX) * dimensioneGrigliaX;
        float y = Mathf.FloorToInt(punto.y / dimensioneGrigliaY) * dimensioneGrigliaY;
        float z = Mathf.FloorToInt(punto.z / dimensioneGrigliaZ) * dimensioneGrigliaZ;

        if (x + dimensioneGrigliaX <= punto.x)
            x += dimensioneGrigliaX;

        if (y + dimensioneGrigliaY <= punto.y)
            y += dimensioneGrigliaY;

        if (z + dimensioneGrigliaZ <= punto.z)
            z += dimensioneGrigliaZ;

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Esercita sulla coordinata un'arrotondamento che la posiziona secondo una griglia
    /// </summary>
    /// <param name="coordinata"> Coordinata che deve essere arrotondata secondo la griglia </param>
    /// <param name="dimensioneGriglia"> Serve a impostare la proprietà della griglia di ogni coordinata,
    ///                                  è la dimensione delle coordinate in questione della griglia.
    /// 
    ///                                  Es.
    ///                                 dimensioneGriglia=1
    ///                                 ---+---+---+---+---+---+---
    ///                                    +   +   +   + c +   +   
    ///                                 ---+---+---+---+---+---+---
    ///                                 cioè vuol dire che la dimensione del quadrato da una griglia all'altra
    ///                                 è 1 </param>
    /// <param name="tipoSnap"> Il tipo di snap da operare </param>
    /// <returns> Restituisce la coordinata posizionata secondo la griglia richiesta </returns>
    public static float Snap(this float coordinata, float dimensioneGriglia, TipoSnap tipoSnap = TipoSnap.Snap)
    {

        // The grid size must not be zero. Dividing by zero gives infinity, and FloorToInt of that
        // does not give a usable cell.
        float coordinataSnappata = Mathf.FloorToInt(coordinata / dimensioneGriglia) * dimensioneGriglia;

        if (coordinataSnappata + dimensioneGriglia <= coordinata)
            coordinataSnappata += dimensioneGriglia;

        return coordinataSnappata;
    }
    #endregion

    #region FLOATS
    public static float OneMinus(this float numero) => 1f - numero;
    /// <summary>
    /// Floor-based remainder that takes the sign of the divisor. For example, -1 mod 3 gives 2,
    /// where the % operator gives -1.
    /// </summary>
    public static float Modulo(this float numero, float numeroDaDividere) => numero - (Mathf.FloorToInt(numero / numeroDaDividere) * numeroDaDividere);

    /// <summary>
    /// Controlla che due vettori siano simili
    /// </summary>
    /// <param name="vettore"> Vector3 Base </param>
    /// <param name="vettoreDaConfrontare"> Vector3 da confrontare </param>
    /// <param name="differenzaMassimaX"> Differenza Massima di x </param>
    /// <param name="differenzaMassimaY"> Differenza Massima di y </param>
    /// <param name="differenzaMassimaZ"> Differenza Massima di z </param>
    /// <returns> True se i vettori sono "uguali" (o se sotto la differenza massima) </returns>
    public static bool IsUgualeApprossivamente(this Vector3 vettore, Vector3 vettoreDaConfrontare, float differenzaMassimaX = 0.1f, float differenzaMassimaY = 0.1f, float differenzaMassimaZ = 0.1f) =>
        vettore.x > vettoreDaConfrontare.x - differenzaMassimaX && vettore.x < vettoreDaConfrontare.x + differenzaMassimaX &&
        vettore.y > vettoreDaConfrontare.y - differenzaMassimaY && vettore.y < vettoreDaConfrontare.y + differenzaMassimaY &&
        vettore.z > vettoreDaConfrontare.z - differenzaMassimaZ && vettore.z < vettoreDaConfrontare.z + differenzaMassimaZ;
    /// <summary>
    /// Vector bounds are strict, so a difference exactly equal to the tolerance counts as
    /// different. The float overload at 1228 includes the bound.
    /// </summary>
    public static bool IsUgualeApprossivamente(this Vector3 vettore, Vector3 vettoreDaConfrontare, float differenzaMassima) => vettore.IsUgualeApprossivamente(vettoreDaConfrontare, differenzaMassima, differenzaMassima, differenzaMassima);
    /// <summary>
    /// With % in C#, a negative odd number gives -1, which still counts correctly as odd.
    /// </summary>
    public static bool IsPari(this int numero) => numero % 2 == 0;
    public static bool IsDispari(this int numero) => numero % 2 != 0;
    #endregion
    #endregion
    /// <summary>
    /// Draws six axis lines of length lunghezzaAssi through a Gizmos call, so it should be called
    /// from OnDrawGizmos. Each call creates a temporary GameObject that is destroyed 0.2 s later in
    /// play mode, and at once in edit mode.
    /// </summary>
    public static void DrawPoint(Vector3 posizione, Color colore, float lunghezzaAssi = 0.3f)
    {
        // VARIABILI
        Color colorePrecedenteGizmos = Gizmos.color;
        float lunghezzaFinale;
        Transform trasformPosizioneOrigine;

        // CREAZIONE TRASFORM
        trasformPosizioneOrigine = new GameObject("Disegnatore Punti").transform;
        trasformPosizioneOrigine.position = posizione;

        // The distance of a point from itself is 0, so the final length equals lunghezzaAssi.
        lunghezzaFinale = Vector3.Distance(trasformPosizioneOrigine.position, trasformPosizioneOrigine.transform.position) + lunghezzaAssi;

        // SETTA COLORE NUOVO E FA IL DISEGNINO
        Gizmos.color = colore;
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.forward * lunghezzaFinale) + trasformPosizioneOrigine.position);
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.back * lunghezzaFinale) + trasformPosizioneOrigine.position);
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.up * lunghezzaFinale) + trasformPosizioneOrigine.position);
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.down * lunghezzaFinale) + trasformPosizioneOrigine.position);
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.left * lunghezzaFinale) + trasformPosizioneOrigine.position);
        Gizmos.DrawLine(trasformPosizioneOrigine.position, (Vector3.right * lunghezzaFinale) + trasformPosizioneOrigine.position);

        // DISTRUGGE IL TRASFORMZ
        if (Application.isPlaying)
            UnityEngine.Object.Destroy(trasformPosizioneOrigine.gameObject, 0.2f);
        else
            UnityEngine.Object.DestroyImmediate(trasformPosizioneOrigine.gameObject);
        // Restores the previous Gizmos colour so that later gizmo drawing is not tinted.
        Gizmos.color = colorePrecedenteGizmos;
    }
    #region RANDOMS
    /// <summary>
    /// Restituisce un valore OTTENUTO CASUALMENTE da una curva di animazione <br></br>
    /// <br></br>
    /// - ESEMPIO:
    ///           (        RandomCurva     )
    ///               Curva1               ---- Curva2   </summary>
    /// <param name="minimo"> Valore Minimo della curva </param>
    /// <param name="massimo"> Valore Massimo della curva </param>
    /// <param name="curvaDistribuzione">  </param>
    /// <returns> Restituisce un valore DIRETTO non spalmato sulla curva che presa sarà un intero float </returns>
    public static float RandomCurva(float minimo, float massimo, AnimationCurve curvaDistribuzione) => curvaDistribuzione.Evaluate(UnityEngine.Random.Range(minimo, massimo + 1));
    
    /// <summary>
    /// Restituisce un numero CASUALE tra 2 numeri INTERI che NON CORRISPONDE A QUEL NUMERO
    /// </summary>
    /// <param name="minimo"> Valore Minimo tra cui generare il numero un numero </param>
    /// <param name="massimo"> Valore Massimo tra cui generare il numero un numero </param>
    /// <param name="tentativiMassimi"> Tentativi massimi per trovare un'intero </param>
    /// <returns> Restituisce il valore random </returns>
    public static int RandomEscludiNumero(int minimo, int massimo, int numeroDaEscludere, int tentativiMassimi = 100)
    {
        int numeroRandom;
        while (tentativiMassimi > 0)
        {
            // The int Range excludes massimo. -1 is returned once all attempts hit the excluded
            // number, so -1 cannot be told apart from a real -1 result.
            numeroRandom = UnityEngine.Random.Range(minimo, massimo);

            if (numeroRandom != numeroDaEscludere)
                return numeroRandom;

            tentativiMassimi--;
        }

        return -1;
    }

    public static Vector3 RandomInsideBox(Box box) => RandomInsideBox(box.valoreMinimoX, box.valoreMassimoX, box.valoreMinimoY, box.valoreMassimoY, box.valoreMinimoZ, box.valoreMassimoZ);
    public static Vector3 RandomInsideBox(float xMinima, float xMassima, float yMinima, float yMassima, float zMinima, float zMassima) => new Vector3(UnityEngine.Random.Range(xMinima, xMassima), UnityEngine.Random.Range(yMinima, yMassima), UnityEngine.Random.Range(zMinima, zMassima));
    /// <summary>
    /// Z is always 0 in this overload.
    /// </summary>
    public static Vector3 RandomInsideBox(float xMinima, float xMassima, float yMinima, float yMassima) => new Vector3(UnityEngine.Random.Range(xMinima, xMassima), UnityEngine.Random.Range(yMinima, yMassima));
    /// <summary>
    /// The corners can come in any order, because the min and max of each axis are taken first.
    /// </summary>
    public static Vector3 RandomInsideBox(Vector3 verticeUno, Vector3 verticeDue) => RandomInsideBox(Mathf.Min(verticeUno.x, verticeDue.x), Mathf.Max(verticeUno.x, verticeDue.x), Mathf.Min(verticeUno.y, verticeDue.y), Mathf.Max(verticeUno.y, verticeDue.y), Mathf.Min(verticeUno.z, verticeDue.z), Mathf.Max(verticeUno.z, verticeDue.z));
    public static Vector3[] RandomInsideBox(int numeroPosizioniDaGenerare, float distanzaMinimaTraPosizioni, Box box, int tentativiMassimi = 100) => GeneraPosizioniCasuali(numeroPosizioniDaGenerare, distanzaMinimaTraPosizioni, TipoPosizioneRandom.Box, box: box, tentativiMassimi: tentativiMassimi);
    public static Vector3 RandomInsideBox(Vector3 posizioneDaNonIntersecare, float raggioPosizioniDaNonIntersecare, Box box, int tentativiMassimi = 100)
    {
        Vector3 posizioneRandom;

        while (tentativiMassimi > 0)
        {
            posizioneRandom = RandomInsideBox(box);

            // Rejection uses the X,Y distance test of IsInside. Vector3.zero is returned after
            // tentativiMassimi failures, so a zero result is ambiguous.
            if (!posizioneRandom.IsInside(posizioneDaNonIntersecare, raggioPosizioniDaNonIntersecare))
                return posizioneRandom;

            tentativiMassimi--;
        }

        return Vector3.zero;
    }
    public static Vector3 RandomInsideBox(Vector3[] posizioniDaNonIntersecare, float raggioPosizioniDaNonIntersecare, Box box, int tentativiMassimi = 100)
    {
        Vector3 posizioneRandom;
        int lunghezza;

        while (tentativiMassimi > 0)
        {
            posizioneRandom = RandomInsideBox(box);
            lunghezza = posizioniDaNonIntersecare.Length;

            // A candidate is accepted only after it has cleared the last position. An empty array
            // never accepts one and always ends in Vector3.zero.
            for (int i = 0; i < lunghezza; i++)
            {
                if (posizioneRandom.IsInside(posizioniDaNonIntersecare[i], raggioPosizioniDaNonIntersecare))
                    break;

                if (i + 1 >= lunghezza)
                    return posizioneRandom;
            }

            tentativiMassimi--;
        }

        return Vector3.zero;
    }

    public static float Random(this Vector2 intervallo) => UnityEngine.Random.Range(intervallo.x, intervallo.y);
    /// <summary>
    /// The float range is cast to int by truncation. For example, (0, 3) can give 0, 1 or 2, and 3
    /// only when the draw lands exactly on 3.0.
    /// </summary>
    public static int RandomIntero(this Vector2Int intervallo) => (int)UnityEngine.Random.Range(intervallo.x, intervallo.y);
    public static Vector3 RandomInsideSphere(Sfera sfera) => RandomInsideSphere(sfera.origine, sfera.raggio);

    /// <summary>
    /// La generazione dei punti random su di una sfera avviene esattamente così:
    /// --? COME FUNZIONA?
    /// Per prima cosa si assegna un punto random su di un asse casuale, l'idea è di usare il metodo <see cref="Random.onUnitSphere"/>, questo metodo
    /// prende il centro della sfera e fa scegliere un punto random all'interno della circonferenza di raggio unitario. Siccome è solo di raggio unitario
    /// possiamo moltiplicarlo verso la dimensione desiderata, in questo caso <strong><see cref="Sfera.raggio"/></strong><br></br><br></br>
    /// 
    /// Dunque le formule sono le seguenti, con <strong>V</strong> 
    /// dichiarato come la variabile del punto random sulla circonferenza secondo l'algoritmo unitario e <strong>S</strong> la variabile del punto centrale:
    /// scaled.x = v.x * s.raggio + s.origine.x;
    /// scaled.y = v.y * s.raggio + s.origine.y;
    /// scaled.z = v.z * s.raggio + s.origine.z;
    /// <br></br><br></br>
    /// Infine ritorniamo il punto aggiungendoci la posizione locale del punto random, il che permette di non generare sempre il punto
    /// nella stessa posizione ma in una posisione "locale".
    /// Motivo di "sX = vX * s.raggio + s.origine.x" :
    /// Prendiamo la variabile del punto random e la moltiplichiamo per il raggio, il che convertirà quella variabile (che originariamente guarda
    /// la sfera unitaria, raggio di dimensione "1") in una sfera dalla grandezza del raggio passato in precedenza.
    /// Questo è dovuto dal fatto che la sfera unitaria è già dimensionata sulle tre coordinate della rotazione cioè sopra, sotto, destra, sinistra, avanti e dietro.
    /// Perciò basta moltiplicarla per la dimensione della sfera.
    /// Quando ci troviamo con la formula aggiungiamo la posizione del centro della sfera aggiungendomenti il suo "origine", il che dovrebbe ridare
    /// il punto di posizione della sfera nella mappa, ma aumentata secondo la dimensione del cerchio, e dove si trova il punto random all'interno di esso. 
    /// </summary>
    /// <param name="origineSfera"> Punto Locale del Centro della sfera </param>
    /// <param name="raggioSfera"> Raggio della sfera locale </param>
    /// <returns> Un punto random all'interno del raggio della sfera locale </returns>
    public static Vector3 RandomInsideSphere(Vector3 origineSfera, float raggioSfera) => UnityEngine.Random.insideUnitSphere * raggioSfera + origineSfera;
    public static Vector3[] RandomInsideSphere(int numeroPosizioniDaGenerare, float distanzaMinimaTraPosizioni, Sfera sfera, int tentativiMassimi = 100) => GeneraPosizioniCasuali(numeroPosizioniDaGenerare, distanzaMinimaTraPosizioni, TipoPosizioneRandom.Sfera, sfera: sfera, tentativiMassimi: tentativiMassimi);
    public static Vector3 RandomOnSphere(Sfera sfera) => RandomOnSphere(sfera.origine, sfera.raggio);

    /// <summary>
    /// Praticamente prende la posizione un punto esattamente sulla superficie della sfera, visto che UnitCircle è di dimensione
    /// unitaria della sfera e non all'interno, riesce a prendere proprio la superficie di essa
    /// </summary>
    /// <param name="origineSfera"> Posizione locale del centro della sfera </param>
    /// <param name="raggioSfera"> Raggio locale della sfera </param>
    /// <returns> La posizione sulla superficie della sfera </returns>
    public static Vector3 RandomOnSphere(Vector3 origineSfera, float raggioSfera) => UnityEngine.Random.onUnitSphere * raggioSfera + origineSfera;
    public static Vector3[] RandomOnSphere(int numeroPosizioniDaGenerare, float distanzaMinimaTraPosizioni, Sfera sfera, int tentativiMassimi = 100) => GeneraPosizioniCasuali(numeroPosizioniDaGenerare, distanzaMinimaTraPosizioni, TipoPosizioneRandom.Circonferenza, sfera: sfera, tentativiMassimi: tentativiMassimi);
    /// <summary>
    /// Builds up to numeroPosizioniDaGenerare points, each more than distanzaMinimaTraPosizioni
    /// from every earlier point. A point gets tentativiMassimi + 1 draws, because the loop runs
    /// while the counter is &gt;= 0. If all draws fail the point is skipped, so the array can come
    /// back shorter than requested.
    /// </summary>
    private static Vector3[] GeneraPosizioniCasuali(int numeroPosizioniDaGenerare, float distanzaMinimaTraPosizioni, TipoPosizioneRandom tipoPosizioneRandom, [Optional] Sfera sfera, [Optional] Box box, int tentativiMassimi = 100)
    {
        List<Vector3> posizioniGenerate = new List<Vector3>();
        Vector3 posizioneRandomElementoCorrente;
        int tentativiAttuali;
        int lunghezzaPosizioniGenerate;
        bool continuaCiclo;

        for (int i = 0; i < numeroPosizioniDaGenerare; i++)
        {
            tentativiAttuali = tentativiMassimi;

            while (tentativiAttuali >= 0)
            {
                continuaCiclo = false;

                switch (tipoPosizioneRandom)
                {
                    case TipoPosizioneRandom.Circonferenza:
                        posizioneRandomElementoCorrente = RandomOnSphere(sfera.origine, sfera.raggio);
                        break;
                    case TipoPosizioneRandom.Sfera:
                        posizioneRandomElementoCorrente = RandomInsideSphere(sfera.origine, sfera.raggio);
                        break;
                    case TipoPosizioneRandom.Box:
                        posizioneRandomElementoCorrente = RandomInsideBox(box);
                        break;
                    default: posizioneRandomElementoCorrente = Vector3.zero; break;
                }

                lunghezzaPosizioniGenerate = posizioniGenerate.Count;

                for (int elementoConfrontatoGenerazioneCorrente = 0; elementoConfrontatoGenerazioneCorrente < lunghezzaPosizioniGenerate; elementoConfrontatoGenerazioneCorrente++)
                {
                    // A distance exactly equal to the minimum counts as too close. Only the first
                    // clash is counted per draw.
                    if (Vector3.Distance(posizioneRandomElementoCorrente, posizioniGenerate[elementoConfrontatoGenerazioneCorrente]) <= distanzaMinimaTraPosizioni)
                    {
                        tentativiAttuali--;
                        continuaCiclo = true;
                        break;
                    }
                }

                if (continuaCiclo)
                    continue;

                posizioniGenerate.Add(posizioneRandomElementoCorrente);
                break;
            }
        }

        return posizioniGenerate.ToArray();
    }

    #region PRENDI CASUALE
    /// <summary>
    /// Prende un elemento casuale tra la array che segnali
    /// </summary>
    /// <typeparam name="T"> Tipo Elemento da prendere in maniera casuale </typeparam>
    /// <param name="lista"> Lista dalla quale prendere un elemento random </param>
    /// <returns> Elemento casuale dalla lista indicata </returns>
    public static T RandomElemento<T>(this List<T> lista) => lista[UnityEngine.Random.Range(0, lista.Count)];

    /// <summary>
    /// Prende un elemento casuale tra la array che segnali
    /// </summary>
    /// <typeparam name="T"> Tipo Elemento da prendere in maniera casuale </typeparam>
    /// <param name="array"> array dalla quale prendere un elemento random </param>
    /// <returns> Elemento casuale dalla array indicata </returns>
    public static T RandomElemento<T>(this T[] array) => array[UnityEngine.Random.Range(0, array.Length)];

    /// <summary>
    /// Prende un elemento casuale tra la array che segnali
    /// </summary>
    /// <typeparam name="T"> Tipo Elemento da prendere in maniera casuale </typeparam>
    /// <param name="lista"> Lista dalla quale prendere un elemento random </param>
    /// <returns> Elemento casuale dalla lista indicata </returns>
    public static T ElementoCasuale<T>(this List<T> lista) => lista[UnityEngine.Random.Range(0, lista.Count)];

    /// <summary>
    /// Prende un elemento casuale tra la array che segnali
    /// </summary>
    /// <typeparam name="T"> Tipo Elemento da prendere in maniera casuale </typeparam>
    /// <param name="array"> array dalla quale prendere un elemento random </param>
    /// <returns> Elemento casuale dalla array indicata </returns>
    public static T ElementoCasuale<T>(this T[] array) => array[UnityEngine.Random.Range(0, array.Length)];
    /// <summary>
    /// percentuali are read as percentages on a 0..100 scale, matching index for index with
    /// valoriPossibili. For example, with [20, 30, 50] and a roll of 35, the running total reaches
    /// 50 at index 1, so the second value is picked. If the percentages sum to less than the roll,
    /// the first value is returned. percentuali must be at least as long as valoriPossibili.
    /// </summary>
    public static T ValoreCasuale<T>(T[] valoriPossibili, float[] percentuali)
    {
        int lunghezzaArray;
        float valoreCasuale, percentualeAttuale, percentualeAccumulata;

        lunghezzaArray = valoriPossibili.Length;
        valoreCasuale = UnityEngine.Random.value * 100f;

        for (int i = 0, c = 0; i < lunghezzaArray; i++)
        {
            percentualeAttuale = percentuali[i];
            // The prefix sum is recomputed every iteration with Take(c), so the cost is quadratic
            // in the number of values.
            percentualeAccumulata = percentuali.Take(c).Sum();

            if ((percentualeAccumulata + percentualeAttuale) >= valoreCasuale)
                return valoriPossibili[i];

            c++;
        }

        return valoriPossibili[0];
    }
    #endregion

    #endregion

    #region STRINGHE
    /// <summary>
    /// Every separator character is replaced by newVal. Consecutive separators each produce one
    /// newVal.
    /// </summary>
    public static string Replace(this string s, char[] separators, string newVal)
    {
        string[] temp;
        temp = s.Split(separators);
        return String.Join(newVal, temp);
    }
    /// <summary>
    /// Returns true for an empty search string, because IndexOf gives 0 there.
    /// </summary>
    public static bool Contains(this string source, string parolaDaTrovare, StringComparison tipoComparazione) => source.IndexOf(parolaDaTrovare, tipoComparazione) >= 0;

    #region DLL
    /// <summary>
    /// Outside Android the default is returned without any check. On Android, a package counts as
    /// installed when the package manager returns a launch intent for it. A package with no
    /// launchable activity therefore reads as not installed.
    /// </summary>
    public static bool ControllaSeAppInstallata(string bundleId, bool valoreRitornoDefault = true)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("[LORRARIA FRAMEWORK]Da fare: Controllo se app installata, ritorno default: " + valoreRitornoDefault);
            return valoreRitornoDefault;
        }

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;

        try
        {
            // A failing Java call is only logged, and launchIntent then stays null.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
        }
        catch (Exception e)
        {
            Debug.Log("se sei qui bufu di brutto: " + e);
        }

        Debug.Log($"[LORRARIA FRAMEWORK]Controllo se app installata: {bundleId} {(launchIntent == null ? "NON installata" : "installata")}");

        return launchIntent != null;
    }
    #endregion

    #endregion

    #region GAMEOBJECTS AND COMPONENTS

    #region GAMEOBJECT
    /// <summary>
    /// Skips the SetActive call when the state already matches, which avoids re-firing OnEnable and
    /// OnDisable.
    /// </summary>
    public static void SetActiveSeNecessario(this GameObject gameObject, bool active)
    {
        if (gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }
    #endregion

    #region ANIMATION CURVE
    /// <summary>
    /// Joins every key's printed text with " | " for logging.
    /// </summary>
    public static string StampaCurvaAnimazione(this AnimationCurve curva) => $"CURVA DI ANIMAZIONE: {string.Join(" | ", curva.keys.Select(c => c.StampaKeyframe()))}";
    public static string StampaKeyframe(this Keyframe keyframe) => $"INIZIO KEYFRAME: \n Valore tempo corrente: {keyframe.time} \n Valore corrente della curva: {keyframe.value}\n FINE KEYFRAME;";

    #endregion

    
    /// <summary>
    /// Blocca un oggetto dato un rigidbody
    /// </summary>
    /// <param name="rigidbody"></param>
    /// <param name="rimuoviVelocita"></param>
    /// <param name="rimuoviVelocitaAngolare"></param>
    /// <param name="ripristinaRotazioneOriginale"></param>
    public static void Blocca(this Rigidbody rigidbody, bool rimuoviVelocita = true, bool rimuoviVelocitaAngolare = true, bool ripristinaRotazioneOriginale = false)
    {
        int rotazioneOriginaleX, rotazioneOriginaleY, rotazioneOriginaleZ;

        rotazioneOriginaleX = (int)rigidbody.rotation.eulerAngles.x;
        rotazioneOriginaleY = (int)rigidbody.rotation.eulerAngles.y;
        rotazioneOriginaleZ = (int)rigidbody.rotation.eulerAngles.z;

        PhysicsExtension.Blocca(rigidbody, rimuoviVelocita, rimuoviVelocitaAngolare);

        if (ripristinaRotazioneOriginale)
            rigidbody.rotation = Quaternion.Euler(rotazioneOriginaleX, rotazioneOriginaleY, rotazioneOriginaleZ);
    }
    #region MATH
    /// <summary>
    /// Linear map between ranges. For example, 5 from 0..10 into 0..100 gives 50. Values outside
    /// the original range map outside the new one. Equal original bounds divide by zero.
    /// </summary>
    public static float Remap(float valore, float minimoOriginale, float massimoOriginale, float minimoNuovo, float massimoNuovo) => minimoNuovo + (valore - minimoOriginale) * (massimoNuovo - minimoNuovo) / (massimoOriginale - minimoOriginale);
    public static float Remappa(this float valore, float minimoOriginale, float massimoOriginale, float minimoNuovo, float massimoNuovo) => LorrariaFramework.Remap(valore, minimoOriginale, massimoOriginale, minimoNuovo, massimoNuovo);
    public static float Limita(this float numero, float valoreMinimo, float valoreMassimo) => Mathf.Clamp(numero, valoreMinimo, valoreMassimo);
    public static float Clamp(this float numero, float valoreMinimo, float valoreMassimo) => numero.Limita(valoreMinimo, valoreMassimo);
    public static float Abs(this float numero) => Mathf.Abs(numero);
    /// <summary>
    /// Zero has no sign, so any zero operand gives false.
    /// </summary>
    public static bool HaSegnoOpposto(this float primoNumero, float secondoNumero) => primoNumero != 0 && secondoNumero != 0 && primoNumero.Segno() != secondoNumero.Segno();
    public static int Segno(this float numero) => Math.Sign(numero);
    /// <summary>
    /// In Loop mode the value wraps only after it has passed tettoMassimo. With tettoMassimo 3, the
    /// sequence is 2 -&gt; 3 -&gt; 4 -&gt; 0 (tettoMinimo). Clamp mode stops at tettoMassimo. The
    /// value is updated through ref and is also returned.
    /// </summary>
    public static int Incrementa(this ref int numero, int tettoMassimo, TipoIncremento tipoIncremento = TipoIncremento.Loop, int tettoMinimo = 0)
    {
        switch (tipoIncremento)
        {
            case TipoIncremento.Loop:
                numero = numero > tettoMassimo ? tettoMinimo : numero + 1;
                break;
            case TipoIncremento.Clamp:
                numero = Mathf.Clamp(numero + 1, tettoMinimo, tettoMassimo);
                break;
        }

        return numero;
    }
    /// <summary>
    /// Mirrors Incrementa. With tettoMinimo 0 and tettoMassimo 3, the sequence is 0 -&gt; -1 -&gt;
    /// 3.
    /// </summary>
    public static int Decrementa(this ref int numero, int tettoMassimo, TipoIncremento tipoIncremento = TipoIncremento.Loop, int tettoMinimo = 0)
    {
        switch (tipoIncremento)
        {
            case TipoIncremento.Loop:
                numero = numero < tettoMinimo ? tettoMassimo : numero - 1;
                break;
            case TipoIncremento.Clamp:
                numero = Mathf.Clamp(numero - 1, tettoMinimo, tettoMassimo);
                break;
        }

        return numero;
    }
    public static bool IsCompreso(this float numero, float valoreMinimo, float valoreMassimo, bool ancheUguale = true) => ancheUguale ? numero >= valoreMinimo && numero <= valoreMassimo : numero > valoreMinimo && numero < valoreMassimo;
    /// <summary>
    /// The bounds are inclusive. With the default tolerance of 0.1, 1.1 equals 1.0.
    /// </summary>
    public static bool IsUgualeApprossivamente(this float numero, float valoreDaConfrontare, float differenzaMassima = 0.1f) => numero.IsCompreso(valoreDaConfrontare - differenzaMassima, valoreDaConfrontare + differenzaMassima);
    #endregion

    #region BOX / SPHERE EXTENSION METHODS
    public static Vector3 ClampBox(this Vector3 vettoreDaClampare, Box boxContainer) => vettoreDaClampare.LimitaX(boxContainer.valoreMinimoX, boxContainer.valoreMassimoX).LimitaY(boxContainer.valoreMinimoY, boxContainer.valoreMassimoY).LimitaZ(boxContainer.valoreMinimoZ, boxContainer.valoreMassimoZ);
    /// <summary>
    /// Iterates from the last child to the first. In edit mode, DestroyImmediate removes children
    /// at once, and a forward loop would then skip every other child.
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
            Destroy(transform.GetChild(i).gameObject);
    }
    public static void DestroyChildren(this GameObject transform) => transform.transform.DestroyChildren();
    /// <summary>
    /// Object.Destroy is deferred and is not allowed outside play mode, so DestroyImmediate is used
    /// in the editor.
    /// </summary>
    public static void Destroy(GameObject gameObject)
    {
        if (Application.isPlaying)
            MonoBehaviour.Destroy(gameObject);
        else
            MonoBehaviour.DestroyImmediate(gameObject);
    }
    #endregion

    #region TRANSFORM
    /// <summary>
    /// Prende un'array di transform con tutti i suoi figli diretti
    /// </summary>
    /// <param name="transform"> Lista dal cui estrapolare TUTTI i suoi figli diretti </param>
    /// <returns> Un'Array con tutti i figli diretti dalla lista fornita </returns>
    public static Transform[] PrendiChildrenExtension(this Transform transform) => PrendiChildren(transform);

    /// <summary>
    /// Prende un'array di transform con tutti i suoi figli diretti
    /// </summary>
    /// <param name="transform"> Lista dal cui estrapolare TUTTI i suoi figli diretti </param>
    /// <returns> Un'Array con tutti i figli diretti dalla lista fornita </returns>
    public static Transform[] PrendiChildren(Transform transform)
    {
        // Holds direct children only, in sibling order, taken at the moment of the call.
        Transform[] arrayTransform = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
            arrayTransform[i] = transform.GetChild(i);

        return arrayTransform;
    }

    /// <summary>
    /// Prende un'array di transform con tutti i suoi figli diretti
    /// </summary>
    /// <param name="transform"> Transform dal cui estrapolare TUTTI i suoi figli diretti </param>
    /// <returns> Un'Array con tutti i figli diretti del transform fornito </returns>
    public static List<Transform> PrendiChildrenListExtension(this Transform transform) => PrendiChildrenList(transform);

    /// <summary>
    /// Prende un'array di transform con tutti i suoi figli diretti
    /// </summary>
    /// <param name="transform">Transform dal cui estrapolare TUTTI i suoi figli diretti </param>
    /// <returns>Un List con tutti i figli diretti del transform fornito</returns>
    public static List<Transform> PrendiChildrenList(Transform transform)
    {
        List<Transform> listaChildren = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            listaChildren.Add(transform.GetChild(i));

        return listaChildren;
    }
    #endregion

    #region GET COMPONENTS
    public static T[] GetComponentInArray<T>(GameObject[] arraySorgente)
    {
        T[] arrayTarget = new T[arraySorgente.Length];

        for (int i = 0; i < arraySorgente.Length; i++)
            arrayTarget[i] = arraySorgente[i].GetComponent<T>();

        return arrayTarget;
    }
    public static T[] GetComponentInArray<T>(Transform[] arraySorgente)
    {
        T[] arrayTarget = new T[arraySorgente.Length];

        for (int i = 0; i < arraySorgente.Length; i++)
            arrayTarget[i] = arraySorgente[i].GetComponent<T>();

        return arrayTarget;
    }
    #endregion
    #endregion

    #region COROUTINE
    /// <summary>
    /// The action runs after rendering of the current frame finishes, through WaitForEndOfFrame. If
    /// chiamante is disabled or destroyed before then, the action does not run.
    /// </summary>
    public static void InvokeNextFrame(MonoBehaviour chiamante, Action funzione) => chiamante.StartCoroutine(InvokeNextFrameCoroutine(funzione));
    public static IEnumerator InvokeNextFrameCoroutine(Action funzione)
    {
        yield return new WaitForEndOfFrame();
        funzione();
    }
    #endregion

    #region DLL
    public static UnityEngine.Rendering.RenderPipelineAsset PrendiPipelineAsset() => UnityEngine.Rendering.GraphicsSettings.currentRenderPipeline;
    public static bool IsAndroid() => Application.platform == RuntimePlatform.Android;
    public static bool IsIOS() => Application.platform == RuntimePlatform.IPhonePlayer;
    public static bool IsChinese(this SystemLanguage lingua) => lingua == SystemLanguage.Chinese || lingua == SystemLanguage.ChineseSimplified || lingua == SystemLanguage.ChineseTraditional;
    /// <summary>
    /// Left and right directions with no vertical part are not listed and fall back to Su.
    /// </summary>
    public static Direzione Inverso(this Direzione direzione)
    {
        switch (direzione)
        {
            case Direzione.Su:
                return Direzione.Giu;

            case Direzione.Giu:
                return Direzione.Su;

            case Direzione.SuSinistra:
                return Direzione.GiuDestra;

            case Direzione.SuDestra:
                return Direzione.GiuSinistra;

            case Direzione.GiuSinistra:
                return Direzione.SuDestra;

            case Direzione.GiuDestra:
                return Direzione.SuSinistra;
        }

        return Direzione.Su;
    }
    /// <summary>
    /// Always false, whatever the actual platform.
    /// </summary>
    public static bool IsEditor() => false;
    #endregion

    #region CONDIZIONI
    /// <summary>
    /// Switches the print output that Shortcuts controls.
    /// </summary>
    public static void SetDebugAttivo(bool val) => Shortcuts.settaPrintAttivo = val;
    #endregion

    #region STRINGHE
    /// <summary>
    /// With safeMode off the text is plain Base64 of the UTF-16 bytes. With it on, the "*LORRARIA*"
    /// marker (8 characters) goes in front. Then a "*" is inserted at index s.Length + 7, where s
    /// is the Base64 text before the marker was added.
    /// </summary>
    public static string ToBase64(this string stringa, bool safeMode = false)
    {
        string s = Convert.ToBase64String(Encoding.Unicode.GetBytes(stringa));

        return safeMode ? s.Insert(0, "*LORRARIA*").Insert(s.Length + 7, "*") : s;
    }
    /// <summary>
    /// In safeMode the first 7 characters and the last character are dropped before Base64
    /// decoding. Input shorter than 8 characters makes Substring throw. A decoded empty string
    /// comes back as the marker text, not as "".
    /// </summary>
    public static string FromBase64(this string stringa, bool safeMode = false)
    {
        string s = Encoding.Unicode.GetString(Convert.FromBase64String(safeMode ? stringa.Substring(7, stringa.Length - 8) : stringa));

        return safeMode && s.Length == 0 ? "*LORRARIA*" : s;
    }
    #endregion
    /// <summary>
    /// Wraps the value in a PacchettoSalvataggio whose key carries the fixed "*LORRARIA*PLAYER_DATA"
    /// prefix. With criptato on, the JSON goes through ToBase64 in safeMode. If serialization
    /// throws, the error and the pair are logged and null is returned, so callers must handle a
    /// null save string.
    /// </summary>
    public static string ConvertiInStringa<T>(string chiave, T valore, bool criptato = true)
    {
        try
        {
            string json = JsonConvert.SerializeObject(new PacchettoSalvataggio<T> { chiave = $"*LORRARIA*PLAYER_DATA{chiave}", valore = valore });

            return criptato ? json.ToBase64(true) : json;
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.Log("CHIAVE: " + chiave + ", VALORE: " + valore);
        }

        return default;
    }

    /// <summary>
    /// The input is always decoded with FromBase64 in safeMode. A string written with criptato =
    /// false therefore will not round-trip through this method. An empty string returns default(T)
    /// without decoding. A null string throws before the try, because Length is read first.
    /// </summary>
    public static T ConvertiInOggetto<T>(string stringa)
    {
        if (stringa.Length == 0)
            return default;

        try
        {
            // DefaultValueHandling.Ignore skips JSON members whose value equals the type default.
            // Fields that were saved at default keep the default they get on construction.
            return JsonConvert.DeserializeObject<PacchettoSalvataggio<T>>(stringa.FromBase64(true), new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }).valore;
        }
        catch(Exception e)
        {
            Debug.LogError(e);
            return default;
        }
    }

    /// <summary>
    /// With orario false, the time is dropped and a new DateTime with Kind Unspecified is built
    /// from year, month and day. The original Kind is lost.
    /// </summary>
    public static string ConvertiDateTimeInStringa(DateTime dateTime, bool orario = true)
    {
        switch (orario)
        {
            case true:
                return JsonConvert.SerializeObject(dateTime);

            default:
                // Estrae solo giorno, mese, anno senza considerare orario
                return JsonConvert.SerializeObject(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day));
        }
    }

    /// <summary>
    /// An invalid string is logged and gives DateTime.MinValue, the default, not an exception.
    /// </summary>
    public static DateTime ConvertiStringaInDateTime(string dateTime)
    {
        try
        {
            return JsonConvert.DeserializeObject<DateTime>(dateTime);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return default;
        }
    }

    public static DateTime ToDateTime(this string stringa) => ConvertiStringaInDateTime(stringa);

    public static string ToStringa(this DateTime dateTime, bool orario = true) => ConvertiDateTimeInStringa(dateTime, orario);

    #region COLORE

    /// <summary>
    /// Serve per cambiare il colore del renderer del gameobject che lo contiene, l'effetto è una modifica attraverso il shader del colore.
    /// Parametri:
    /// CAMPI SEMPRE RICHIESTI:
    /// -color: Colore da cambiare all'oggetto
    /// CAMPI PROPRIETà OPZIONALI:
    /// -istanziaNuovoMaterial: Crea un nuovo materiale cambiandogli il colore e non il colore di tutti gli altri, in maniera tale di avere un colore univoco per quell'oggetto.
    /// -nomeProprietàColore: Quale nome di proprietà da cambiare del materiale bisogna modificare.
    /// </summary>
    /// <param name="renderer"> Rendere dal gameobject da cambiare</param>
    /// <param name="color"> Colore desiderato </param>
    /// <param name="istanziaNuovoMaterial"> Se true crea un materiale nuovo </param>
    /// <param name="nomeProprietaColore"> Se non si presenta nessun nome, Automaticamente il framework prova che sia _Color se non è quella crea errore che non esiste e quindi di inserirla </param>
    public static void SetColore(this Renderer renderer, Color colore, bool istanziaNuovoMaterial = true, string nomeProprietaColore = null)
    {
        if (colore == Color.clear)
            return;

        #region CAMBIA COLORE TUTTI I MATERIALI
            if(nomeProprietaColore == null || nomeProprietaColore.Length == 0)
            {
                // Renderer.materials creates per-renderer copies, so other objects keep their
                // colour. sharedMaterials edits the assets themselves, which affects every
                // renderer that uses them.
                Material[] materiali = istanziaNuovoMaterial ? renderer.materials : renderer.sharedMaterials;
                for (int i = 0; i < materiali.Length; i++)
                    materiali[i].SetColore(colore, nomeProprietaColore);
            }
        #endregion

        #region CAMBIA COLORE PER MATERIALE PRECISO
            else
            {
                if (istanziaNuovoMaterial)
                    renderer.material.SetColore(colore, nomeProprietaColore);
                else
                    renderer.sharedMaterial.SetColore(colore, nomeProprietaColore);
            }
        #endregion
    }

    public static void SetColore(this SpriteRenderer spriteRenderer, Color colore)
    {
        if (colore == Color.clear)
            return;

        spriteRenderer.color = colore;
    }

    /// <summary>
    /// Serve per cambiare il colore di un materiale per qualsiasi cosa, non è un'effetto diretto a qualcosa di specifico
    /// Parametri:
    /// CAMPI SEMPRE RICHIESTI:
    /// -color: Colore da cambiare all'oggetto
    /// CAMPI PROPRIETà OPZIONALI:
    /// -nomeProprietàColore: Quale nome di proprietà da cambiare del materiale bisogna modificare.
    /// </summary>
    /// <param name="materiale"> Materiale dal gameobject da cambiare</param>
    /// <param name="color"> Colore desiderato </param>
    /// <param name="nomeProprietaColore"> Se non si presenta nessun nome, Automaticamente il framework prova che sia _Color se non è quella crea errore che non esiste e quindi di inserirla</param>
    public static void SetColore(this Material materiale, Color colore, [Optional] string nomeProprietaColore)
    {
        if (colore == Color.clear)
            return;

        // SE NON C'È NÉ _COLOR NÉ _BASECOLOR INSERISCI IL CAMPO DI COLORE E LO CAMBIA, MENTRE
        // SE LO CONTIENE CAMBIA IL COLORE

        #region Inserisce un colore se il nome della proprietà del colore desiderata non è specificata
        if (nomeProprietaColore == null || nomeProprietaColore.Length == 0)
        {
            nomeProprietaColore = materiale.HasProperty("_Color") ? "_Color" : materiale.HasProperty("_BaseColor") ? "_BaseColor" : null;
            
            if (nomeProprietaColore == null || nomeProprietaColore.Length == 0)
            {
                // Invece cerca altri campi "colore" NON specifici se non ci sono quelli appena sopra
                Color? colorePrenditoDaNomiComuni = materiale.GetColorePerNomiComuniColoriMaterials();

                if(colorePrenditoDaNomiComuni != null)
                {
                    materiale.SetColore(colore, materiale.GetNomeColorePerNomiComuniColoriMaterials());
                    return;
                }

                // Reached only when no known property exists, and the name is then null.
                materiale.SetColor(nomeProprietaColore, colore);

                return;
            }
        }
        #endregion

        #region Se la proprietà esiste, cambia il colore
        if (materiale.HasProperty(nomeProprietaColore))
        {
            materiale.SetColor(nomeProprietaColore, colore);
            return;
        }
        #endregion

        #region Altrimenti imposta il colore sulla proprietà dichiarata
        // Setting a property the shader lacks stores the value on the material without a visible
        // effect.
        materiale.SetColor(nomeProprietaColore, colore);
        #endregion

    }

    /// <summary>
    /// Serve per prendere la variabile colore del materiale indicato
    /// Parametri:
    /// CAMPI SEMPRE RICHIESTI:
    /// -Materiale: Il materiale da cui però si vuole sapere prendere il colore
    /// CAMPI PROPRIETà OPZIONALI:
    /// -nomeProprietàColore: Il campo del colore desiderato, da prendera
    /// </summary>
    /// <param name="materiale"> materiale </param>
    /// <param name="nomeProprietaColore"> Se non si presenta nessun nome, Automaticamente il framework prova che sia _Color se non è quella crea errore che non esiste e quindi di inserirla</param>
    public static Color GetColore(this Material materiale, [Optional] string nomeProprietaColore)
    {
        if (nomeProprietaColore == null || nomeProprietaColore.Length == 0)
        {
            string colore = materiale.HasProperty("_Color") ? "_Color" : materiale.HasProperty("_BaseColor") ? "_BaseColor" : null;

            if (colore == null)
            {
                Color? colorePrenditoDaNomiComuni = materiale.GetColorePerNomiComuniColoriMaterials();
                if (colorePrenditoDaNomiComuni == null)
                {
                    Debug.LogError($"[UTILITIES]Non è stato possibile trovare un campo con la proprietà del colore, se il materiale sembra avercelo allora indicare il nome della proprietà specificata.");
                    return default;
                }

                return colorePrenditoDaNomiComuni.Value;
            }

            return materiale.GetColor(colore);
        }

        if (materiale.HasProperty(nomeProprietaColore))
            return materiale.GetColor(nomeProprietaColore);
        else
            Debug.LogError("[UTILITIES]Non è stato possibile trovare un campo con la proprietà del colore.");

        return default;
    }

    public static Color[] GetColori(this Renderer renderer, [Optional] string nomeProprietaColore)
    {
        // Reading Renderer.materials instantiates per-renderer copies even though this only reads.
        Material[] materiali = renderer.materials;
        int lunghezzaMateriali = materiali.Length;
        Color[] colori = new Color[lunghezzaMateriali];

        for (int i = 0; i < lunghezzaMateriali; i++)
            colori[i] = materiali[i].GetColore(nomeProprietaColore);

        return colori;
    }
    /// <summary>
    /// Color is a struct, so the caller's copy is unchanged and the new value is returned.
    /// </summary>
    public static Color SetAlpha(this Color colore, float alfa)
    {
        colore.a = alfa;
        return colore;
    }
    /// <summary>
    /// Each material's current colour is read, and only its alpha is replaced. The same property
    /// name is used to read and to write.
    /// </summary>
    public static void SetAlpha(this Renderer renderer, float alfa, bool istanziaNuovoMaterial = true, string nomeProprietaColore = null)
    {
        if (istanziaNuovoMaterial)
        {
            renderer.materials.ToList().ForEach(m => m.SetAlpha(alfa, nomeProprietaColore));
        }
        else
        {
            renderer.sharedMaterials.ToList().ForEach(m => m.SetAlpha(alfa, nomeProprietaColore));
        }
    }
    public static void SetAlpha(this SpriteRenderer spriteRenderer, float alfa) => spriteRenderer.color = spriteRenderer.color.SetAlpha(alfa);
    public static void SetAlpha(this UnityEngine.UI.Graphic graphic, float alfa) => graphic.color = graphic.color.SetAlpha(alfa);
    public static void SetAlpha(this CanvasGroup canvasGroup, float alfa) => canvasGroup.alpha = alfa;
    public static void SetAlpha(this TextMesh textMesh, float alfa) => textMesh.color = textMesh.color.SetAlpha(alfa);

    /// <summary>
    /// The new colour passes through SetColore. An alpha of 0 on a black colour equals Color.clear,
    /// and that write is skipped.
    /// </summary>
    public static void SetAlpha(this Material materiale, float alfa, [Optional] string nomeProprietaColore) => materiale.SetColore(materiale.GetColore(nomeProprietaColore).SetAlpha(alfa), nomeProprietaColore);
    public static float GetAlpha(this Material materiale, [Optional] string nomeProprietaColore) => materiale.GetColore(nomeProprietaColore).a;
    public static float[] GetAlpha(this Renderer renderer, [Optional] string nomeProprietaColore)
    {
        // Like GetColori, this reads renderer.materials, so it creates material instances as a
        // side effect.
        Material[] materiali = renderer.materials;
        int lunghezzaMateriali = materiali.Length;
        float[] alfaMateriali = new float[lunghezzaMateriali];

        for (int i = 0; i < lunghezzaMateriali; i++)
            alfaMateriali[i] = materiali[i].GetAlpha(nomeProprietaColore);

        return alfaMateriali;
    }

    /// <summary>
    /// Controlla se il colore è uguale a quello dato
    /// </summary>
    /// <param name="coloreCorrente"></param>
    /// <param name="coloreDaConfrontare"></param>
    /// <param name="tolleranza"></param>
    /// <param name="ancheAlfa"></param>
    /// <returns></returns>
    public static bool IsUguale(this Color colore, Color coloreDaComparare, float tolleranza = 0f, bool ancheAlfa = false) => Mathf.Abs(colore.r - coloreDaComparare.r) <= tolleranza && Mathf.Abs(colore.g - coloreDaComparare.g) <= tolleranza && Mathf.Abs(colore.b - coloreDaComparare.b) <= tolleranza && (!ancheAlfa || Mathf.Abs(colore.a - coloreDaComparare.a) <= tolleranza);
    /// <summary>
    /// Multiplies only RGB, and alpha is kept. A factor above 1 can push channels past 1.
    /// </summary>
    public static Color CambiaLuminosita(this Color colore, float luminosita) => colore * new Color(luminosita, luminosita, luminosita, 1f);
    
    // CAMBIO COLORE EXTENSION METHODS
    public static Color ToColor(this Color32 color32) => new Color32(color32.r, color32.g, color32.b, color32.a);
    /// <summary>
    /// Each channel is scaled by 255 and truncated, not rounded. For example, 0.999 becomes 254.
    /// Values above 1 or below 0 wrap when cast to byte.
    /// </summary>
    public static Color32 ToColor32(this Color color) => new Color32((byte)(color.r * 255f), (byte)(color.g * 255f), (byte)(color.b * 255f), (byte)(color.a * 255f));
    #endregion

    #region GAME MANAGER CONNECTION
    /// <summary>
    /// Parses nomeEvento into EventiGM with the case-sensitive Enum.Parse. An unknown name is
    /// logged and swallowed, because it is caught as an ArgumentException. destinatario is cast to
    /// bool or int depending on the event, so a wrong or null argument throws an unhandled cast
    /// exception. The return value is always null.
    /// </summary>
    public static object SendMessage(string nomeEvento, [Optional] object destinatario)
    {
        try
        {
            EventiGM evento = Enum.Parse<EventiGM>(nomeEvento);

            switch (evento)
            {
                case EventiGM.SetBloccaComandi:
                    GameManager.Istanza.CreaController<CommandBlockerController>().SetBlockCommands((bool)destinatario);
                    break;
                case EventiGM.DecrescenteIntelligenzaPersone:
                    GameManager.Istanza.CreaController<GenerazioneEventiController>().DealCommands((int)destinatario);
                    break;
            }
        }
        catch (ArgumentException argumentException)
        {
            Debug.Log("Evento passato non esiste: " + argumentException.Message);
        }

        return null;
    }

    #region METHODS UTIL
    /// <summary>
    /// Because the untyped overload always returns null, T must be a reference or nullable type. A
    /// non-nullable value type throws NullReferenceException on unboxing.
    /// </summary>
    public static T SendMessage<T>(string nomeEvento, [Optional] object destinatario) => (T)SendMessage(nomeEvento, destinatario);

    #region METODI UTILI
    /// <summary>
    /// A missing field or a null field value becomes an ArgumentNullException in ConvertiGeneric,
    /// not a default value.
    /// </summary>
    private static T PrendiValore<T>(Type tipo, string nomeCampo, object oggetto) => ConvertiGeneric<T>(tipo.GetField(nomeCampo)?.GetValue(oggetto));
    /// <summary>
    /// Convert.ChangeType needs the value to implement IConvertible for the target type. Otherwise
    /// it throws InvalidCastException.
    /// </summary>
    private static T ConvertiGeneric<T>(object valore, [Optional] string nomeCampo) => valore != null ? (T)Convert.ChangeType(valore, typeof(T)) : throw new ArgumentNullException($"Il campo {nomeCampo ?? "noto"} è NULL.");
    #endregion

    #endregion

    #region EVENTI
    public static bool InvertiBooleana(bool variabile, bool devoInvertirla = true) => devoInvertirla ? !variabile : variabile;
    #endregion

    #region CONDIZIONI LOGICHE

    /// <summary>
    /// Controlla la lista di condizioni indicate dando un risultato di "true" o "false" in base ai valori degli oggetti indicati
    /// </summary>
    /// <param name="condizione"> Lista di condizioni utilizzate per il controllo delle condizioni </param>
    /// <param name="oggetto"> Oggetto da sui leggere il valore dei campi indicati nelle condizioni  </param>
    /// <returns>
    /// ESEMPIO <br></br>
    /// CONDIZIONI UTILIZZATE (sarà il parametro "condizione" del metodo):
    /// utilizzaBoost == true (--AND-- turnoSuccessivo <= 0) --OR-- generazioneEventi.GetIntelligenza()<= -500 --OR-- attivo == false
    /// OGGETTO (sarà il parametro "oggetto" del metodo):
    /// a la classe GameManager
    /// </returns>
    public static bool ControllaCondizione(string condizione, object oggetto)
    {
        #region EXTRA
#pragma warning disable
        // A null or empty condition is rejected before parsing.
        if (condizione == null || condizione.Length == 0)
            throw new ArgumentException("La condizione fornita non è giusta perché fai cagare e i miei messaggi " +
                                        "d'errore sono quelli originali che dovrei sistemare perché la versione web" +
                                        "non è ancora disponibile, condodenti. A changement de nom changement de " +
                                        "tradition");
#pragma warning restore
        #endregion

        return ControllaCondizioneSingola(condizione, oggetto);
    }

    /// <summary>
    /// Serve per fare la comparazione tra valori, è un sottometodo che gestisce la comparazione di due valori booleani
    /// </summary>
    /// <param name="valoreUno"></param>
    /// <param name="valoreDue"></param>
    /// <param name="operatoreLogico"></param>
    /// <returns></returns>
    private static bool ComparazioneLogica(bool valoreUno, bool valoreDue, OperatoreLogico operatoreLogico)
    {
        switch (operatoreLogico)
        {
            case OperatoreLogico.AND:
                return valoreUno && valoreDue;
            case OperatoreLogico.OR:
                return valoreUno || valoreDue;
        }

        // A value that is neither AND nor OR passes the first operand through unchanged.
        return valoreUno;
    }
    /// <summary>
    /// Controlla la condizione singola
    /// </summary>
    /// <param name="condizione"></param>
    /// <param name="oggetto"></param>
    /// <returns></returns>
    private static bool ControllaCondizioneSingola(string condizione, object oggetto)
    {
        #region VARIABILI
        (string condizione, string nomeValoreSinistra, string nomeValoreDestra, string operatoreConfronto) container = default;

        container.nomeValoreSinistra = container.nomeValoreDestra = container.operatoreConfronto = null;
        #endregion

        #region ESTRAZIONE E CONDIZIONI LOGICHE
        char[] comparatori = new char[3] { '<', '>', '=' };
        string comparatoreCorrente, parolaDaScorrere;
        int indiceIMPORTANTE;
        bool haTrovatoIlComparatore, lunghezzaInferioreAlSeparatore, udMioPadre;

        parolaDaScorrere = container.condizione = condizione;

        indiceIMPORTANTE = 0;
        udMioPadre = lunghezzaInferioreAlSeparatore = false;

        // ESTRAE LA STRINGA RIFERITA AL VALORE SINISTRO
        for (int i = 0; i < parolaDaScorrere.Length; i++)
        {
            comparatoreCorrente = parolaDaScorrere[i].ToString();
            // A condition shorter than 3 characters cannot hold a name, an operator and a value.
            // In that case the left name stays null and the null check further down throws.
            lunghezzaInferioreAlSeparatore = parolaDaScorrere.Length < 3;

            if (Char.IsWhiteSpace(parolaDaScorrere[i]))
                continue;

            if (udMioPadre = comparatori.Contains(comparatoreCorrente[0]))
            {
                indiceIMPORTANTE += i;

                if (lunghezzaInferioreAlSeparatore)
                    break;

                container.nomeValoreSinistra = parolaDaScorrere.Substring(0, i);
                parolaDaScorrere = parolaDaScorrere.Substring(i);
                break;
            }
        }
        if (!udMioPadre && container.nomeValoreSinistra == null)
            throw new ArgumentException($"Il carattere indicato nella condizione non è riconosciuto, per favore usarne uno tra \" = \", \" > \" e \" < \"");

        // Removes the operator characters and spaces from both ends, so "a >= b" leaves "b" as the
        // text for the right-hand side.
        parolaDaScorrere = parolaDaScorrere.Trim(' ', '<', '>', '=');

        // ESTRAE LA STRINGA RIFERITA AL VALORE DESTRO
        haTrovatoIlComparatore = false;
        // The right-hand scan looks for another comparator. With a single "a > b" condition none
        // is found, nomeValoreDestra stays null and the ArgumentException below is thrown.
        for (int i = 0; i < parolaDaScorrere.Length; i++)
        {
            comparatoreCorrente = parolaDaScorrere[i].ToString();

            if (Char.IsWhiteSpace(parolaDaScorrere[i]))
                continue;

            if (haTrovatoIlComparatore = comparatori.Contains(comparatoreCorrente[0]))
            {
                indiceIMPORTANTE += i;
                container.nomeValoreDestra = parolaDaScorrere.Substring(0, i);
                parolaDaScorrere = parolaDaScorrere.Substring(i, parolaDaScorrere.Length - 2);
                break;
            }
        }
        if (!haTrovatoIlComparatore && container.nomeValoreSinistra != null)
            throw new ArgumentException($"Il carattere indicato nella condizione non è riconosciuto, per favore usarne uno tra \" = \", \" > \" e \" < \"");

        // ESTRAE L'OPERATORE PERCIò
        container.operatoreConfronto = condizione.Substring(indiceIMPORTANTE, parolaDaScorrere.Length);
        #endregion
        #region CONTROLLO E TRATTAMENTO VARIABILI

        #region CONTROLLO BASE
        if (container.nomeValoreSinistra == null)
            throw new ArgumentNullException("Il valore della sinistra NON DOVREBBE AVERE un valore NULL, ma non ne sono 100%...");

        // Two numeric literals cannot be compared, because at least one side must name a field of
        // oggetto.
        if (container.nomeValoreSinistra.IsDouble() && container.nomeValoreDestra != null && container.nomeValoreDestra.ToString().IsDouble())
            throw new ArgumentException("Non puoi inserire un valore puro sinistro assieme a un valore puro destro, Provare a cambiareq uesto.");

        if (container.operatoreConfronto!= null && container.operatoreConfronto.IsNumeroReale())
            throw new FormatException("Un operatore di confronto dovrebbe essere uno di questi: \" < \" \" > \" \" = \" , nello specifico: questo è sbagliato");
        #endregion

        #region VARIABILI EFFETTIVE
        object valoreSinistra;
        object valoreDestra;
        #endregion

        #region CONVERTE VALORE SINISTRA IN BOOLEAN
        Type oggettoType = oggetto.GetType();
        OggettoSerializzabile.SerializzaClasse(oggettoType);
        // A left side that is itself a boolean literal ("true", "vero", "1" and so on) returns at
        // once. The operator and the right side are then ignored.
        if (!container.nomeValoreSinistra.IsBoolean())
        {
            // CONTROLLO CHE IL VALORE SINISTRO O DESTRO ESISTA COME CAMPO DELL'OGGETTO
            FieldInfo? trovatoGiocatoreConNomeValoreSinistro = oggettoType.GetField(container.nomeValoreSinistra) ?? OggettoSerializzabile.SerializzaClasse(oggetto.GetType()).FirstOrDefault(c => c.Name == container.nomeValoreSinistra);
            FieldInfo? trovatoGiocatoreConNomeValoreDestro = oggettoType.GetField(container.nomeValoreDestra) ?? OggettoSerializzabile.SerializzaClasse(oggetto.GetType()).FirstOrDefault(c => c.Name == container.nomeValoreDestra);

            if (trovatoGiocatoreConNomeValoreSinistro == null && !(container.nomeValoreSinistra.IsDouble() || container.nomeValoreSinistra.IsBoolean()))
                throw new ArgumentException($"Il primo valore in essere ({container.nomeValoreSinistra}) NON EISTE, NEANCHE FUORI.");

            // CONTROLLO CHE IL SECONDO VALORE FORNITO DI CONDIZIONE SIA UNA VARIABILE BOOLEAN E LA PRENDE SIA PURO O MENO
            valoreSinistra = trovatoGiocatoreConNomeValoreSinistro?.GetValue(oggetto) ?? container.nomeValoreSinistra;
            valoreDestra = trovatoGiocatoreConNomeValoreDestro?.GetValue(oggetto) ?? container.nomeValoreDestra;

            // Values that are not bool are unboxed as float and mapped to true when above zero. A
            // boxed int, double or string does not unbox to float and throws InvalidCastException
            // here.
            if (valoreSinistra.GetType() != typeof(bool))
                valoreSinistra = (float)valoreSinistra > 0f ? true : false;

            if (valoreDestra != null && valoreDestra.GetType() != typeof(bool))
                valoreDestra = (float)valoreDestra > 0f ? true : false;
        }
        else
            return container.nomeValoreSinistra.ToBoolean();
        #endregion

        #endregion

        #region CONTROLLO IN BASE ALL'OPERATORE MATEMATICO, I VALORI SINISTRI E DESTRI
        // The booleans compare as 0 and 1, so "<" is true only for false < true. Any other
        // operator string returns the left value alone.
        switch (container.operatoreConfronto)
        {
            case "<":
                return Convert.ToInt32((bool)valoreSinistra) < Convert.ToInt32((bool)valoreDestra);

            case ">":
                return Convert.ToInt32((bool)valoreSinistra) > Convert.ToInt32((bool)valoreDestra);

            case "=":
                return (bool)valoreSinistra == (bool)valoreDestra;

            default:

                // CONVERTE IN BOOL IL VALORE DEL VALORE SINISTRO
                return (bool)valoreSinistra;
        }
        #endregion
    }

    /// <summary>
    /// Convertte una var in un valore booleano.
    /// </summary>
    /// <param name="var"> Variabile dal quale convertire in booleano, accetta qualsiasi tipo, ma per valore stringa accetta
    /// solo i valori: "true","1","false","0","vero","falso", MINUSCOLI, MAIUSCOLI E CAPITAL CASE.</param>
    /// <returns> Ritorna la variable convertita giustamente in booleano </returns>
    public static bool ConvertiInBooleana(object var)
    {
        #region VARIABILI
        string valoreBooleanoVisualizzato;
        #endregion

        #region CONTROLLO E TRATTAMENTO DELLE VARIABILI
        if (var is bool)
            return (bool)var;

        if (var is int)
            return (int)var > 0 ? true : false;

        if (var is decimal)
            return (decimal)var > 0m ? true : false;

        if (var is float)
            return (float)var > 0f ? true : false;

        if (var is double)
            return (double)var > 0d ? true : false;

        if (var is string)
        {
            // Logga is applied to the string before it is compared, and its result is what gets
            // compared.
            valoreBooleanoVisualizzato = ((string)var).Logga();

            if (valoreBooleanoVisualizzato == "true" || valoreBooleanoVisualizzato == "1" ||
                valoreBooleanoVisualizzato == "True" || valoreBooleanoVisualizzato == "TRUE" ||
                valoreBooleanoVisualizzato == "vero" || valoreBooleanoVisualizzato == "Vero" ||
                valoreBooleanoVisualizzato == "VERO")
                return true;

            if (valoreBooleanoVisualizzato == "false" || valoreBooleanoVisualizzato == "falso" ||
                valoreBooleanoVisualizzato == "False" || valoreBooleanoVisualizzato == "Falso" ||
                valoreBooleanoVisualizzato == "FALSO" || valoreBooleanoVisualizzato == "FALSE" ||
                valoreBooleanoVisualizzato == "0")
                return false;

            throw new FormatException("[LORRARIA FRAMEWORK]La condizione specificata è stata abbandonata o accertata " +
                         $"gravissima, ovvero non si accetta la condizione nella forma: {valoreBooleanoVisualizzato}. " +
                         "riformulare di destra a sinistra, e non di sinistra, il verso da orario in antiorario.");
        }
        #endregion

        #region ECCEZIONI
        throw new FormatException("[LORRARIA FRAMEWORK]La condizione specificata è stata abbandonata o accertata " +
                         $"gravissima, ovvero non si accetta la condizione nella forma: {var.GetType().ToString()}. " +
                         "riformulare di destra a sinistra, e non di sinistra, il verso da orario in antiorario.");
        #endregion
    }
    #endregion

    #region LAYER
    /// <summary>
    /// NameToLayer gives -1 for an unknown name.
    /// </summary>
    public static bool LayerEsiste(string nomeLayer) => LayerMask.NameToLayer(nomeLayer) >= 0;

    #endregion

    #region CARICA SCENA
    /// <summary>
    /// Unloading the only loaded scene is refused by Unity. The returned operation is discarded, so
    /// completion cannot be awaited here.
    /// </summary>
    public static void UnloadScena(string nomeScena) => SceneManager.UnloadSceneAsync(nomeScena);

    /// <summary>
    /// Carica una scena
    /// </summary>
    /// <param name="nomeScena"></param>
    /// <param name="additiva"> Indica se la scena caricata viene sommata o eliminata alla scena precedenete, ovvero crea una dipendenza </param>
    public static void CaricaScena(string nomeScena, bool additiva = false) => SceneManager.LoadScene(nomeScena, additiva ? LoadSceneMode.Additive : LoadSceneMode.Single);

    /// <summary>
    /// Carica una scena asynconcrona, da notare che rispetto all'altra, carica la scena specificata prima di essere caricata completamente, per poi attivarla alla fine.
    /// In questo modo, l'applicazione si freezza di meno.
    /// </summary>
    /// <param name="chiamante"></param>
    /// <param name="nomeScena"> Nome della scena da caricare </param>
    /// <param name="attivaScenaAlCompletamento">
    /// Serve a attivare la scena alla fine della produzione, se non viene messo, bisognerà cambiare la proprietà ".allowSceneActivation" dell'asynconcrona direttamente
    /// </param>
    /// <param name="additiva"> Indica se la scena caricata viene sommata o eliminata alla scena precedenete, ovvero crea una dipendenza </param>
    /// <param name="callbackOnCaricata">
    /// Callback da eseguire al termine del caricamento
    /// </param>
    /// <param name="callbackOnUpdate">
    /// Callback da eseguire ad ogni update della barra di caricamento, si riferisce sempre all'asynconcrona
    /// </param>
    /// <returns> Ritorna un <see cref="CaricatoreSceneAsync"/>, contenente la scena Async, il progresso di caricamento, e la attiva scena se clamorosamente necessari. </returns>
    public static CaricatoreSceneAsync CaricaScenaAsync(string nomeScena, MonoBehaviour chiamante, bool attivaScenaAlCompletamento = false, bool additiva = false, Action callbackOnCaricata = null, Action<float> callbackOnUpdate = null) => new CaricatoreSceneAsync(nomeScena, chiamante, attivaScenaAlCompletamento, additiva, callbackOnCaricata, callbackOnUpdate);

    #endregion

    #endregion

    #region TIPI
    /// <summary>
    /// ToBinary and FromBinary keep the Kind as well as the ticks, which a plain tick count would
    /// lose.
    /// </summary>
    private struct JsonDateTime
    {
        public long value;

        public static implicit operator DateTime(JsonDateTime jdt) => DateTime.FromBinary(jdt.value);
        public static implicit operator JsonDateTime(DateTime dt) => new JsonDateTime { value = dt.ToBinary() };
    }

    public enum OperatoreLogico
    {
        AND = 0,
        OR = 1,
    }

    /// <summary>
    /// The fields are public so that Newtonsoft.Json serializes them without attributes. chiave
    /// holds the prefixed key written by ConvertiInStringa.
    /// </summary>
    [Serializable]
    public class PacchettoSalvataggio<T>
    {
        public string chiave;
        public T valore;
    }

    public enum TipoIncremento
    {
        Loop = 0,
        Clamp = 1,
    }
    #endregion
}
