/*
 * Plays the line and box completion sounds, each from its own audio source. The pitch is set per
 * player, so Red and Blue moves sound different.
 */
using System;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    public class DotsBoxesAudio : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private AudioSource _lineCompletedSFX;
        [SerializeField] private AudioSource _boxCompletedSFX;
        
        [Header("Red Player Pitch")]
        [Range(-1, 2)][SerializeField] private float _redLineSoundPitch;
        [Range(-1, 2)][SerializeField] private float _redBoxSoundPitch;

        [Header("Blue Player Pitch")]
        [Range(-1, 2)][SerializeField] private float _blueLineSoundPitch;
        [Range(-1, 2)][SerializeField] private float _blueBoxSoundPitch;

        public void PlayLineSFX(Player player)
        {
            // A player other than Red or Blue leaves the pitch from the previous call unchanged.
            switch (player)
            {
                case Player.Red:
                    _lineCompletedSFX.pitch = _redLineSoundPitch;
                    break;
                case Player.Blue:
                    _lineCompletedSFX.pitch = _blueLineSoundPitch;
                    break;
            }

            // Stop then Play restarts the clip from its start, so a quick repeat cuts the previous
            // sound off.
            _lineCompletedSFX.Stop();
            _lineCompletedSFX.Play();
        }

        public void PlayBoxSFX(Player player)
        {
            switch (player)
            {
                case Player.Red:
                    _boxCompletedSFX.pitch = _redBoxSoundPitch;
                    break;
                case Player.Blue:
                    _boxCompletedSFX.pitch = _blueBoxSoundPitch;
                    break;
            }

            _boxCompletedSFX.Stop();
            _boxCompletedSFX.Play();
        }
    }
}
