/*
 * Serializable set of four float values, one each for easy, medium, hard and online.
 */
using System;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    [Serializable]
    public class DifficultyValue
    {
        [SerializeField] float easy;
        [SerializeField] float medium;
        [SerializeField] float hard;
        [SerializeField] float online;
    }
}
