/*
 * Gives each component type T one static instance, found in the scene or created on first access,
 * and removes duplicates as they wake. SingletonIstanziabile<T> repeats the same logic. The static
 * field exists per closed generic type, so each T keeps its own instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
    private static T instance;
    public static bool IsCreato => instance != null;

    public static T Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed object as null, so after the instance is
            // destroyed the next access looks it up again or creates a new one.
            // FindFirstObjectByType skips inactive objects by default.
            if (instance == null)
            {
                
                instance = GameObject.FindFirstObjectByType<T>();
                

                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    instance = obj.AddComponent<T>();
                }
                
            }

            return instance;
        }
    }

    public virtual void Awake()
    {
        
        // An existing instance that carries PersistenzaOggettoGD3 does not block this one: the
        // field is repointed here and the older object is left in place.
        if (instance == null || instance == this || instance.GetComponent<PersistenzaOggettoGD3>())
        {
            instance = this.GetComponentInChildren<T>();
        }
        else
        {
            if (Application.isPlaying)
            {
                // A root duplicate loses its whole GameObject, while under a parent only this
                // component is removed. Edit mode uses DestroyImmediate because Destroy is not
                // allowed outside play.
                if (!this.gameObject.transform.parent) Destroy(this.gameObject); else Destroy(this);
            }
            else
            {
                DestroyImmediate(this);
            }
        }
    }
}

//CODICE OPZIONALE PER ORGANIZZAZIONE
public class SingletonIstanziabile<T> : MonoBehaviour where T : Component
{
    private static T instance;
    public static bool IsCreato => instance != null;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                /* CERCA IL MANAGER E NE CREA UNO NUOVO SE NON C'E' */

                instance = GameObject.FindFirstObjectByType<T>();

                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    instance = obj.AddComponent<T>();
                }
            }

            return instance;
        }
    }

    public virtual void Awake()
    {
        // Se esiste già un manager, distruggiamo questo duplicato
        if (instance == null || instance == this || instance.GetComponent<PersistenzaOggettoGD3>())
        {
            instance = this.GetComponentInChildren<T>();
        }
        else
        {
            if (Application.isPlaying)
            {
                if (!this.gameObject.transform.parent)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    Destroy(this);
                }
            }
            else
            {
                
                DestroyImmediate(this);
            }
        }
    }
}
