using System;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.TwoPlayers.Memory
{
    /// <summary>
    /// As a MonoBehaviour it must sit on a GameObject; create it with AddComponent, never with new.
    /// </summary>
    public class MemoryCard : MonoBehaviour
    {
    }
}
