/*
 * Copies amount, scale and alpha into the liquid material every frame, and sets its _Origin from
 * the bottle's position when a bottle is assigned.
 */
using UnityEngine;

public class BottleUIBehavior : MonoBehaviour
{
    [SerializeField] private GameObject Bottle;
    [SerializeField] private Material liquid;
    [SerializeField] [Range(-0.33f, 0.55f)] private float liquidAmount;
    [SerializeField] private float liquidScale;
    [SerializeField] private float originDistance;
    [SerializeField] private float liquidAlpha;

    void Update()
    {
        // The liquid's look follows the settings, measured from the bottle.
        liquid.SetFloat("_LiquidAmount", liquidAmount);
        liquid.SetFloat("_LiquidScale", liquidScale);
        liquid.SetFloat("_LiquidAlpha", liquidAlpha);
        if (Bottle != null)
            liquid.SetVector("_Origin", Bottle.transform.position + Vector3.up * originDistance);
    }

}
