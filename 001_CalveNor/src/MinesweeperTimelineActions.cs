/*
 * Restarts a timeline from its beginning whenever loop receives a step listed in tutorialStep.
 * Steps that are not listed leave the director alone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Playables;

public class MinesweeperTimelineActions : MonoBehaviour
{
    [SerializeField] PlayableDirector playableDirector;
    public List<int> tutorialStep;

    private void Awake()
    {
        // Falls back to the director on this same object when none is assigned.
        if (playableDirector == null)
            playableDirector = GetComponent<PlayableDirector>();
    }
    public void loop(int tutorialStep)
    {
        // At the tutorial's waiting steps the timeline plays its part again.
        if (this.tutorialStep.Contains(tutorialStep))
        {
            playableDirector.time = 0;
            playableDirector.Play();
        }
    }


}
