/*
 * Extension methods on Player that sort its values into two sides and give display colours.
 * IsSecond and Normalize split the five values into Red on one side and Blue, Green, Yellow and
 * Red2 on the other. Only Blue and Red have their own colours; every other value falls back to
 * white.
 */
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    public static class PlayerMethods
    {
        /// <summary>
        /// Maps every second-side value to Green and anything else to Red; e.g. Blue gives Green,
        /// not Blue.
        /// </summary>
        public static Player Normalize(this Player player)
        {
            return player.IsSecond() ? Player.Green : Player.Red;
        }
        
        /// <summary>
        /// Swaps only Blue and Red; Green, Yellow and Red2 come back unchanged.
        /// </summary>
        public static Player Invert(this Player player)
        {
            switch (player)
            {
                case Player.Blue:
                    return Player.Red;
                case Player.Red:
                    return Player.Blue;
            }
            
            return player;
        }

        public static bool IsSecond(this Player player)
        {
            return player == Player.Blue || player == Player.Green || player == Player.Yellow || player == Player.Red2;
        }
        
        public static Color GetColor(this Player player)
        {
            switch (player)
            {
                case Player.Blue:
                    return new Color(199f / 255f,239f / 255f,243f / 255f);
                case Player.Red:
                    return new Color(192f / 255f,193f / 255f,243f / 255f);
            }
            
            return Color.white;
        }

        /// <summary>
        /// Same RGB values as GetColor, but in bytes; keep the two in step when editing either.
        /// </summary>
        public static Color32 GetColor32(this Player player)
        {
            switch (player)
            {
                case Player.Blue:
                    return new Color32(199,239,243, 255);
                case Player.Red:
                    return new Color32(192,193,243, 255);
                default:
                    return Color.white;
            }
        }

        public static Color GetBackgroundColor(this Player player)
        {
            switch (player)
            {
                case Player.Blue:
                    return new Color(95f / 255f,237f / 255f,237f / 255f);
                case Player.Red:
                    return new Color(222f / 255f,107f / 255f,239f / 255f);
            }
            
            return Color.white;
        }

        /// <summary>
        /// Byte version of GetBackgroundColor; its values must match it.
        /// </summary>
        public static Color32 GetBackgroundColor32(this Player player)
        {
            switch (player)
            {
                case Player.Blue:
                    return new Color32(95,237,237, 255);
                case Player.Red:
                    return new Color32(222,107,239, 255);
                default:
                    return Color.white;
            }
        }
    }
}
