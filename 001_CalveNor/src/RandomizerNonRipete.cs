using UnityEngine;

/// <summary>
/// Draws integers in [minimo, massimo] without repeats; once every value has been counted the marks
/// are cleared and a new round starts. AggiornaLimiti must be called before Estrai.
/// </summary>
public class RandomizerNonRipete
{
    #region VARIABILI PRIVATE
    //VARIABILI
    private int minimo;
    private int massimo;
    private int lunghezzaArray;
    private bool[] listaNumeriEstratti;
    private int ultimoNumeroEstratto;
    private int numeroEstrazioniEffettuate;
    private bool haEstrattoTuttiAlmenoUnaVolta;
    #endregion

    #region METODI PUBBLICI
    //RESTITUISCE
    public int GetUltimoNumeroEstratto()
    {
        return ultimoNumeroEstratto;
    }

    public int GetNumeroEstrazioniEffettuate()
    {
        return numeroEstrazioniEffettuate;
    }

    public bool HaEstrattoTuttiAlmenoUnaVolta()
    {
        return haEstrattoTuttiAlmenoUnaVolta;
    }

    //AZIONI
    public void AggiornaLimiti(int minimo, int massimo)
    {
        this.minimo = minimo;
        this.massimo = massimo;

        // Inclusive range, e.g. minimo 3 and massimo 7 give 5 slots; massimo below minimo makes
        // the array allocation throw.
        this.lunghezzaArray = massimo - minimo + 1;

        listaNumeriEstratti = new bool[lunghezzaArray];

        //se viene aggiornata la lista i numeri estratti tornano a zero e ricomincia la possibilità di estrarre tutti i numeri
        numeroEstrazioniEffettuate = 0;
        haEstrattoTuttiAlmenoUnaVolta = false;

        for (int i = 0; i < listaNumeriEstratti.Length; i++)
            listaNumeriEstratti[i] = false;
    }

    public void ResettaNumeriEstratti()
    {
        //se viene aggiornata la lista i numeri estratti tornano a zero e ricomincia la possibilità di estrarre tutti i numeri
        numeroEstrazioniEffettuate=0;
        haEstrattoTuttiAlmenoUnaVolta = false;

        for (int i = 0; i < listaNumeriEstratti.Length; i++)
            listaNumeriEstratti[i] = false;
    }

    /// <summary>
    /// Takes an array index, not a value: no minimo offset is subtracted, unlike Estrai.
    /// </summary>
    public void SetNumeroComeGiaEstratto(int indiceDaSegnare)
    {
        //se già estratto, ignoralo
        if(listaNumeriEstratti[indiceDaSegnare])
        {
            Debug.Log($"Il numero {indiceDaSegnare} era già stato estratto.");

            return;
        }

        //aggiorna
        numeroEstrazioniEffettuate++;

        ultimoNumeroEstratto = indiceDaSegnare;

        listaNumeriEstratti[ultimoNumeroEstratto] = true;

        // Checked after marking, so the draw that completes a round clears all the marks.
        ControllaSeTuttiEstratti();
    }

    public int Estrai()
    {
        //loop finchè l'ultimo numero estratto non è un numero disponibile
        do
        {
            // The int overload of Random.Range excludes the upper bound, hence the +1.
            ultimoNumeroEstratto = UnityEngine.Random.Range(minimo, massimo + 1);//+1 perchè il Range max non è compreso nel range ma è esclusivo
        }
        while (listaNumeriEstratti[ultimoNumeroEstratto - minimo]);

        listaNumeriEstratti[ultimoNumeroEstratto - minimo] = true;

        // Only the value drawn counts, not the attempts that met one already drawn.
        //aggiorna
        numeroEstrazioniEffettuate++;

        ControllaSeTuttiEstratti();

        return ultimoNumeroEstratto;
    }   
    #endregion
    #region METODI PRIVATI

    /// <summary>
    /// Reaching the count sets the flag for good until a reset, and clears all marks.
    /// </summary>
    private void ControllaSeTuttiEstratti()
    {
        //Se numeroEstrazioniEffettuate == lunghezzaArray ha estratto tutti i numeri
        if (numeroEstrazioniEffettuate >= lunghezzaArray)
        {
            ResettaNumeriEstratti();

            haEstrattoTuttiAlmenoUnaVolta = true;
        }
    }

    #endregion
}
