/*
 * Shows impact effects by configuring pooled sprite objects. Each public Esplosione method ignores
 * a zero position and starts the Esplo coroutine with a rotation. FrontView uses no rotation;
 * TopView uses 90 degrees on x with half-transparent white. Esplosione derives the rotation from a
 * forward and up axis. Esplo waits briefly and takes a pooled object. It sets position, rotation,
 * scale, a random spin, and the colour and particle layer by impact type, then calls
 * CaricaAttributi. ResettaEsplosioni moves the first pool.size objects to the origin and makes
 * their sprites fully transparent.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace CalveNor.Shared.ObvaLix {
    public class VFXManager : Singleton<VFXManager> {	
	    public PoolSystem pool;

	    [Header("Impostazioni")]
	    public Color coloreNero;
	    public enum PianoImpatto{FrontView,TopView}

        public void ResettaEsplosioni()
        {
            // Walks pool.size entries of pool.gameObjects, so that array must hold at least that
            // many objects.
            for (int i = 0; i < pool.size; i++)
            {		
			    GameObject currobj = pool.gameObjects[i];
			    currobj.transform.position = new Vector3(0,0,0);
			    currobj.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
            }
        }
        public void EsplosioneFrontView(TipoImpatto tipo, Vector3 posizione, Color colore, float dimensione = 1, int orderLayer = 100)
        {
            // Vector3.zero is treated as no position, so an impact exactly at the world origin is
            // never shown.
            if (posizione==Vector3.zero) return;
            StartCoroutine(Esplo(posizione, colore, new Vector3(0,0,0), dimensione, tipo, orderLayer));
        }   
        public void EsplosioneTopView(TipoImpatto tipo, Vector3 posizione, float dimensione = 1, int orderLayer = 100)
        {
            if (posizione==Vector3.zero) return;
            StartCoroutine(Esplo(posizione, new Color(1,1,1,0.5f), new Vector3(90,0,0), dimensione, tipo, orderLayer));
        }

        public void Esplosione(TipoImpatto tipo, Vector3 posizione, Vector3 asseUp, Vector3 asseForward, Color colore, float dimensione = 1, int orderLayer = 10)
        {
            if (posizione==Vector3.zero) return;

            // LookRotation points z along asseForward with y as close to asseUp as possible. Esplo
            // needs eulerAngles because it assigns the rotation as Euler angles.
            Quaternion qr = Quaternion.LookRotation(asseForward, asseUp);
            StartCoroutine(Esplo(posizione, colore, qr.eulerAngles, dimensione, tipo, orderLayer));
        }   

	    IEnumerator Esplo(Vector3 posizione, Color colore, Vector3 asse, float scala, TipoImpatto tipo, int orderLayer)
	    {
		    yield return new WaitForSeconds(0.01f);
            if (pool == null)
            {
                yield break;
            }
		    GameObject currobj = pool.GetPooledGameObject();
		    // An empty pool result means the effect is skipped silently.
		    if (currobj == null)
            {
                yield break;
            }
		    currobj.transform.position = posizione;
		    currobj.transform.eulerAngles = asse;
            currobj.GetComponent<SuperSprite>().scale = scala;
            // The spin speed is drawn from the range between -25 and -1000.
            currobj.GetComponent<SuperSprite>().velocitaRuotazione = UnityEngine.Random.Range(-25f,-1000f);
		    // Impact types other than Benefico and Nocivo keep the colour and particle settings
		    // left from the object's previous use.
		    switch(tipo)
		    {
                case TipoImpatto.Benefico:
                    currobj.GetComponent<SpriteRenderer>().color = colore;
                    // Stores the bit index of the layer mask value; a mask of 256 gives log2 8, so
                    // 8 is assigned.
                    currobj.GetComponentInChildren<ParticleSystemRenderer>().renderingLayerMask = (uint)Mathf.CeilToInt(Mathf.Log(VFXLayerMask.BeneficoPrimoPianoLayer.value, 2));
                    currobj.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder = orderLayer + 10;
                    break;

                case TipoImpatto.Nocivo:
                    currobj.GetComponent<SpriteRenderer>().color = coloreNero;                    
                    currobj.GetComponentInChildren<ParticleSystemRenderer>().renderingLayerMask = (uint)Mathf.CeilToInt(Mathf.Log(VFXLayerMask.NocivoPrimoPianoLayer.value, 2));
                    currobj.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder = orderLayer + 10;
				    break;
            }

		    currobj.GetComponent<SuperSprite>().CaricaAttributi(tipo);

            yield return null;
        }

	    public void ImpattoScenaPerformance()
	    {
            ResettaEsplosioni();
	    }
    }
}
