using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Playables;

/// <summary>
/// Holds a PlayableDirector and tutorial step numbers; both method bodies are empty.
/// </summary>
public class SudokuTimelineScript : MonoBehaviour
{
    [SerializeField] PlayableDirector playableDirector;
    public List<int> tutorialStep;

    private void Awake()
    {
    }
    public void loop(int tutorialStep)
    {
    }
}
