/*
 * Keeps the level configurations indexed three ways: by chapter, by path, and in one linear play
 * order. It answers lookups, edits and export against those indexes. The chapter lists are the
 * primary store. FindByPath builds the path and level-number maps from them on its first call and
 * mirrors them into the LevelManagerSettings singleton. FindOrInitialize, ReplaceAtPosition and
 * InsertAtPosition change the chapter lists in place, and FixPositions then closes gaps in the
 * numbering. ToJson writes the chapters back out as ordered lists of level paths.
 */
using CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
    class LevelConfigs
    {
        internal static readonly string LEVELS_JSON_FILENAME = "LevelsV4.json";

        Dictionary<Chapter, List<LevelConfig>> levelConfigsByChapter;
        /// <summary>
        /// Built by FindByPath from the chapter lists and holds one config per path.
        /// </summary>
        Dictionary<string, LevelConfig> levelConfigsByPath;
        /// <summary>
        /// Play order: chapters by ascending Number, and each chapter's levels by
        /// PositionInChapter.
        /// </summary>
        List<LevelConfig> linearLevelConfigs;
        /// <summary>
        /// Holds 1-based indexes into linearLevelConfigs, so the first level of the lowest-numbered
        /// chapter is 1.
        /// </summary>
        Dictionary<string, int> levelNumbersByPath;

        internal event Action<string> OnChanged;

        /// <summary>
        /// These lookups index levelConfigsByPath directly, so FindByPath must have built it first.
        /// An unknown path throws KeyNotFoundException rather than returning null as FindByPath
        /// does.
        /// </summary>
        internal int GetChapterNumber(string path)
        {
            return levelConfigsByPath[path].GetChapterNumber();
        }

        internal LevelConfig GetLevelConfig(string path)
        {
            return levelConfigsByPath[path];
        }

        internal string GetTrackingName(string path)
        {
            return levelConfigsByPath[path].GetTrackingName();
        }

        internal int GetLevelNumber(string path)
        {
            return levelNumbersByPath[path];
        }

        internal string GetLevelPath(int levelNumber)
        {
            // levelNumber is 1-based: level 1 reads index 0, and 0 or a number past the list
            // throws ArgumentOutOfRangeException.
            return linearLevelConfigs[levelNumber - 1].Path;
        }

        void Validate()
        {
            // Each chapter's positions run from 1 with no gap or repeat.
            foreach (var chapterConfigs in levelConfigsByChapter)
            {
                // Example: a chapter whose positions sort to 1,2,4 differs from Range(1,3) =
                // 1,2,3, so the error lists 1,2,4.
                var positions = chapterConfigs.Value.Select(x => x.PositionInChapter).OrderBy(x => x).ToList();
                if (!positions.SequenceEqual(Enumerable.Range(1, positions.Count)))
                {
                    UnityDiagnostics.LogErrorOnce($"Positions in chapter {chapterConfigs.Key.Number} are {string.Join(",", positions)}");
                }
            }
        }

        void InitializeLinearLevelConfigs()
        {
            linearLevelConfigs = new List<LevelConfig>();
            var chapters = levelConfigsByChapter.Keys.ToList();
            chapters.Sort((a, b) => a.Number.CompareTo(b.Number));
            foreach (var chapter in chapters)
            {
                linearLevelConfigs.AddRange(GetLevelConfigsByChapter(chapter).OrderBy(x => x.PositionInChapter));
            }
        }

        internal LevelConfig FindOrInitializeFirstAvailable()
        {
            // Tries position 1 of each chapter from chapter 2 upward, creating configs that do not
            // exist yet. The loop ends on the first available config, or when Enum.Parse throws
            // for a chapter name the enum lacks.
            for (int i = 2;; i++)
            {
                LevelConfig result = FindOrInitialize(i, 1);

                if (result.Available())
                {
                    return result;
                }
            }
        }

        internal void Remove(string path)
        {
            LevelConfig lc = FindByPath(path);
            List<LevelConfig> positions = GetLevelConfigsByChapter((Chapter)lc.Chapter);
            Debug.Log($"Before removing {path}, positions are {string.Join(",", positions.Select(x => x.Path))}");
            positions.Remove(lc);
            // Only the chapter list and the path map lose the entry; linearLevelConfigs,
            // levelNumbersByPath and the settings maps keep it.
            levelConfigsByPath.Remove(path);
            Debug.Log($"After removing {path}, positions are {string.Join(",", GetLevelConfigsByChapter((Chapter)lc.Chapter).Select(x => x.Path))}");
        }

        internal LevelConfig FindOrInitialize(int chapterNumber, int position)
        {
            // The number is padded to two digits, so 2 parses CHAPTER_02. A name the enum lacks
            // makes Enum.Parse throw.
            var positions = GetLevelConfigsByChapter((Chapter)Enum.Parse(typeof(Chapter), $"CHAPTER_{chapterNumber:00}"));
            var result = positions.Find(x => x.PositionInChapter == position);
            if (result != null)
            {
                return result;
            }

            result = LevelConfig.Create();
            result.Chapter = (Chapter)Enum.Parse(typeof(Chapter), $"CHAPTER_{chapterNumber:00}");
            result.Path = LevelConfig.GetPathFor(result);
            result.TrackingPosition = position;
            result.PositionInChapter = position;
            result.Replace = false;

            // A new config goes to the end of both lists, not at its position, and is not added to
            // levelConfigsByPath.
            positions.Add(result);
            linearLevelConfigs.Add(result);

            return result;
        }

        private List<LevelConfig> GetLevelConfigsByChapter(Chapter chapter)
        {
            List<LevelConfig> result;
            // A missing chapter gets an empty list that is stored before returning, so whatever
            // callers add to the result lands in the chapter.
            if (!levelConfigsByChapter.TryGetValue(chapter, out result))
            {
                result = new List<LevelConfig>();
                levelConfigsByChapter[chapter] = result;
            }

            return result;
        }

        internal IEnumerable<LevelConfig> FindAllByChapter(int chapterNumber)
        {
            return GetLevelConfigsByChapter((Chapter)Enum.Parse(typeof(Chapter), $"CHAPTER_{chapterNumber:00}"));
        }

        internal IEnumerable<LevelConfig> GetAllSorted()
        {
	        SortedDictionary<Chapter, List<LevelConfig>> sortedDictionary = new SortedDictionary<Chapter, List<LevelConfig>>(levelConfigsByChapter, Comparer<Chapter>.Create((a, b) => a.Number.CompareTo(b.Number)));
	        return sortedDictionary.SelectMany(l => l.Value.OrderBy(x => x.PositionInChapter));
        }

        internal void ReplaceAtPosition(int chapterNumber, int position, string path)
        {
            var chapter = (Chapter)Enum.Parse(typeof(Chapter), $"CHAPTER_{chapterNumber:00}");
            var positions = GetLevelConfigsByChapter(chapter);
            var before = positions.Count;
            // Removal matches TrackingPosition, while FindOrInitialize below matches
            // PositionInChapter, so it may create a fresh config for this position.
            positions.RemoveAll(x => x.TrackingPosition == position);
            LevelConfig lc = FindOrInitialize(chapterNumber, position);
            lc.Path = path;
            LevelConfig found = LevelConfig.FindOrInitialize(path);
            // The JSON round trip yields a separate copy of lc's values, so the position and
            // Replace changes below leave lc itself untouched.
            var values = JsonConvert.DeserializeObject<LevelConfig>(JsonConvert.SerializeObject(lc));
            values.TrackingPosition = position;
            values.PositionInChapter = position;
            values.Replace = true;
            // The copied values go into the config that LevelConfig.FindOrInitialize returns for
            // the path, and that object joins the chapter.
            found.AssignValuesFrom(values);
            positions.Add(found);
            Debug.Log($"Replaced tracking position {position} in chapter {chapter} (before {before}, after {positions.Count}) {positions.Count} with {path}");
            FixPositions(chapter);
        }

        internal void InsertAtPosition(int chapterNumber, int position, string path)
        {
            var chapter = (Chapter)Enum.Parse(typeof(Chapter), $"CHAPTER_{chapterNumber:00}");
            var positions = GetLevelConfigsByChapter(chapter);
            var before = positions.Count;
            // lc is the config already at this position, or a new one. Its Path is overwritten
            // before copying, and unlike ReplaceAtPosition the copy keeps lc's positions.
            LevelConfig lc = FindOrInitialize(chapterNumber, position);
            lc.Path = path;
            LevelConfig found = LevelConfig.FindOrInitialize(path);
            var values = JsonConvert.DeserializeObject<LevelConfig>(JsonConvert.SerializeObject(lc));
            values.Replace = false;
            found.AssignValuesFrom(values);
            positions.Add(found);
            Debug.Log($"Inserted tracking position {position} in chapter {chapter} (before {before}, after {positions.Count}) {positions.Count} with {path}");
            FixPositions(chapter);
        }

        private void FixPositions(Chapter chapter)
        {
            var positions = GetLevelConfigsByChapter(chapter);
            // Fills each gap from 1 up to the top position by moving the config at the current top
            // into it. Example: positions 1,2,4,5 start at top 5. Gap 3 takes the config at 5, and
            // the top drops to 4. The loop stops after 4, giving 1,2,3,4.
            int newPosition = positions.Max(x => x.PositionInChapter);
            for (int position = 1; position <= newPosition; position++)
            {
                if (positions.Any(x => x.PositionInChapter == position))
                {
                    continue;
                }
                var oldPosition = positions.FirstOrDefault(x => x.PositionInChapter == newPosition);
                // No config holds the current top, for example when two shared the old top, so the
                // remaining gaps stay.
                if (oldPosition == null)
                {
                    break;
                }
                oldPosition.PositionInChapter = position;
                newPosition--;
            }
            UnityDiagnostics.LogErrorOnce($"Fixed positions in {chapter} (now {positions.Count})");
        }

        internal LevelConfig FindByPath(string path)
        {
            // The maps are built only while levelConfigsByPath is null, so later edits to the
            // chapter lists are not reflected in them.
            if (levelConfigsByPath == null)
            {
                levelConfigsByPath = new Dictionary<string, LevelConfig>();
                levelNumbersByPath = new Dictionary<string, int>();
                MonoBehaviorSingleton<LevelManagerSettings>.Instance.levelConfigsMap.Clear();
                MonoBehaviorSingleton<LevelManagerSettings>.Instance.levelNumbersMap.Clear();
                foreach (var k in levelConfigsByChapter)
                {
                    foreach (var lc in k.Value)
                    {
                        // Two different configs may share a path only when exactly one is marked
                        // Replace. The other is then marked as well, and both-marked or
                        // neither-marked throws.
                        if (levelConfigsByPath.TryGetValue(lc.Path, out LevelConfig found) && !found.Equals(lc))
                        {
                            if (found.Replace && !lc.Replace)
                            {
                                lc.Replace = true;
                            }
                            else if (!found.Replace && lc.Replace)
                            {
                                found.Replace = true;
                            }
                            else
                            {
                                throw new ArgumentException($"There should be only one level config per level {lc.Path} but there are 2 at:\n- chapter {found.Chapter}: {found.PositionInChapter}/{GetLevelConfigsByChapter((Chapter)found.Chapter).Count}\n- chapter {lc.Chapter}: {lc.PositionInChapter}/{GetLevelConfigsByChapter((Chapter)lc.Chapter).Count}");
                            }
                            continue;
                        }
                        // After the marking above, a second entry for a path is skipped, so the
                        // first entry seen stays in the maps.
                        levelConfigsByPath.Add(lc.Path, lc);
                        // This map stores the 1-based number and the settings map below stores the
                        // 0-based index. A config absent from linearLevelConfigs gets 0 here and
                        // -1 there.
                        levelNumbersByPath.Add(lc.Path, linearLevelConfigs.IndexOf(lc) + 1);
                        MonoBehaviorSingleton<LevelManagerSettings>.Instance.levelConfigsMap.Add(lc.Path, lc);
                        MonoBehaviorSingleton<LevelManagerSettings>.Instance.levelNumbersMap.Add(lc.Path, linearLevelConfigs.IndexOf(lc));
                    }
                }
                Validate();
            }

            if (!levelConfigsByPath.TryGetValue(path, out var result))
            {
                // An unknown path logs an error and returns null instead of throwing.
                Debug.LogErrorFormat("Level path {0} not found in level configs.", path);
            }

            return result;
        }

        internal CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons.LevelsJson ToJson()
        {
            // Chapters are taken from existing configs, so a chapter with no levels is not
            // written, and chapters numbered 10000 or above are left out.
            var chapters = GetAllSorted().Select(x => ((Chapter)x.Chapter)).Distinct()
                .Where(ch => ch.Number < 10000)
                .ToList();
            chapters.Sort((a, b) => a.Number.CompareTo(b.Number));
            var lj = new LevelsJson();

            lj.Chapters = new List<LevelsChapterJson>();

            foreach (var chapter in chapters)
            {
                var cj = new LevelsChapterJson();
                lj.Chapters.Add(cj);

                foreach (var c in GetLevelConfigsByChapter(chapter).OrderBy(x => x.PositionInChapter))
                {
                    cj.Levels.Add(c.Path);
                }
            }

            return lj;
        }
    }
}
