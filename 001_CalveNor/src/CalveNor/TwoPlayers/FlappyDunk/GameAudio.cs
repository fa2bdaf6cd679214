/*
 * Holds the game's sound clips as one serialised group; each read of Jump or Bounce picks a clip
 * from its list through GetRandomElement, while Score and Ring are single clips.
 */
using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    [Serializable]
    public class GameAudio
    {
        //private constructor Fields
        [SerializeField] private List<AudioClip> _jump;
        public AudioClip Score;
        [SerializeField] private List<AudioClip> _bounce; 
        public AudioClip Ring;
        
        //public gettter only properties
        public AudioClip Jump => _jump.GetRandomElement();
        public AudioClip Bounce => _bounce.GetRandomElement();
    }
}
