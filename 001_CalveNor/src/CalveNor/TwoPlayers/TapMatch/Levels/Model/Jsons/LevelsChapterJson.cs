using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons
{
    // A chapter of the levels index as it is exported: its level paths in order.
    [Serializable]
    public class LevelsChapterJson
    {
        public List<string> Levels = new List<string>();
    }
}
