/*
 * Sets the game's target frame rate to maxFPS with vSync off, once at Start and again whenever the
 * inspector button calls ApplicaFPS.
 */
using UnityEngine;
using System.Collections;

public class SbloccaFPS : MonoBehaviour
{
    [Range(-1, 144)]public int maxFPS= 30;
    [SerializeField, ButtonInspector(nameof(ApplicaFPS), showInEditor: true)] private bool inspector_bottone_15;


    private IEnumerator Start()
    {
        ApplicaFPS();
        yield return null;
    }

    public void ApplicaFPS()
    {
        Application.targetFrameRate = maxFPS;
        // vSync is zeroed because Unity ignores targetFrameRate while vSync is on.
        QualitySettings.vSyncCount = 0;
        Debug.Log($"[{name}] Hai sbloccato gli FPS a {maxFPS}. Se stai cercando il target ufficiale chiama [Screen.currentResolution.refreshRateRatio]");
    }

}
