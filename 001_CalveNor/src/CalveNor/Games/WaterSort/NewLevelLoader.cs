/*
 * Base for level loaders over a level type: subclasses fill allLevels and name a ranges file, and
 * this class parses that file into one Range per level. It also keeps, per difficulty, which level
 * indices were already chosen. prevChosen is written to and read from a JSON file named after the
 * current game mode, so SaveState and LoadState share state only through that file.
 */
using System.Collections.Generic;
using System.IO;
using NaughtyAttributes;
using UnityEngine;
using Newtonsoft.Json;
using CalveNor.Shared.NPlayers;
using CalveNor;
using CalveNor.SyviRex;

namespace CalveNor.Games.WaterSort
{
    public abstract class NewLevelLoader<LevelT>
    {
        protected int diffCurve;
        protected Difficulty diff;
        protected List<Range> allRanges;
        protected LevelT[] allLevels;
        /// <summary>
        /// Per difficulty, the level indices already handed out; LoadState replaces it and
        /// ResetProgressForDiff clears the current difficulty's entry.
        /// </summary>
        public Dictionary<Difficulty, ListAndSet<ushort>> prevChosen;
        private protected Model model;
        protected bool useModel;
        //if false, do old way

        protected bool doingNewWay;
        protected int prevChosenSizeAbValue;

        protected void SaveState(bool enforceHaveSomething = true)
        {
            string curMode = GameState.CurMode.ToString();
            // The path is relative, so this file sits in the process working directory rather than
            // in persistentDataPath, where the ranges file is read.
            File.WriteAllText("levelGenData_" + curMode, JsonConvert.SerializeObject(prevChosen));
        }
        protected void LoadState()
        {
            string curMode = GameState.CurMode.ToString();
            try
            {
                // On any read or parse error prevChosen keeps its previous value.
                prevChosen = JsonConvert.DeserializeObject<Dictionary<Difficulty, ListAndSet<ushort>>>(File.ReadAllText("levelGenData_" + curMode));
            }
            catch { }

        }

        public void ResetProgressForDiff()
        {
            // prevChosen must hold an entry for diff, or the indexer throws.
            prevChosen[diff].Clear();
            SaveState(false);
        }


        public int DiffCurve { get { return diffCurve; } }

        protected bool LoadRanges(bool usingHalfDeltasForEndDiff = false)
        {
            diffCurve = Level.difficultyCurve[diff];

            string rangesFilename = GetRangesFilename();

            bool createRanges = false;

            // Returns true when the ranges file is absent, leaving allRanges untouched; false
            // means the file was read.
            if (!File.Exists(Application.persistentDataPath + "/" + rangesFilename))
            {
                createRanges = true;
            }

            if (createRanges)
            {
                return true;// do nothing
            }
            else
            {
                string[] text = File.ReadAllText(Application.persistentDataPath + "/" + rangesFilename).Replace("\r", "").Split("\n");

                allRanges = new List<Range>();

                // The file holds one line per level, so allLevels must be loaded first.
                Debug.Assert(text.Length == allLevels.Length);
                for (int i = 0; i < text.Length; i++)
                {
                    var invC = System.Globalization.CultureInfo.InvariantCulture;
                    // Each line is "nCandidates endDiff"; for example "12 0.35" gives nCandidates
                    // 12 and endDiff 0.35, parsed with invariant culture.
                    var x = text[i].Split(' ');
                    try
                    {
                        Range r_new = new Range();
                        r_new.pos = (ushort)i;
                        r_new.nCandidates = (byte)int.Parse(x[0]);
                        r_new.endDiff = float.Parse(x[1], invC);
                        if (usingHalfDeltasForEndDiff)
                        {
                            // Takes endDiff from the next line instead; the last line keeps its
                            // own.
                            r_new.endDiff = float.Parse(text[Mathf.Min(i+1,text.Length-1)].Split(' ')[1], invC);
                        }
                        allRanges.Add(r_new);
                    }
                    catch (System.Exception)
                    {
                        Debug.Log(i);
                        Debug.Log(x.Length);
                        Debug.Log(text[i]);
                        // A bad line is logged and pauses the editor and gets no Range. Later pos
                        // values still match their line index, but the list is then shorter than
                        // the file.
                        Debug.Break();

                    }                    
                }

                return false;
            }
        }
        protected abstract string GetRangesFilename();
        public int NumLevels { get { return allLevels.Length; } }



        protected struct Range
        {
            public ushort pos;//reference into allLevels
            public byte nCandidates;
            public float endDiff;//-1 means don't worry about difficulty boundary
        }
    }

}
