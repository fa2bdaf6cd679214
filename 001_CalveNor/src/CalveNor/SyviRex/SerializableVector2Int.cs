using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// A Vector2Int with plain public fields, so JSON and the serializer keep it as {x, y}.
    /// </summary>
    [Serializable]
    public struct SerializableVector2Int
    {
        public int x, y;

        public SerializableVector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2Int(SerializableVector2Int v) => new Vector2Int(v.x, v.y);
        public static implicit operator SerializableVector2Int(Vector2Int v) => new SerializableVector2Int(v.x, v.y);

        public static SerializableVector2Int operator +(SerializableVector2Int a, SerializableVector2Int b) => new SerializableVector2Int(a.x + b.x, a.y + b.y);
        public static SerializableVector2Int operator /(SerializableVector2Int a, int d) => new SerializableVector2Int(a.x / d, a.y / d);

        public override string ToString() => $"({x}, {y})";
    }
}
