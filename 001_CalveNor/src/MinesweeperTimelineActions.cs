using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Playables;

/// <summary>
/// Holds a PlayableDirector and a list of tutorial step numbers; both method bodies are empty.
/// </summary>
public class MinesweeperTimelineActions : MonoBehaviour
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
