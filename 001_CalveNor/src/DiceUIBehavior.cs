using UnityEngine;

/// <summary>
/// ExecuteAlways runs Update in edit mode too, so inspector changes would show without entering
/// Play mode.
/// </summary>
[ExecuteAlways]
public class DiceUIBehavior : MonoBehaviour
{
    [SerializeField] private Material dice;
    [Range(0.0f, 1.0f)] [SerializeField] private float rollDiceSpeed;
    /// <summary>
    /// The inspector limits diceNumber to 0–5: six faces, indexed from zero.
    /// </summary>
    [Range(0, 5)] [SerializeField] private int diceNumber;
    [SerializeField] private bool animateDiceRoll;

    private float timer;
    private int randomDiceNumber;


    void Update()
    {
    }

    private void RollDice()
    {
    }
}
