using UnityEngine;

public class Corda : MonoBehaviour {
	[Header("Impostazioni")]
	public int risoluzione = 6;
	public int frequenzaCreste = 6;
	public float ampiezzaMassima = 1f;
	public AnimationCurve curvaAmpiezza;
	public float estensioneMassima = 30f;
	public float estensioneMinima = 5f;
	public bool offsetGuardaTelecamera = false;

	[EnableIf("offsetGuardaTelecamera", false)]
	public Transform telecamera;
	[EnableIf("!offsetGuardaTelecamera", false)]
	public float angoloRotazione = 45;

	[Header("References")]
	public LineRenderer lineRenderer;
	public Transform direzioneCordaTransform;
	public Transform puntoIniziale;
	public Transform puntoFinale;

	[ButtonInspector("CreaCorda", null, 0f, 1f, 1.25f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_15;

	private float lunghezzaCorda;
	private float lunghezzaCordaNormalizzata;
	private float ampiezza;
	
	void CreaCorda()
    {
#if UNITY_EDITOR
		GameObject virtualLine = new GameObject();
		virtualLine.transform.position = this.transform.position;
		virtualLine.transform.rotation = Quaternion.identity;
		virtualLine.transform.parent = transform;
		virtualLine.transform.localEulerAngles = Vector3.zero;
		
		virtualLine.name = "Linea";

		lineRenderer = virtualLine.AddComponent<LineRenderer>();

		lineRenderer.startWidth = 0.25f;
		lineRenderer.endWidth = 0.25f;
		lineRenderer.positionCount = risoluzione + 1;

		GameObject virtualLinePos = Instantiate(new GameObject(), this.transform.position, Quaternion.identity, lineRenderer.transform);
		puntoIniziale = virtualLinePos.transform;
		puntoIniziale.name = "Punto iniziale";

		virtualLinePos = Instantiate(new GameObject(), this.transform.position, Quaternion.identity, lineRenderer.transform);
		puntoFinale = virtualLinePos.transform;
		puntoFinale.name = "Punto finale";
#endif
    }

    void Start()
    {
		InizializzaCorda();
    }

	void InizializzaCorda()
    {
		lineRenderer.positionCount = risoluzione + 1;
	}

	void Update()
    {
		lunghezzaCorda = ((puntoFinale.position - puntoIniziale.position).magnitude);
		lunghezzaCordaNormalizzata = Mathf.InverseLerp(estensioneMinima, estensioneMassima, lunghezzaCorda);
		if (lineRenderer.positionCount != risoluzione + 1) InizializzaCorda();
		
		for(int i = 0; i <= risoluzione; i++)
        {
			//Posizione
			Vector3 posizione = Vector3.Lerp(puntoIniziale.position, puntoFinale.position, (float)i / (float)risoluzione);
			
			lineRenderer.SetPosition(i, posizione);
		}
	}
}
