using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Snake2
{
    /// <summary>
    /// The look the game is drawn with: light or dark as dark mode is set, and each level
    /// environment's colours.
    /// </summary>
    public class Skins
    {
        public static readonly Skins Instance = new Skins();

        public readonly Skin skin = new Skin();

        public class Skin
        {
            public SkinEnums.SnakeGameSkin snakeGameSkin => MMS_DarkMode.darkMode ? SkinEnums.SnakeGameSkin.Dark : SkinEnums.SnakeGameSkin.Light;
            public readonly LevelSkin levelSkin = new LevelSkin();
        }

        public class LevelSkin
        {
            public Environment[] environments = { new Environment() };
        }

        public class Environment
        {
            public Color[] colors = { Color.white };
        }
    }

    public static class SkinEnums
    {
        public enum SnakeGameSkin
        {
            Light,
            Dark,
        }
    }

    /// <summary>
    /// How a run ended; none while it goes on.
    /// </summary>
    public class ResultEnum
    {
        public enum EnumResult
        {
            SPECIAL_WIN,
        }

        public EnumResult? Result;
    }

    /// <summary>
    /// The letter the segments' base angle is taken from.
    /// </summary>
    public class Frog
    {
        public int letter;
    }
}
