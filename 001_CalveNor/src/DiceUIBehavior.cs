/*
 * Drives the _DiceNumber value of a dice material in the editor and in play. Either it shows the
 * chosen face, or it keeps picking random faces on a timer while animateDiceRoll is set.
 */
using UnityEngine;

[ExecuteAlways]
public class DiceUIBehavior : MonoBehaviour
{
    [SerializeField] private Material dice;
    [Range(0.0f, 1.0f)] [SerializeField] private float rollDiceSpeed;
    [Range(0, 5)] [SerializeField] private int diceNumber;
    [SerializeField] private bool animateDiceRoll;

    private float timer;
    private int randomDiceNumber;


    void Update()
    {
        // While rolling, a new face every rollDiceSpeed seconds; otherwise the chosen face.
        if (!animateDiceRoll)
        {
            dice.SetFloat("_DiceNumber", diceNumber);
            return;
        }
        // With a speed of 0.2 a new face appears about five times a second; at 0 a new face is
        // rolled every frame.
        timer += Time.deltaTime;
        if (timer >= rollDiceSpeed)
        {
            timer = 0f;
            RollDice();
        }
    }

    private void RollDice()
    {
        // The integer Range excludes its upper bound, so faces are 0 to 5, the same span as
        // diceNumber.
        randomDiceNumber = Random.Range(0, 6);
        dice.SetFloat("_DiceNumber", randomDiceNumber);
    }
}
