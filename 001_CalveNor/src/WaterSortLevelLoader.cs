/*
 * Decodes packed water sort level records from a byte asset into a static array, and picks levels
 * either by id or through a difficulty-driven search. WaterSortLevel holds one decoded record.
 * GetLevel(int) loads the records on first use and indexes them, while GetLevelSafe wraps the id
 * and falls back to level 0. The large GetLevel overload combines stored difficulty tables, range
 * groups, player prefs and Gaussian difficulty settings into a target value. It then either
 * matches records by id near that target or hands the choice to DictGetLevel. The static helpers
 * turn player preferences into score adjustments and size checks.
 */
using CalveNor.Games.WaterSort;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A single decoded record; the half fields keep the raw 16-bit pattern read from the file.
/// </summary>
public class WaterSortLevel
{
    public ushort id;
    public byte[] vals;
    public float difficulty;
    public Unity.Mathematics.half percentSolvable, totalNodes, totalActualNodes;
    public int solutionMinDepth, bestFirstMoveFrom, bestFirstMoveTo;
    /// <summary>
    /// Counts vals bytes, not groups of four.
    /// </summary>
    public int N => vals.Length;
    /// <summary>
    /// Reads vals in consecutive groups of four and returns true at the first group whose four
    /// bytes are all equal. A trailing partial group is ignored, so with the loader's six bytes
    /// only bytes 0 to 3 are tested.
    /// </summary>
    public bool AnyBottleFull()
    {
        for (int i = 0; i + 3 < vals.Length; i += 4)
            if (vals[i + 0] == vals[i + 1] && vals[i + 0] == vals[i + 2] && vals[i + 0] == vals[i + 3])
                return true;
        return false;
    }
    /// <summary>
    /// Counts bytes equal to 255 across all of vals, recomputed on every read.
    /// </summary>
    public int NumEmpty
    {
        get
        {
            int c = 0;
            for (int i = 0; i < vals.Length; i++)
                if (vals[i] == 255)
                    c++;
            return c;
        }
    }
}



public class WaterSortLevelLoader : NewLevelLoader<WaterSortLevel>
{
    const int nBuckets = 6;
    /// <summary>
    /// GetLevelSafe wraps ids by this count, and GetLevel(int) rejects ids at or above it.
    /// </summary>
    const int allLevelsCount = 15919;
    /// <summary>
    /// Static, so every loader instance shares the decoded records, and the large GetLevel reads
    /// them directly.
    /// </summary>
    static WaterSortLevel[] section_;
    static int[] bestFirstMoveFroms_;
    /// <summary>
    /// Equal to allLevelsCount, so one section holds every level and the section number is 0 for
    /// any id below the count.
    /// </summary>
    const int sectionLen = allLevelsCount / 1;
    /// <summary>
    /// 3+6+1+2+2+1+20+4+2+2+4+4+2 = 53 bytes; record i starts at byte i*53.
    /// </summary>
    const int levelByteSize = 3 + nBuckets + 1 + 2 + 2 + 1 + 20 + 4 + 2 + 2 + 4 + 4 + 2;
    /// <summary>
    /// Decodes sectionLen records starting from record 0 and replaces both static arrays. The
    /// offset is recomputed from the record index, so the argument does not change where reading
    /// starts.
    /// </summary>
    void LoadSectionFor(int levelN)
    {
        section_ = new WaterSortLevel[sectionLen];
        bestFirstMoveFroms_ = new int[sectionLen];
        int numNullBFM1s = 0;
        var gzippedAssetDatabyte = IngameReferenceDB.Instance.waterLevelsLoc;
        int off = levelN * levelByteSize, i = 0;
        for (i = 0; i < sectionLen; i++)
        {
            off = i * levelByteSize;
            // The id is little-endian in bytes 0 and 1; byte 2 is not read.
            ushort level = (ushort)(gzippedAssetDatabyte[off + 0] | (gzippedAssetDatabyte[off + 1] << 8));
            byte[] vals = gzippedAssetDatabyte.Skip(off + 3).Take(nBuckets).ToArray();
            // Bytes 3 to 8 hold vals; difficulty is the float at byte 14. Then come
            // percentSolvable at 18, solutionMinDepth at 20, the node halves at 24 and 26, and the
            // move ints at 28 and 32. BitConverter uses the platform's byte order, and bytes 36 to
            // 52 are not read here.
            float difficulty = System.BitConverter.ToSingle(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2).Take(4).ToArray(), 0);
            Unity.Mathematics.half percentSolvable = new Unity.Mathematics.half { value = System.BitConverter.ToUInt16(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4).Take(2).ToArray(), 0) };
            int solutionMinDepth = System.BitConverter.ToInt32(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4 + 2).Take(4).ToArray(), 0);
            Unity.Mathematics.half totalNodes = new Unity.Mathematics.half { value = System.BitConverter.ToUInt16(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4 + 2 + 4).Take(2).ToArray(), 0) };
            Unity.Mathematics.half totalActualNodes = new Unity.Mathematics.half { value = System.BitConverter.ToUInt16(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4 + 2 + 4 + 2).Take(2).ToArray(), 0) };
            bestFirstMoveFroms_[i] = System.BitConverter.ToInt32(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4 + 2 + 4 + 2 + 2).Take(4).ToArray(), 0);
            int bestFirstMoveTo = System.BitConverter.ToInt32(gzippedAssetDatabyte.Skip(off + 3 + nBuckets + 1 + 2 + 2 + 4 + 2 + 4 + 2 + 2 + 4).Take(4).ToArray(), 0);
            WaterSortLevel wLevel = new WaterSortLevel { id = level, vals = vals, difficulty = difficulty, percentSolvable = percentSolvable, solutionMinDepth = solutionMinDepth, totalNodes = totalNodes, totalActualNodes = totalActualNodes, bestFirstMoveFrom = bestFirstMoveFroms_[i], bestFirstMoveTo = bestFirstMoveTo };
            if (bestFirstMoveFroms_[i] == -1)
                numNullBFM1s++;
            section_[i] = wLevel;
        }
        // Logs the last byte of the last record: 15918*53+52 = 843706, plus the count of records
        // whose bestFirstMoveFrom is -1.
        Debug.LogWarning("Loaded from byte " + (off + levelByteSize - 1) + " numNullBFM1s is " + numNullBFM1s);
    }
    /// <summary>
    /// Wraps the id by the record count, so 15920 becomes 1. When the lookup returns null, level 0
    /// is returned instead.
    /// </summary>
    public WaterSortLevel GetLevelSafe(int levelN)
    {
        levelN = levelN % allLevelsCount;
        var wl = GetLevel(levelN);
        if (wl == null)
            return GetLevel(0);
        else
            return wl;
    }
    WaterSortLevel GetLevel(int levelN)
    {
        if (levelN >= allLevelsCount)
        {
            Debug.LogError("More than " + allLevelsCount + " levels (" + levelN + ") needed. Concat more levels to the end of the level file and increment allLevelsCount const.");
            return null;
        }
        // levelN / sectionLen is already an integer division.
        int sectionN = Mathf.FloorToInt(levelN / sectionLen);

        var groupOfLevels = levels_range_dict;

        // Walks levels_range_dict's groups in order. The first four bytes of each entry's list,
        // read as a float, act as a threshold, and the first one at or below sectionN triggers the
        // lookup. When nothing matches, the method logs and returns null.
        for (int i = 0; i < groupOfLevels.Count; i++)
        {
            var groupList = groupOfLevels[i];

            for (int j = 0; j < groupList.Count; j++)
            {
                if (sectionN >= System.BitConverter.ToSingle(groupList[j].list.ToArray()))
                {
                    // Decodes again only when the section changes or nothing is loaded yet; later
                    // calls reuse the static array.
                    if (sectionN != curSectionN_ || section_ == null)
                    {
                        curSectionN_ = sectionN;
                        LoadSectionFor(sectionN * sectionLen);
                    }
                    // Turns the id into an index inside the section; with a single section the
                    // index equals the id.
                    levelN -= sectionN * sectionLen;
                    return section_[levelN];
                }
            }
        }
        Debug.LogError("GetLevel(levelN) levels_range_dict length 0?");
        return null;
    }
    /// <summary>
    /// Built from "levels_range", the object's name from index 14 onward and Term/game strings. A
    /// name shorter than 14 characters makes the range throw.
    /// </summary>
    protected override string GetRangesFilename() => "levels_range" + gameObject.name[14..] + Term.AB(".", ".ab") + Term.Game(NPlayer.Instance.game.ToString(VersioningType.AB), NPlayer.Instance.game.ToString(VersioningType.AB));
    /// <summary>
    /// Only the term matching numEmpty is nonzero, and it grows only when the new preference
    /// exceeds the old one. Example: numEmpty 1, old 0, new 2 gives p1 = 20, so 3.6. Example:
    /// numEmpty 2, old 1, new 3 gives p2 = 10, so 0.8. Any other numEmpty gives 0.
    /// </summary>
    public static float GetNumEmptyAdj(int numEmpty, int preferLessOneEmptyOld, int preferLessOneEmptyNew)
    {
        int p3 = numEmpty == 3 ? Math.Max(0, -Math.Max(0, preferLessOneEmptyOld * 5) + Math.Max(0, preferLessOneEmptyNew * 5)) : 0;
        int p2 = numEmpty == 2 ? Math.Max(0, -Math.Max(0, preferLessOneEmptyOld * 5) + Math.Max(0, preferLessOneEmptyNew * 5)) : 0;
        int p1 = numEmpty == 1 ? Math.Max(0, -preferLessOneEmptyOld * 10 + preferLessOneEmptyNew * 10) : 0;
        return p3 * .03f + p2 * .08f + p1 * .18f;
    }
    /// <summary>
    /// 0.05 per step of increase, never negative: old 1 and new 4 give 0.15, while new below old
    /// gives 0.
    /// </summary>
    public static float GetLessMul(int preferLessMovesOld, int preferLessMovesNew)
    {
        return Mathf.Max(0, (-0.05f * preferLessMovesOld) + 0.05f * preferLessMovesNew);
    }
    /// <summary>
    /// Steps, in order: skip a hidden pixel level, pick the difficulty tables, find the range
    /// group, handle a forced random change, and derive the curve parameters for
    /// GetDifficultyFromlevelId. From that result it searches by id or calls DictGetLevel. Outside
    /// the new way it returns GetLevelSafe(level) once the difficulty call has run. It returns null
    /// when DictGetLevel finds nothing.
    /// </summary>
    public WaterSortLevel GetLevel(int level, int favourSmallerPuzzlesMoreOld, int favourSmallerPuzzlesMoreNew, bool hardMinSize6, int preferLessMovesOld, int preferLessMovesNew, int preferLessOneEmptyOld, int preferLessOneEmptyNew, int hiddenLevelsDiffFactor, int earlyMediumLimit, int maxCandidatesLimit, bool hidingThisLevel, bool verbose = true)
    {
        // Read from a per-game key; 0 or a missing key turns the skip off, and a match moves one
        // level on.
        int pixelLevelN = PlayerPrefs.GetInt(NPlayer.Instance.game.ToString() + "pixelLevelN");
        if (hidingThisLevel && pixelLevelN > 0 && level == pixelLevelN)
        {
            level++;
            Debug.Log("Found hidden pixel level " + pixelLevelN + ", so going to the next level " + level);
        }

        float originalMeanDif = CustomGameplayData.WaterSortDifficultyMeanOverall;
        var meanDif = WaterSortVersion.NewWay ? (meanDifficultyNewWay_) : (originalMeanDif);
        var difficulties = WaterSortVersion.NewWay ? difficultiesOverall_ : CustomGameplayData.WaterSortDifficultyPerLevelOverall;
        if (WaterSortVersion.NewWay && MaxLevel <= 0)
            Debug.LogError("MaxLevel is " + MaxLevel + " new levels json not loaded yet? loadedselectorstatus " + WaterSortVersion.NewWayLevelsLoadedStatus);

        // The bias is 1.09 raised to new minus old: old 0 and new 2 give about 1.188; equal values
        // give 1.
        float earlyPuzzleBias = WaterSortVersion.NewWay ? (Mathf.Pow(1.09f, -favourSmallerPuzzlesMoreOld + favourSmallerPuzzlesMoreNew)) : 1;

        // Logs the id one-based, then wraps the level by the table length.
        if (level >= difficulties.Length)
        {
            Debug.LogWarning("Warning! Level id " + (level + 1) + " is greater than the amount of difficulties we have: " + difficulties.Length);
            level = level % difficulties.Length;
        }
        float diffVal = difficulties[level];



        // Takes the first range whose bounds include meanDif.
        var keyValuePair = levels_range_dict.FirstOrDefault(kvp => meanDif >= kvp.Key.bounds.x && meanDif <= kvp.Key.bounds.y);

        var levelValueGroups = keyValuePair.Value;

        // A meanDif of -1 is left unclamped, and later it disables the group search.
        if (meanDif != -1)
        {
            meanDif = Mathf.Clamp(meanDif, keyValuePair.Key.bounds.x, keyValuePair.Key.bounds.y);
        }


        // Keeps the range's groups whose bounds contain meanDif, ordered by upper bound so the
        // lowest ceiling comes first.
        var dict = levelValueGroups == null ? null : levelValueGroups.ToList().Where(d => d.Key.bounds.Contains(meanDif)).OrderBy(g => g.Key.bounds.y).ToDictionary(x => x.Key, x => x.Value);

        // Debug.Break pauses play in the editor; the method still carries on.
        if (meanDif < 1 || diffVal < 1)
        {
            Debug.LogError("Diff < 1. meandif:" + meanDif + " and diffval:" + diffVal);
            Debug.Break();
        }


        List<ushort> diffGroupList = null;
        bool hasDiffGroupList = false;
        if (meanDif != -1 && dict != null)
        {
            // Flattens the groups and takes the first non-empty orderedList among the first six
            // entries.
            var dictList = dict.Where(d => d.Value != null).SelectMany(d => d.Value.ToList()).ToList();
            hasDiffGroupList = dictList != null && dictList.Count > 0;
            if (hasDiffGroupList)
            {
                diffGroupList = dictList[0].orderedList.ToList();
                if (diffGroupList.Count == 0 && dictList.Count > 1)
                {
                    diffGroupList = dictList[1].orderedList.ToList();
                }
                if (diffGroupList.Count == 0 && dictList.Count > 2)
                {
                    diffGroupList = dictList[2].orderedList.ToList();
                }
                if (diffGroupList.Count == 0 && dictList.Count > 3)
                {
                    diffGroupList = dictList[3].orderedList.ToList();
                }
                if (diffGroupList.Count == 0 && dictList.Count > 4)
                {
                    diffGroupList = dictList[4].orderedList.ToList();
                }
                if (diffGroupList.Count == 0 && dictList.Count > 5)
                {
                    diffGroupList = dictList[5].orderedList.ToList();
                }
            }
        }
        if (diffGroupList == null && meanDif != -1)
        {
            Debug.LogError("Didn't find anything for meanDif " + meanDif + " diff " + diffVal + " or the min of those groups, selected using thisdiff");
        }
        // One-shot flag: it is cleared before use, so the next call takes the normal path.
        if (PlayerPrefs.GetInt("waterSortForcedChangeLevelId") != 0)
        {
            PlayerPrefs.SetInt("waterSortForcedChangeLevelId", 0);

            if (diffGroupList != null && diffGroupList.Count != 0)
            {
                level = diffGroupList[UnityEngine.Random.Range(0, diffGroupList.Count)];
                Debug.Log("Forcing a change to level id " + level);
                return GetLevelSafe(level);
            }
            else
            {
                if (meanDif != -1)
                    Debug.LogError("Every list we found was empty meanDif " + meanDif + " levelvaluegroups dif " + " diff " + diffVal);
                else
                    Debug.Log("given but no group value");
                // The integer Range excludes MaxLevel.
                level = UnityEngine.Random.Range(levelN(new CalveNor.Shared.NPlayers.Level(200)), MaxLevel);
                Debug.Log("MaxLevel is " + MaxLevel + " chosen level #" + level);

                return GetLevelSafe(level);
            }

        }


        // Below the threshold (the first new-way value, or 75) the adjustment is 170 - level, so
        // level 10 gives 160; from the threshold on it is 0.
        float promoAdj = level < (WaterSortVersion.NewWay ? (setWayThreshXOverall_.Count <= 0 ? 75 : setWayThreshXOverall_[0]) : 75) ? (170 - level) : 0;

        // Rounds diffVal down to a multiple of 5: 23.7 gives 20.
        float percentSolvableBasedOnIdealBin = 5f * Mathf.Floor(diffVal / 5f);
        // 0 in the trial tutorial; otherwise the game's level count divided by 15, truncated later
        // by the int cast.
        var maxNumActualBasedOnDiff = (WaterSortVersion.Test(WaterSortVersion.TrialTutorial) ? 0 : (SandboxJournal.LevelNum(NPlayer.Instance.game, VersioningType.AB) / 15f));

        Debug.Log("MaxNumActualBasedOn " + maxNumActualBasedOnDiff + " percentSolvableBasedOnIdealBin " + percentSolvableBasedOnIdealBin);
        // At least 2 on the new way: seven records with id level + 1 give 3, while five or fewer
        // give 2.
        int csvLevelPivotI = WaterSortVersion.NewWay ? Mathf.Max(0, Mathf.Max(2, Mathf.FloorToInt(WaterSortLevelLoader.section_.Count(s => s != null && s.id == level + 1) / 2f))) : 0;

        var overallMinMaxTotalCurves = SandboxJournal.waterCurveRange;
        Gaussian2.OverallDifficultyInfo odi = new Gaussian2.OverallDifficultyInfo(level, originalMeanDif, meanDif, levelN(keyValuePair.Key.bounds.x), levelN(keyValuePair.Key.bounds.y), overallMinMaxTotalCurves.x, overallMinMaxTotalCurves.y);

        // Shared static values are set before the difficulty call.
        Gaussian2.nextLevelChosenIs = level + 1;
        int n;
        float earlyMediumLimit2 = WaterSortVersion.NewWay ? earlyMediumLimit - WaterSortVersion.cachedLowestLevelN : 0;
        // Before the limit the slide eases from inspectorSlidePointX down to 0. With a limit of
        // 100, level 25 and a slide of 8, it is 6; from the limit on it is 0.
        Gaussian2.slideCurveTowardsStart = WaterSortVersion.NewWay ? (level < earlyMediumLimit2 ? Mathf.Lerp(SandboxJournal.Instance.inspectorSlidePointX, 0, level / earlyMediumLimit2) : 0) : 0;
        bool doingHardLevels = WaterSortVersion.NewWay ? (level >= earlyMediumLimit2) : false;
        Debug.Log(level + " slideAmt " + Gaussian2.slideCurveTowardsStart);
        // Hard levels pass a size of 60. Otherwise the size is MoveTowards(50, 130, diffVal*10):
        // diffVal 5 gives 100, and 8 or more caps at 130. The minimum solvable share is 0.1 plus
        // the bin, so a bin of 20 gives 0.3.
        var diff = CalveNor.Games.WaterSort.GaussianDifficultySetter.GetDifficultyFromlevelId(level, out n, odi, SandboxJournal.Instance.concatFloor, SandboxJournal.Instance.concatCeiling, SandboxJournal.Instance.diffCurve, doingHardLevels ? 60 : (int)Mathf.MoveTowards(50, 130, ((hardMinSize6 && doingHardLevels) ? 0 : diffVal * 10)), Mathf.Max(0, SandboxJournal.Instance.puzzlePromoAmt + promoAdj + csvLevelPivotI), Mathf.Min(1f, meanDif / 100f), (int)maxNumActualBasedOnDiff, .1f + (percentSolvableBasedOnIdealBin / 100f), float.MaxValue, -1, -1, (SandboxJournal.Instance.overrideOverallLevel), SandboxJournal.Instance.overrideWaterSortDifficulty, doingHardLevels);


        if (!WaterSortVersion.NewWay)
            return GetLevelSafe(level);


        // A negative result takes the id-matching path instead of DictGetLevel.
        if (diff < 0)
        {
            PlayerPrefs.SetFloat("WaterSortDiffCurveApprox", 0.000001f);


            Debug.LogError("Mathf.Abs(diff * 10) 3 " + (level) + " " + (_C.p.c(_enum.ws.mp15bal) ? "1.5" : (diffVal < new ushort[] { 201, 14500 }[_C.p.c(_enum.ws.p8l1l2val) ? 1 : 0] ? ((diffVal >= new ushort[] { 25, 24 }[_C.p.c(_enum.ws.p8l1l2val) ? 1 : 0] ? "1.05" : "1.2")) : "1.3")));
            // Gathers records whose id lies within 2 of |diff*10|: -4.3 gives 43, so ids 41 to 45.
            List<WaterSortLevel> secContainingCsvPossibleOptions = WaterSortLevelLoader.section_.ToList().FindAll(s => Mathf.Abs(diff * 10) == s.id || Mathf.Abs(diff * 10) - 1 == s.id || Mathf.Abs(diff * 10) - 2 == s.id || Mathf.Abs(diff * 10) + 1 == s.id || Mathf.Abs(diff * 10) + 2 == s.id);
            float[] wayPoint = { 5f, 12.5f, 20f, 30f, 40f, 50f, 50f, 60f, 75f, 200f };
            // The target percentage steps every 75 levels, capped at the last entry: level 160
            // gives index 2, so 20. A record matches when it is above 5% solvable and
            // floor(percentSolvable*100) equals that target.
            List<WaterSortLevel> matchingCsv = new List<WaterSortLevel>(secContainingCsvPossibleOptions.FindAll(s => s.percentSolvable > 0.05 && Mathf.FloorToInt(s.percentSolvable * 100) == wayPoint[Mathf.Min(wayPoint.Length - 1, Mathf.Max(0, Mathf.FloorToInt(level / 75f)))]));
            Debug.Log("Found MatchingCsv " + string.Join(",", matchingCsv.Select(s2 => s2.id)));
            // Returns the last match in record order; with no match the code falls through to
            // DictGetLevel.
            if (matchingCsv.Count > 0)
                return matchingCsv[matchingCsv.Count - 1];
            else
            {
                Debug.Log("secContainingCsvPossibleOptions " + string.Join(",", secContainingCsvPossibleOptions.Select(a => a.id)));
                Debug.LogError("matchingCsv.Count" + matchingCsv.Count);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("WaterSortDiffCurveApprox", Gaussian2.threeDimensional ? 5f : 0.05f);
        }


        // The id-like target is |diff*10| truncated: 4.37 gives 43.
        diff = Mathf.Abs(diff * 10);
        int diffI = (int)diff;

        WaterSortLevel level_ = DictGetLevel(diffI, diffVal, diffGroupList, hasDiffGroupList, out int newThisDif, earlyPuzzleBias, meanDif, ref n, favourSmallerPuzzlesMoreOld, favourSmallerPuzzlesMoreNew, preferLessMovesOld, preferLessMovesNew, preferLessOneEmptyOld, preferLessOneEmptyNew, keyValuePair);
        if (level_ == null)
        {
            if (verbose)
                Debug.LogError("Did and probably end up at a different level...");
            return null;
        }
        else
        {
            // When level equals hiddenLevelsDiffFactor, the pick is replaced by a DictGetLevel
            // call with 201, 99999 and no group list, and that result is returned as it is.
            if (level == hiddenLevelsDiffFactor)
            {
                level_ = DictGetLevel(201, 99999, null, false, out newThisDif, earlyPuzzleBias, meanDif, ref n, favourSmallerPuzzlesMoreOld, favourSmallerPuzzlesMoreNew, preferLessMovesOld, preferLessMovesNew, preferLessOneEmptyOld, preferLessOneEmptyNew, keyValuePair);
            }
        }


        return level_;
    }
    /// <summary>
    /// Easy needs n ≤ listCount; Hard needs n ≥ 5000; Medium needs 0 &lt; n ≤ listCount; any other
    /// difficulty needs n ≤ listCount.
    /// </summary>
    public static bool SizeOk(int n, int listCount, CalveNor.Shared.NPlayers.Difficulty diff, bool hardMinSize6, int earlyMediumLimit, int diffCurve)
    {
        if (diff == CalveNor.Shared.NPlayers.Difficulty.Easy)
            return n <= listCount;

        if (diff == CalveNor.Shared.NPlayers.Difficulty.Hard)
            return n >= 5000;

        if (diff == CalveNor.Shared.NPlayers.Difficulty.Medium)
            return n > 0 && n <= listCount;

        return n <= listCount;
    }

    public static void GetMinMaxCandidatesForNewWay(CalveNor.Shared.NPlayers.Difficulty diff, int level, ref int minCandidates, ref int maxCandidates)
    {
        minCandidates = 0;
        maxCandidates = 0;
    }

    /// <summary>
    /// When the two settings differ, the score is multiplied by 0.9 raised to k*(new - old). k is
    /// 0.25 below 30% solvable, 1 from 44%, and 0.35 in between. Example: new - old = 2 at 50%
    /// gives 0.81, so raising the setting lowers the score.
    /// </summary>
    public static void DoSmallerPuzzlesAdj(ref float similarityScore, System.Action<string, float> note, float percentSolvable, float n, int diffCurve, int favourSmallerPuzzlesMoreOld, int favourSmallerPuzzlesMoreNew)
    {
        if (favourSmallerPuzzlesMoreOld != favourSmallerPuzzlesMoreNew)

        {
            if (percentSolvable < .3f)
                similarityScore *= Mathf.Pow(.9f, -favourSmallerPuzzlesMoreOld * .25f + favourSmallerPuzzlesMoreNew * .25f);
            else if (percentSolvable >= .44f)
                similarityScore *= Mathf.Pow(.9f, -favourSmallerPuzzlesMoreOld * 1f + favourSmallerPuzzlesMoreNew * 1f);
            else if (percentSolvable < .45f)
                similarityScore *= Mathf.Pow(.9f, -favourSmallerPuzzlesMoreOld * .35f + favourSmallerPuzzlesMoreNew * .35f);
            else
                similarityScore *= Mathf.Pow(.9f, -favourSmallerPuzzlesMoreOld * .35f + favourSmallerPuzzlesMoreNew * .35f);
        }
    }
}
