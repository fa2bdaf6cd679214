using System;
using DG.Tweening;
using CalveNor.Shared.Audio;
using CalveNor.SyviRex;
using CalveNor.Solitaire;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using ApplicationException = System.ApplicationException;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// Random here aliases UnityEngine.Random, one global generator, unlike MemoryController, which
    /// aliases System.Random.
    /// </summary>
    public class FreecellController : LevelControllerExt
    {
    }
}
