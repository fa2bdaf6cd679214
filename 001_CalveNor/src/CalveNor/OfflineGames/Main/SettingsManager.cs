/*
 * Scene component that owns the volume, music, render-scale and frame-rate settings. It saves them
 * in a Model named after the class and applies them to AudioListener, the URP asset and
 * Application.targetFrameRate. Render scale and frame rate are stored as steps from 0 to 1 and
 * mapped linearly between the configured minimum and maximum. Awake registers the singleton,
 * resolves the frame-rate cap, loads and applies the saved values without re-saving, and then
 * fires OnSettingsLoaded.
 */
using CalveNor.SyviRex;
using CalveNor.Shared.Models;
using CalveNor.Shared.Services;
using CalveNor.Shared.Utils;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace CalveNor.OfflineGames.Main;

public class SettingsManager : MonoBehaviour {
    /// <summary>
    /// This is cleared in OnDestroy only while it still points at this object, so a newer instance
    /// keeps its registration.
    /// </summary>
    public static SettingsManager Instance;
    
    [Header("Render Pipeline")]
    [SerializeField] private UniversalRenderPipelineAsset _renderPipelineAsset;
    
    [Header("Render Scale")]
    [SerializeField] private float _renderScaleMinValue = 0.3f;
    [SerializeField] private float _renderScaleMaxValue = 1f;

    [Header("Frame Rate")]
    [SerializeField] private int _frameRateMinValue = 15;
    [SerializeField] [EnableIf("!_getFrameRateMaxBestValue", true)] private int _frameRateMaxValue = 120;
    /// <summary>
    /// When this is true, Awake replaces _frameRateMaxValue with the display refresh rate, and the
    /// inspector disables that field.
    /// </summary>
    [SerializeField] private bool _getFrameRateMaxBestValue = true;

    private float _volume;
    private float _renderScale;
    private float _renderScaleStep;
    private float _frameRateStep;
    private int _frameRateTarget;
    private bool _musicEnabled;
    
    private int _bestFrameRateAvailable;

    private Model _settingsModel;

    /// <summary>
    /// This fires only at the end of LoadSettings during Awake, so subscribers added later miss it.
    /// </summary>
    public System.Action OnSettingsLoaded;

    public float volume { get { return _volume; } set { _volume = value; } }
    public float renderScaleStep { get { return _renderScaleStep; } set { _renderScaleStep = value; } }
    public float frameRateStep { get { return _frameRateStep; } set { _frameRateStep = value; } }
    public bool musicEnabled { get { return _musicEnabled; } set { _musicEnabled = value; } }

    private void Awake() {
        Instance = this;
        _settingsModel = new Model(nameof(SettingsManager));
        // This must run before LoadSettings so that SetFrameRateStep maps onto the resolved cap.
        GetBestFrameRate();
        LoadSettings();
    }
    
    private void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    private void GetBestFrameRate() {
        // The cast truncates, so a 59.94 Hz display gives 59.
        _bestFrameRateAvailable = (int)Screen.currentResolution.refreshRateRatio.value;
        if (_getFrameRateMaxBestValue) {
            _frameRateMaxValue = _bestFrameRateAvailable;
        }
    }
    
    /// <summary>
    /// All four values are written together, so any setter that saves stores the whole current
    /// state.
    /// </summary>
    private void SaveSettings() {
        _settingsModel.SetPref(nameof(volume), _volume);
        _settingsModel.SetPref(nameof(renderScaleStep), _renderScaleStep);
        _settingsModel.SetPref(nameof(frameRateStep), _frameRateStep);
        _settingsModel.SetPref(nameof(musicEnabled), _musicEnabled);
    }

    private void LoadSettings() {
        // Unset, everything is at its highest and the music plays.
        SetVolume(_settingsModel.GetPref(nameof(volume), 1f), false);
        SetRenderScaleStep(_settingsModel.GetPref(nameof(renderScaleStep), 1f), false);
        SetFrameRateStep(_settingsModel.GetPref(nameof(frameRateStep), 1f), false);
        SetMusicEnabled(_settingsModel.GetPref(nameof(musicEnabled), true), false);
        OnSettingsLoaded?.Invoke();
    }

    /// <summary>
    /// By default only the flag changes. AudioListener.pause, which pauses all audio, is touched
    /// only when autoStartStop is true.
    /// </summary>
    public void SetMusicEnabled(bool musicEnabled, bool saveSettings = true, bool autoStartStop = false) {
        _musicEnabled = musicEnabled;
        if (autoStartStop) {
            AudioListener.pause = !musicEnabled;
        }
        if (saveSettings) {
            SaveSettings();
        }
    }

    public void SetVolume(float volume, bool saveSettings = true) {
        _volume = volume;
        AudioListener.volume = volume;
        if (saveSettings) {
            SaveSettings();
        }
    }

    /// <summary>
    /// The step runs from 0 (the lowest render scale) to 1 (the highest).
    /// </summary>
    public void SetRenderScaleStep(float renderScaleStep, bool saveSettings = true) {
        _renderScaleStep = renderScaleStep;
        // Example: with a minimum of 0.3, a maximum of 1 and a step of 0.5, this gives 0.65.
        // Mathf.Lerp clamps the step to 0..1.
        _renderScale = Mathf.Lerp(_renderScaleMinValue, _renderScaleMaxValue, renderScaleStep);
        _renderPipelineAsset.renderScale = _renderScale;
        if (saveSettings) {
            SaveSettings();
        }
    }

    /// <summary>
    /// The step runs from 0 (the lowest frame rate) to 1 (the cap).
    /// </summary>
    public void SetFrameRateStep(float frameRateStep, bool saveSettings = true) {
        _frameRateStep = frameRateStep;
        // Example: with a minimum of 15, a maximum of 60 and a step of 0.25, the result is 26.25,
        // which rounds to 26.
        _frameRateTarget = Mathf.RoundToInt(Mathf.Lerp(_frameRateMinValue, _frameRateMaxValue, frameRateStep));
        Application.targetFrameRate = _frameRateTarget;
        if (saveSettings) {
            SaveSettings();
        }
    }
}
