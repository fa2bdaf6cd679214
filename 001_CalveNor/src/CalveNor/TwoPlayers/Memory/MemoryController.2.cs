using System;
using UnityEngine;
using Random = System.Random;
using DG.Tweening;
using CalveNor.Shared.Audio;
using CalveNor.Shared.NPlayers;
using Newtonsoft.Json;


namespace CalveNor.TwoPlayers.Memory
{
    /// <summary>
    /// Declares no members, so all behaviour here comes from LevelController.
    /// </summary>
    public class MemoryController : LevelController
    {
    }
}
