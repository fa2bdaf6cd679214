/*
 * Shows screen touches: with one touch an on-screen finger is shown and its target follows the
 * touch, and with two or more the finger hides and a pooled halo appears at each new touch. Start
 * builds the halo pool under containerAloni. Each frame, Update recounts active touches, resets
 * the visuals whenever that count changes, then handles each touch's begin and end.
 */
using UnityEngine;

public class VisualizzatoreTocchi : MonoBehaviour
{
    [Header("Impostazioni")]
    public int numeroDitaMassime;
    [Header("Il dito viene usato solo se c'è solo un tocco sullo schermo, se ce ne sono due o piu si trasforma in alone")]
    public GameObject prefabDito;
    public GameObject prefabAlone;
    [Tooltip("Dove guarda il dito")]
    public Transform targetDito;
    public Transform containerAloni;
    /// <summary>
    /// Indexed by Touch.fingerId; its length is containerAloni's child count after Start, which
    /// includes any children placed there beforehand.
    /// </summary>
    GameObject[] listaAloni;

    private int oldNumeroTocchi;

    // Start is called before the first frame update
    void Start()
    {
        // Example: numeroDitaMassime 3 with an empty container gives three halos, so fingerIds 0
        // to 2 get halos and higher ids are skipped by the bound checks in Update.
        for (int i = 0; i < numeroDitaMassime; i++)
            Instantiate(prefabAlone, containerAloni);

        listaAloni = new GameObject[containerAloni.childCount];
        for (int i = 0; i < containerAloni.childCount; i++)
            listaAloni[i] = containerAloni.GetChild(i).gameObject;

        DisattivaAloni();

        // Both references are hidden after the pool is built; prefabAlone is activated again in
        // Update once multiple touches begin.
        prefabDito.SetActive(false);
        prefabAlone.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Counts touches that begin, are held or moving, or end this frame; cancelled touches are
        // not counted.
        int numeroTocchi = 0;

        for (int i = 0; i < Input.touches.Length; i++)
            if (IsToccoDown(Input.touches[i]) || IsToccoUp(Input.touches[i])
                || Input.touches[i].phase == TouchPhase.Moved || Input.touches[i].phase == TouchPhase.Stationary)
                numeroTocchi++;

        // Resets happen only when the count changes; dropping to one or zero hides every halo and
        // the finger, and the check below can show the finger again in the same frame.
        if (numeroTocchi != oldNumeroTocchi)
        {
            //Se c'è solo un tocco mostro il dito, altrimenti aloni e dito nascosto
            if (numeroTocchi <= 1)
            {
                DisattivaAloni();
                ScompariDito();
            }
            else
            {
                prefabDito.SetActive(false);
            }

            oldNumeroTocchi = numeroTocchi;
        }

        // Shown again on any frame where exactly one touch is counted.
        if(prefabDito.activeSelf == false && numeroTocchi == 1)
        {
            CompariDito();
        }

        foreach (Touch tocco in Input.touches)
        {
            if (IsToccoDown(tocco))
            {
                if (numeroTocchi > 1)
                {
                    prefabAlone.SetActive(true);
                    // With several touches the finger target still moves to each new touch,
                    // although the finger itself stays hidden.
                    PosizionaDito(tocco.position);
                    // A fingerId beyond the pool size gets no halo instead of an index error.
                    if (tocco.fingerId < listaAloni.Length)
                    {
                        listaAloni[tocco.fingerId].transform.position = tocco.position;
                        listaAloni[tocco.fingerId].SetActive(true);
                    }
                }
                else
                {
                    //Muovo il dito (di questa classe)
                    PosizionaDito(tocco.position);
                }
            }

            // An ended touch is still counted in its last frame, so lifting one of two fingers
            // takes the multi-touch branch and hides only its halo; the next frame's lower count
            // resets the rest.
            if (IsToccoUp(tocco))
            {
                if (numeroTocchi <= 1)
                {
                    ScompariDito();
                }
                else
                {
                    //Nascondo il dito
                    prefabDito.SetActive(false);   
                    PosizionaDito(tocco.position);
                    if (tocco.fingerId < listaAloni.Length)
                        listaAloni[tocco.fingerId].SetActive(false);
                }
            }
        }
    }

    private void CompariDito()
    {
        prefabDito.SetActive(true);
    }

    private void ScompariDito()
    {
        prefabDito.SetActive(false);
    }

    private void PosizionaDito(Vector3 posizione)
    {
        // Touch positions are screen pixels and are assigned unchanged, with no screen-to-world
        // conversion.
        targetDito.position = posizione;
    }

    private void DisattivaAloni()
    {
        foreach (GameObject oggetto in listaAloni)
            oggetto.SetActive(false);
    }



    private bool IsToccoDown(Touch tocco)
    {
        return tocco.phase == TouchPhase.Began;
    }

    private bool IsToccoUp(Touch tocco)
    {
        return tocco.phase == TouchPhase.Ended;
    }
}
