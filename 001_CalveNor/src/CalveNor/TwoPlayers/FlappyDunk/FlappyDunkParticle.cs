/*
 * Serializable pairing of a name string with a ParticleSystem prefab, so a particle prefab can be
 * looked up by its name.
 */
using System;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    [Il2CppDummyDll.Token(Token = "0x2000504")]
    [Serializable]
    public class FlappyDunkParticle
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x40018AE")]
        public string name;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x40018AF")]
        public ParticleSystem ParticlePrefab;
    }
}
