using System;
using UnityEngine;

/// <summary>
/// Gestisce le versioni ed espone un metodo che stampa nella console la versione precedentemente settata nell'inspector.
/// 
/// PER GIOCHI NUOVI NON INCLUDETE QUESTA CLASSE MA SCRIVETE LA VOSTRA SECONDO LE NORME !
/// 
/// Il metodo segue la nomenclatura standard software Alpha, Beta, Pubblico:
/// 1.0a
/// 1.0b
/// 1.0 e le seguenti rappresentano sviluppo pubblico
/// 1.1
/// 1.2
/// 2.0
/// 
/// Spiegazioni metodiche:  il versioning va cosi: numeroMajor/numeroMinor/numeroHotfix'letteraEventuale'
///                         le prime release pubbliche saranno da 1.0 e via dicendo.
///                         di solito è data una lettera della versione:
///                             a -> commit di prova per lo più, non mettere nelle build
///                             b -> potrebbero avere bugs o potrebbero non avere feature, ma già molto più vicini alla release finale. Anche in questo caso ti sconsiglio di metterle
///                             feature completa (senza lettera a fine versione) -> la versione dovrà girare su tutti i telefonini
/// </summary>


[System.Serializable]
public class Versione
{
    /// <summary>
    /// Only ToString uses this text. Every comparison reads the three numbers below, so the text
    /// and the numbers must be kept in step by hand.
    /// </summary>
    [SerializeField]
    public string stringaVersione;

    // le prime release pubbliche soo da 1.0
    public int majorVersion;    // numero grande, sono cambi di feature
    public int minorVersion;
    public int hotfixVersion;   // numero piccolo, piu bugfix

    /// <summary>
    /// Logs at warning level so the message stands out in the console, and it includes whatever
    /// ToString returns.
    /// </summary>
    public void Stampa()
    {
        Debug.LogWarning("La versione del gioco è: " + ToString() + " E' ATTUALMENTE SBAGLIATO ! VERIFICATELO");
    }


    // overloaded il cast in string
    public override string ToString()
    {
        return stringaVersione;
    }
    // overloaded operatori per confronto tra versioni
    public static bool operator >(Versione uno, Versione due)
    {
        // esempio v1.0.12 > v1.1.0 ?
        // leggo a coppie
        if (uno.majorVersion > due.majorVersion) return true;
        else if (uno.majorVersion < due.majorVersion) return false;

        // se non ha inizio sono sicuro che hanno la stessa versione major
        if (uno.minorVersion > due.minorVersion) return true;
        else if (uno.minorVersion < due.minorVersion) return false;

        // se non ha inizio sono sicuro che hanno la stessa versione minor
        if (uno.hotfixVersion > due.hotfixVersion) return true;
        else if (uno.hotfixVersion < due.hotfixVersion) return false;

        // se non ha fine sono sicuro che hanno la stessa versione major-minor-hotfix quindi non è maggiore
        return false;
    }
    public static bool operator <(Versione uno, Versione due)
    {
        // esempio v1.1.0 < v1.0.12 ?
        if (uno.majorVersion < due.majorVersion) return true;
        else if (uno.majorVersion > due.majorVersion) return false;

        // Minor is only compared once major is equal. For 1.0.12 against 1.1.0 the minor numbers
        // decide the result, so 1.0.12 counts as lower even though its hotfix number is larger.
        if (uno.minorVersion < due.minorVersion) return true;
        else if (uno.minorVersion > due.minorVersion) return false;

        if (uno.hotfixVersion < due.hotfixVersion) return true;
        else if (uno.hotfixVersion > due.hotfixVersion) return false;

        // All three numbers are equal at this point, so strict "less than" is false.
        return false;
    }
    /// <summary>
    /// Compares only major, minor and hotfix. Two versions whose text differs only in the trailing
    /// a/b letter count as equal. Both operands are dereferenced, so a null on either side throws
    /// NullReferenceException; it is not treated as "not equal".
    /// </summary>
    public static bool operator ==(Versione uno, Versione due)
    {
        if (uno.majorVersion != due.majorVersion) return false;
        if (uno.minorVersion != due.minorVersion) return false;
        if (uno.hotfixVersion != due.hotfixVersion) return false;
        return true;
    }
    /// <summary>
    /// Mirrors ==. Any single differing number makes the versions different. Null operands throw
    /// here too.
    /// </summary>
    public static bool operator !=(Versione uno, Versione due)
    {
        if (uno.majorVersion != due.majorVersion) return true;
        if (uno.minorVersion != due.minorVersion) return true;
        if (uno.hotfixVersion != due.hotfixVersion) return true;
        return false;
    }
    /// <summary>
    /// The first number that differs decides the result. Reaching the end means all three are
    /// equal, and that counts as true for &gt;=.
    /// </summary>
    public static bool operator >=(Versione uno, Versione due)
    {
        if (uno.majorVersion != due.majorVersion) return uno.majorVersion > due.majorVersion;
        if (uno.minorVersion != due.minorVersion) return uno.minorVersion > due.minorVersion;
        if (uno.hotfixVersion != due.hotfixVersion) return uno.hotfixVersion > due.hotfixVersion;
        return true;
    }
    /// <summary>
    /// Same ordering as &gt;=, reversed. For example, 2.0.0 &lt;= 1.9.9 is false because major
    /// decides first.
    /// </summary>
    public static bool operator <=(Versione uno, Versione due)
    {
        if (uno.majorVersion != due.majorVersion) return uno.majorVersion < due.majorVersion;
        if (uno.minorVersion != due.minorVersion) return uno.minorVersion < due.minorVersion;
        if (uno.hotfixVersion != due.hotfixVersion) return uno.hotfixVersion < due.hotfixVersion;
        return true;
    }
    // override che si scrivono autonomamente
    public override bool Equals(object oggettoDaComparare)
    {
        // Delegates to the == overload, so Equals also ignores stringaVersione. Any object that is
        // not a Versione, null included, gives false.
        if ((oggettoDaComparare is Versione)) return ((Versione)oggettoDaComparare) == this;
        return false;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
