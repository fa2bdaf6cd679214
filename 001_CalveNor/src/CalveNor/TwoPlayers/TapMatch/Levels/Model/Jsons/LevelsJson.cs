/*
 * Serializable level index: an array of entries giving each level's chapter, position and path,
 * alongside a Chapters list.
 */
using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons
{
    [Il2CppDummyDll.Token(Token = "0x2000597")]
    [Serializable]
    public class LevelsJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001B78")]
        public LevelsLevelJson[] levels;

        // The export's form: one entry per chapter (LevelConfigs.ToJson).
        public List<LevelsChapterJson> Chapters;
    }
}
