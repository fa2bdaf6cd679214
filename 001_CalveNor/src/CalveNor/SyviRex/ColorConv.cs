/*
 * Newtonsoft.Json converters that store Unity's Color, Vector4, Vector3 and Vector2 as flat JSON
 * arrays of their components, in the order r g b a or x y z w. Each reader deserializes the next
 * token as a float array and builds the struct only when the length matches the type, returning
 * null otherwise. Color is written one component at a time through the writer. The vector writers
 * build the array text themselves and pass it on as a raw value, joining the components with
 * Globals.decSep and a space.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

#nullable enable

namespace CalveNor.SyviRex
{
    public class ColorConv : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // The type must match exactly, so each converter handles only its own struct.
            return (objectType == typeof(Color));
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // The whole array is read in one call; for example [1, 0.5, 0, 1] becomes Color(1,
            // 0.5, 0, 1).
            var jarr = serializer.Deserialize<float[]>(reader);

            // A null token or an array of the wrong length, such as three numbers for a Color,
            // returns null instead of throwing.
            if (jarr == null || jarr.Length != 4)
                return null;

            return new Color(jarr[0], jarr[1], jarr[2], jarr[3]);
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            // A null value returns without writing any token.
            if (value == null) return;

            Color c = (Color)value;

            // The array is written through the JSON writer, so each component goes out in the
            // writer's culture-independent number format.
            writer.WriteStartArray();
            writer.WriteValue(c.r);
            writer.WriteValue(c.g);
            writer.WriteValue(c.b);
            writer.WriteValue(c.a);
            writer.WriteEndArray();
        }
    }

    public class Vec4Conv : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Vector4));
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // Same pattern as Color: exactly four numbers, taken in the order x, y, z, w.
            var jarr = serializer.Deserialize<float[]>(reader);

            if (jarr == null || jarr.Length != 4)
                return null;

            return new Vector4(jarr[0], jarr[1], jarr[2], jarr[3]);
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value == null) return;

            Vector4 c = (Vector4)value;

            // The components are interpolated straight into the text, separated by Globals.decSep
            // and a space, and the writer emits that text unchanged.
            writer.WriteRawValue($"[{c.x}{Globals.decSep} {c.y}{Globals.decSep} {c.z}{Globals.decSep} {c.w}]");
        }
    }
    public class Vec3Conv : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Vector3));
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var jarr = serializer.Deserialize<float[]>(reader);

            // Only an array of exactly three numbers is accepted.
            if (jarr == null || jarr.Length != 3)
                return null;

            return new Vector3(jarr[0], jarr[1], jarr[2]);
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value == null) return;

            Vector3 c = (Vector3)value;

            writer.WriteRawValue($"[{c.x}{Globals.decSep} {c.y}{Globals.decSep} {c.z}]");
        }
    }
    public class Vec2Conv : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Vector2));
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var jarr = serializer.Deserialize<float[]>(reader);

            // Only an array of exactly two numbers is accepted.
            if (jarr == null || jarr.Length != 2)
                return null;

            return new Vector2(jarr[0], jarr[1]);
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value == null) return;

            Vector2 c = (Vector2)value;

            writer.WriteRawValue($"[{c.x}{Globals.decSep} {c.y}]");
        }
    }
}
