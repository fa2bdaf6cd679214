using System;
using UnityEngine;

namespace CalveNor.TwoPlayers.Dama
{
    [Serializable]
    public class Casella
    {
        public Vector2Int coordinate;
        public PezzoDama pezzoSopra;

        /// <summary>
        /// A square counts as free only when no piece is set on it.
        /// </summary>
        public bool IsLibera() => pezzoSopra == null;
        public bool IsOccupata() => pezzoSopra != null;

        public bool IsRossa() => pezzoSopra != null && pezzoSopra.IsPedinaRossa;
        public bool IsBlu() => pezzoSopra != null && pezzoSopra.IsPedinaBlu;

        /// <summary>
        /// Always returns the origin, whatever the coordinate.
        /// </summary>
        public Vector3 GetPosition() => Vector3.zero;

        public void Svuota()
        {
        }
    }
}
