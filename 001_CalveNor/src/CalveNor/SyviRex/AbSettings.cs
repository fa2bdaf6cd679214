/*
 * Keeps one integer choice per A/B setting index together with its range, the count of allowed
 * values, so a value is readable only while it is below its range. The constructor loads saved
 * entries from PlayerPrefs through Init, or builds random ranges for a new user. Server override
 * strings then set ranges and values through UpdateServerOverrides and ApplyServerOverrides, and
 * SaveAnyChanges writes them back. Readers go through TryGetAbSetting, which rejects unknown,
 * deprecated or out-of-range indices. The Reduce, Exclude and OnlyInclude methods shrink a range
 * and move the value into it, and Values and ranges are indexed together by setting index
 * throughout.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

#endregion

namespace CalveNor.SyviRex
{
    public class AbSettings
    {
        /// <summary>
        /// Passed to ReduceRange, ExcludeValue, ExcludeValues, OnlyIncludeValue and
        /// OnlyIncludeValues; each of those methods decides for itself, per member, whether to
        /// redraw, shift or keep the current value.
        /// </summary>
        public enum UserSet
        {
            /// <summary>
            ///     Only set the AB value if the user has never been set with a given index before.
            ///     Returns true if this is a new user for this A/B Setting index and the value was set, returns false if user
            ///     already existed
            /// </summary>
            OnlyNewUsers = 0,

            /// <summary>
            ///     Set/change the AB value if the user has been tested with the given index at least once before.
            ///     Returns true if the user has been set before.
            /// </summary>
            AllUsersWithValueSet = 1,

            /// <summary>
            ///     Set/change the AB value for all users ever tested (regardless of whether or not they were set before).
            ///     Returns true
            /// </summary>
            AllUsers = 2
        }

        private Model model;
        public bool isFirstTime;
        private string gameId;
        /// <summary>
        /// Per-index count of allowed values; a value is readable only when it is below this
        /// number, and a range of 0 or less ends both saving and ToString at that index.
        /// </summary>
        private List<int> ranges = new List<int>();
        /// <summary>
        /// Indices whose reads through TryGetAbSetting fail; loaded from and saved to the
        /// "_deprecated_ab_" keys.
        /// </summary>
        private HashSet<int> deprecated = new HashSet<int>();
        /// <summary>
        /// Per-index count of EnsureAbSettingSet calls already held back; persisted under the
        /// "_waited_ab_" keys.
        /// </summary>
        private Dictionary<int, int> timesWaited = new Dictionary<int, int>();
        private static Dictionary<string, TimerExcludingAppPauses> timeSinceLastInc = new Dictionary<string, TimerExcludingAppPauses>();
        /// <summary>
        /// Grown alongside Values when an override names an index past the end, and written per
        /// index only while trackOldValues is set.
        /// </summary>
        private List<int> oldValues = new List<int>();
        /// <summary>
        /// Most recent non-empty override string given to UpdateServerOverrides;
        /// ApplyAnyServerOverrides tries it before the stored one.
        /// </summary>
        private string serverOverrides;
        /// <summary>
        /// Prefix of the PlayerPrefs key, with "_" and gameId appended, that holds the last
        /// accepted override string.
        /// </summary>
        private const string LAST_SERVER_OVERRIDES_KEY = "last_server_overrides";
        private bool trackOldValues;
        /// <summary>
        /// Current choice per index, kept parallel to ranges.
        /// </summary>
        public List<int> Values { get; private set; } = new List<int>();

        /// <summary>
        /// Loads the saved values; a user with none gets random ones.
        /// </summary>
        public AbSettings(string gameId, bool randomizeIfNothingSaved = true)
        {
            this.gameId = gameId;
            Init(randomizeIfNothingSaved);
        }

        /// <summary>
        /// Did the last known server overrides (either the updated or the value from the last app session) succeed when the settings were loaded on init?
        /// </summary>
        public bool ServerOverridesSucceededOnInit { get; private set; }

        /// <summary>
        /// Null or empty input keeps the previously held string and just reapplies it. Returns
        /// false when neither the current nor the stored string applies and a stored one exists;
        /// otherwise it stores the new string, saves every entry if it changed, and returns true.
        /// Exceptions are logged and give false.
        /// </summary>
        public bool UpdateServerOverrides(string newServerOverrides)
        {
            var str = LAST_SERVER_OVERRIDES_KEY + "_" + gameId;
            var anyChanged = false;
            var res = false;

            try
            {
                if (!string.IsNullOrEmpty(newServerOverrides))
                {
                    if (serverOverrides != newServerOverrides)
                    {
                        serverOverrides = newServerOverrides;
                        anyChanged = true;
                    }
                }

                ServerOverridesSucceededOnInit = ApplyAnyServerOverrides();
                // A failed apply leaves the stored string in place, so the next fallback in
                // ApplyAnyServerOverrides can still use it.
                if (!ServerOverridesSucceededOnInit && !string.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString(str))) return false;
                if (!string.IsNullOrEmpty(newServerOverrides))
                    UnityEngine.PlayerPrefs.SetString(str, newServerOverrides);

                if (anyChanged) SaveAnyChanges();
                res = true;
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }

            return res;
        }

        /// <summary>
        /// A null or empty current string counts as success, because ApplyServerOverrides applies
        /// nothing for it; the stored string is tried only after a failure.
        /// </summary>
        private bool ApplyAnyServerOverrides()
        {
            if (ApplyServerOverrides(serverOverrides)) return true;
            
            Debug.LogError("Applying server override did not work - attempting to use older version");
            var str = LAST_SERVER_OVERRIDES_KEY + "_" + gameId;

            var serverOverrideStr = UnityEngine.PlayerPrefs.GetString(str);
            if (!string.IsNullOrEmpty(serverOverrideStr)) return ApplyServerOverrides(serverOverrideStr);
            
            Debug.LogError("Applying previous server override also did not work!");
            return false;
        }

        /// <summary>
        /// Parses '.'-separated entries of the form index:value or index:numerator/denominator. A
        /// plain value v sets the range to v + 1 and the value to v, so "4:7" gives range 8 and
        /// value 7. A malformed entry, such as one without ':' or with non-numeric parts, throws,
        /// so the method logs and returns false, but entries applied before it stay applied.
        /// </summary>
        public bool ApplyServerOverrides(string serverOverrideStr)
        {
            try
            {
                var k = 0;

                Debug.Log("Got new ab settings from server: " + serverOverrideStr);
                if (!string.IsNullOrEmpty(serverOverrideStr))
                {
                    var entries = serverOverrideStr.Split('.');
                    for (var i = 0; i < entries.Length; i++)
                    {
                        var s = entries[i];
                        // Empty pieces, such as the one after a trailing '.', are skipped.
                        if (s == "") continue;

                        var ss = s.Split(new[] { ':' });
                        var idxStr = ss[0];
                        var range = ss[1];

                        int parseUpper;
                        // Fraction form: the denominator is reduced while the numerator is scaled
                        // to match, and the entry is tagged with a "P_" prefix. Example "1/2": the
                        // numerator doubles to 2 as the denominator halves to 1, so ss[1] becomes
                        // "P_2".
                        if (range.Contains("/"))
                        {
                            var dice = range.Split('/');
                            parseUpper = int.Parse(dice[0]);

                            var parseLower = int.Parse(dice[1]);

                            var ranges = new List<int>();
                            if (parseUpper == 1) ranges.Add(0);
                            while (parseLower != 1)
                            {
                                if (parseLower % 2 == 0)
                                {
                                    parseUpper *= 2;
                                    parseLower /= 2;
                                }
                                else
                                {
                                    parseUpper *= 3;
                                    parseLower /= 3;
                                    ranges.Add(1);
                                    ranges.Add(0);
                                }
                            }

                            // Each step that divided by 3 adds two entries to the local list, so
                            // it throws; only denominators reduced purely by halving pass.
                            // Example: "1/3" throws, while "2/4" passes with number 8.
                            if (ranges.Count != 0 && (ranges.Count > 1 || ranges[0] != 0)) throw new Exception("Invalid size for position-based ab setting " + idxStr + " " + range);

                            range = parseUpper.ToString();
                            ss[1] = "P_" + range;
                        }
                        else
                        {
                            parseUpper = int.Parse(range);
                        }

                        Debug.Log("idxStr: " + idxStr + " range: " + range + " arr: " + DescribeState() + " s: " + s);

                        var idx = int.Parse(idxStr);
                        // An index past the end grows Values, oldValues and ranges up to it,
                        // filling new values with 0 and new ranges with 1.
                        if (ranges.Count < idx + 1)
                        {
                            var list = this.oldValues;
                            var list2 = this.ranges;

                            for (var j = this.Values.Count; j < idx + 1; j++)
                            {
                                this.Values.Add(k);
                                list.Add(k);
                                list2.Add(1);
                            }

                            if (idx == 2000)
                            {
                                this.oldValues = new List<int>(this.Values);
                                this.ranges = list2;
                            }
                        }


                        // Index 2000 is left unchanged while trackOldValues is set; the position
                        // arithmetic below only feeds log messages before the entry is skipped.
                        if (idx == 2000 && trackOldValues)
                        {
                            var rr = ranges[idx];
                            if (ss[1].StartsWith("P_"))
                            {
                                var oldIntV = this.Values[idx];
                                Debug.Log("Applying position value");
                                ss[1] = ss[1].Substring(2);
                                var adjustment = 0;
                                var j = oldIntV % 2;
                                if (j == 0 && parseUpper == 5)
                                    parseUpper = 6;
                                while (parseUpper != rr && parseUpper > 1 && rr > 1)
                                {
                                    j = oldIntV % rr;
                                    var ix = oldIntV / rr;
                                    if (parseUpper < rr) rr /= parseUpper;
                                    else rr *= parseUpper;

                                    adjustment += ix * rr;
                                    oldIntV = j;
                                }

                                Debug.Log("Applying position value: " + adjustment);
                                parseUpper = adjustment + oldIntV;
                            }

                            Debug.Log("Ignored changing aaTest: " + ss[1]);
                            continue;
                        }

                        Debug.Log("Applying new server override for ab setting: " + ss[0] + " where range/value equals " + ss[1]);
                        // A "P_" prefix is removed before parsing.
                        var newRange = int.Parse(ss[1].StartsWith("P_") ? ss[1].Substring(2) : ss[1]);

                        // The range becomes one more than the parsed number, so the value set next
                        // is its last allowed choice.
                        ranges[idx] = newRange + 1;

                        // A negative number sets the range to 0 or below but keeps the old value,
                        // and SaveAnyChanges stops at the first such index.
                        if (parseUpper < 0) continue;
                        Values[idx] = parseUpper;
                        // Runs the rest only when the index is not deprecated.
                        if (deprecated.Contains(idx)) continue;

                        if (trackOldValues)
                        {
                            deprecated.Remove(idx);
                            oldValues[idx] = parseUpper;
                        }

                        Debug.Log(DescribeState());
                    }
                }
            }
            catch (Exception error)
            {
                Debug.LogError(error.ToString());
                return false;
            }

            Debug.Log("Done setting AB settings to server values");
            Debug.Log("Old values: " + string.Join(" ", oldValues));
            Debug.Log("Values: " + string.Join(" ", Values));
            return true;
        }

        /// <summary>
        /// Adds the sum of all values under "total_ab"; nothing is added when isGlobal is set, and
        /// any exception is only logged.
        /// </summary>
        public void AddToExtraInf(Dictionary<string, object> extraInf, bool isGlobal = false)
        {
            var extraInf1 = extraInf;
            try
            {
                if (isGlobal) return;
                var num = Values.Sum();

                extraInf1["total_ab"] = num;
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        /// <summary>
        /// Loads saved indices from 0 up to the first index without a range key, appending the
        /// loaded entries in order. Random ranges are created only when nothing was loaded
        /// or loading threw.
        /// </summary>
        private void Init(bool randomizeIfNothingSaved)
        {
            try
            {
                // Stops at the first index with no saved range key, so a gap cuts off every later
                // index; a missing "_ab_" value key loads as 0.
                for (var j = 0; UnityEngine.PlayerPrefs.HasKey("_ab_range_" + j); j++)
                {
                    var num = UnityEngine.PlayerPrefs.GetInt("_ab_" + j);
                
                    var key = "_ab_range_" + j;
                    if (!UnityEngine.PlayerPrefs.HasKey(key)) continue;

                    Values.Add(num);
                    ranges.Add(UnityEngine.PlayerPrefs.GetInt(key));

                    if (UnityEngine.PlayerPrefs.GetInt("_deprecated_ab_" + j) == 1)
                        deprecated.Add(j);

                    var key2 = "_waited_ab_" + j;
                    if (UnityEngine.PlayerPrefs.HasKey(key2))
                        timesWaited[j] = UnityEngine.PlayerPrefs.GetInt(key2);
                }

                Debug.Log(ToString());
                randomizeIfNothingSaved = Values.Count == 0;
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                randomizeIfNothingSaved = true;
            }

            if (!randomizeIfNothingSaved) return;

            // Components implementing IApplyAbTestsOnInit on this temporary object get a chance to
            // set values before random ranges fill in; each failure is logged and the rest still
            // run.
            var gameObj = new GameObject("Ab Test Apply");
            Debug.Log("Apply any ab test requests or random values");
            var components = gameObj.GetComponents<IApplyAbTestsOnInit>();
            foreach (var comp in components)
            {
                try
                {
                    comp.ApplyAbTests();
                }
                catch (Exception exc)
                {
                    Debug.LogException(exc);
                }
            }

            UnityEngine.Object.DestroyImmediate(gameObj);

            // Indices those components added without a range get a random range from 1 to 3000.
            while (ranges.Count < Values.Count)
            {
                ranges.Add(UnityEngine.Random.Range(0, 2147483647) % 3000 + 1);
            }

            // The step is a number from 10 to 30 ORed with 15, which is 15 or 31, so indices 11 to
            // 6499 add roughly 210 to 430 entries, one per step while the list is shorter than i.
            // Each new entry has a 20% chance of range 2, otherwise a range from 100 to 6099, and
            // value 0.
            for (var i = 11; i < 6500; i += (int) (UnityEngine.Random.value * 20f + 10f) | 0xF)
            {
                if (ranges.Count >= i) continue;

                var isBinary = (UnityEngine.Random.value < 0.2f);
                ranges.Add(isBinary ? 2 : UnityEngine.Random.Range(0, 2147483647) % 6000 + 100);

                Values.Add(0);
            }

            // Keeps Values at least as long as ranges so every index read is in bounds.
            while (Values.Count < ranges.Count)
            {
                UnityEngine.Debug.Log("Just to ensure the lists are in correct length");
                Values.Add(0);
            }

            // *** DEBUG ***
            Debug.Log("AB Values:" + Values.Count);
            
            foreach (var abVal in Values)
            {
                Debug.Log("Item:" + abVal);
            }
        }

        /// <summary>
        /// Lets IApplyAbTestsOnInit components run, then draws a fresh value for every index below
        /// its range and sets isFirstTime.
        /// </summary>
        public void ReRandomize()
        {
            var gameObj = new GameObject("Ab Test Apply");
            isFirstTime = true;

            var comparers = gameObj.GetComponents<IApplyAbTestsOnInit>();

            foreach (var comp in comparers)
            {
                try
                {
                    comp.ApplyAbTests();
                }
                catch (Exception exc)
                {
                    Debug.LogException(exc);
                }
            }

            UnityEngine.Object.DestroyImmediate(gameObj);

            for (var i = 0; i < ranges.Count; i++)
            {
                // Random.value can be exactly 1, which would give the range itself; Mathf.Min
                // clamps that to range - 1, so range 3 gives at most 2.
                Values[i] = Mathf.Min(ranges[i] - 1, Mathf.FloorToInt(UnityEngine.Random.value * ranges[i]));
            }
        }

        /// <summary>
        /// Sets "disable_ab" and deletes each "_ab_" value key but keeps the range keys, so a later
        /// Init still loads every index, with value 0. The loop stops at the first delete that
        /// throws.
        /// </summary>
        public void DisableAllSettings()
        {
            UnityEngine.PlayerPrefs.SetInt("disable_ab", 1);
            var objCount = 0;

            while (objCount < ranges.Count)
            {
                try
                {
                    UnityEngine.PlayerPrefs.DeleteKey("_ab_" + objCount);
                    UnityEngine.Debug.Log("Deleted settings for " + objCount);
                    objCount++;
                }
                catch (Exception exc)
                {
                    Debug.LogException(exc);
                    break;
                }
            }
        }

        /// <summary>
        /// Try to save. Success depends on whether you can write to PlayerPrefs (which may not be the case outside a mainloop)
        /// </summary>
        public void SaveAnyChanges()
        {
            try
            {
                var objCount = 0;

                while (true)
                {
                    // Writing stops at the end or at the first range of 0 or less. With ranges 3,
                    // 0, 5, only index 0 is saved, and Init, which stops at the first missing
                    // range key, then loads just that one.
                    if (objCount >= ranges.Count || ranges[objCount] <= 0) break;

                    Debug.Log("_ab_" + objCount + ": " + Values[objCount] + " " + ranges[objCount]);

                    Debug.Log("Value " + this.Values[objCount] + " available Range " + this.ranges[objCount] + " for idx " + objCount);

                    UnityEngine.PlayerPrefs.SetInt("_ab_" + objCount, Values[objCount]);
                    UnityEngine.PlayerPrefs.SetInt("_ab_range_" + objCount, ranges[objCount]);
                    UnityEngine.PlayerPrefs.SetInt("_deprecated_ab_" + objCount, deprecated.Contains(objCount) ? 1 : 0);

                    if (timesWaited.TryGetValue(objCount, out var waited))
                        UnityEngine.PlayerPrefs.SetInt("_waited_ab_" + objCount, waited);

                    objCount++;
                }
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        /// <summary>
        /// Uses the same stopping rule as SaveAnyChanges and writes "index_value/range" per entry;
        /// index 2000 is written as "2000:value" without its range.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder("AbSetting\n");
            var objCount = 0;
            while(true)
            {
                if (objCount >= Values.Count || ranges[objCount] <= 0)
                {
                    break;
                }
                
                if (objCount == 2000)
                {
                    stringBuilder.Append(2000);
                    stringBuilder.Append(":");
                    stringBuilder.Append(Values[objCount]);
                    stringBuilder.Append(" ");
                }
                else
                {
                    stringBuilder.Append(objCount);
                    stringBuilder.Append("_");
                    stringBuilder.Append(Values[objCount]);
                    stringBuilder.Append("/");
                    stringBuilder.Append(ranges[objCount]);
                    stringBuilder.Append(" ");
                }

                objCount++;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns false with -1 for an index past the end, a deprecated index, or a value not
        /// below its range, logging each case; with range 2, a value of 2 is rejected.
        /// </summary>
        public bool TryGetAbSetting(int index, out int value)
        {
            if (index >= ranges.Count)
            {
                value = -1;
                Debug.LogError("Trying to get values for unrecognized ab setting " + index + ": " + ToString());
                return false;
            }

            var rng = ranges[index];
            if (IsDeprecated(index))
            {
                value = -1;
                Debug.LogError("Trying to get deprecated ab setting " + index);
                return false;
            }

            var curr = Values[index];

            if (curr >= rng)
            {
                value = -1;
                Debug.LogError("User does not have a valid ab setting " + index + ": " + curr);

                return false;
            }

            value = curr;
            return true;
        }

        /// <summary>
        /// Runs the same checks as TryGetAbSetting, but any rejected index throws instead of
        /// returning -1.
        /// </summary>
        public int GetAbSetting(int index)
        {
            if (TryGetAbSetting(index, out var value)) return value;

            throw new Exception("User does not have a valid ab setting " + index + ": check TryGetAbSetting()");
        }

        /// <summary>
        /// Only a value of exactly 1 reads as true; an unreadable index logs a warning and returns
        /// defaultIfNotSet.
        /// </summary>
        public bool GetBoolean(int index, bool defaultIfNotSet)
        {
            if (TryGetAbSetting(index, out var value)) return value == 1;

            Debug.LogWarning("[AB TEST INFO] " + (defaultIfNotSet
                ? "No such AB Test setting defined &. " + ToString() + ". Default is to return true"
                : "No such AB Test defined &. " + ToString() + ". Default is to return false"));

            return defaultIfNotSet;
        }

        private bool IsDeprecated(int index) { return deprecated.Contains(index); }

        /// <summary>
        /// A range of 0 or less forces the value to 1. A value at or above a positive range wraps,
        /// so range 4 and value 9 store 1. Negative values are stored as given.
        /// </summary>
        public void OverrideValue(int index, int value)
        {
            var num = ranges[index];
            var range = value;

            if (num <= 0)
                range = 1;
            else if (range >= num)
                range %= num;
            Values[index] = range;
        }

        /// <summary>
        /// Throws unless newRange is strictly smaller. AllUsers and AllUsersWithValueSet always
        /// draw a new value below newRange; OnlyNewUsers redraws only when the current value no
        /// longer fits.
        /// </summary>
        public void ReduceRange(int index, int newRange, UserSet users)
        {
            if (newRange >= ranges[index]) throw new Exception("Invalid setting");

            ranges[index] = newRange;
            if (users == UserSet.AllUsers)
            {
                var val = (int)(UnityEngine.Random.value * newRange);
                // Random.value can be exactly 1, giving newRange itself, which is mapped to 0.
                if (val >= newRange)
                    val = 0;

                Values[index] = val;
            }
            else
            {
                if (users == UserSet.AllUsersWithValueSet || Values[index] >= newRange)
                {
                    var val = (int)(UnityEngine.Random.value * newRange);
                    if (val >= newRange)
                        val = 0;

                    Values[index] = val;
                }
            }
        }

        /// <summary>
        /// For AllUsersWithValueSet, returns false without change when the setting is unreadable or
        /// its value already lies in [newRangeMin, newRangeMaxExclusive). Otherwise it shrinks the
        /// range to the width, shifts the value up by newRangeMin and sets the range to
        /// newRangeMaxExclusive. Example: range 10, min 2 and max 5 draw 0 to 2 and store 2 to 4
        /// with range 5. The width must be below the current range or the inner call throws.
        /// </summary>
        public bool ReduceRange(int index, int newRangeMin, int newRangeMaxExclusive, UserSet users)
        {
            if (!TryGetAbSetting(index, out var num) && users == UserSet.AllUsersWithValueSet)
                return false;

            if (num >= newRangeMin && num < newRangeMaxExclusive && users == UserSet.AllUsersWithValueSet)
                return false;

            ReduceRange(index, newRangeMaxExclusive - newRangeMin, users);
            Values[index] += newRangeMin;
            ranges[index] = newRangeMaxExclusive;

            return true;
        }

        /// <summary>
        /// A binary setting is set to the other value instead of shrunk. Otherwise the range drops
        /// by one and values above the excluded one, or left outside the range, shift down by one.
        /// </summary>
        public bool ExcludeValue(int index, int valueToExclude, UserSet users)
        {
            // With range 2, excluding 0 sets 1 and excluding 1 sets 0 for every user set, and the
            // range stays 2.
            if (ranges[index] == 2)
            {
                Values[index] = 1 - valueToExclude;
                return true;
            }

            if (users == UserSet.AllUsersWithValueSet)
            {
                if (Values[index] != valueToExclude) return false;

                ExcludeValue(index, valueToExclude, UserSet.AllUsers);
                return true;
            }

            // Example: range 5 excluding 2 gives range 4; value 4 becomes 3 and 3 becomes 2, while
            // 2 itself stays 2.
            ranges[index]--;

            if (Values[index] > valueToExclude || Values[index] >= ranges[index])
                Values[index]--;

            return true;
        }

        /// <summary>
        /// With AllUsers or AllUsersWithValueSet, the value is set to the first candidate below the
        /// reduced range that passes the check below. With OnlyNewUsers, the current value instead
        /// shifts down by one for each excluded value below it, staying inside the reduced range.
        /// </summary>
        public bool ExcludeValues(int index, int[] valuesToExclude, UserSet users)
        {
            // AllUsersWithValueSet acts only when the current value is one of those excluded, and
            // otherwise returns false.
            if (users == UserSet.AllUsersWithValueSet)
            {
                var flag = false;
                var eIEnumerator = valuesToExclude;
                int i;
                int l;

                for (i = 0, l = eIEnumerator.Length; i < l; ++i)
                {
                    var excluded = eIEnumerator[i];
                    if (Values[index] != excluded) continue;

                    flag = true;
                    break;
                }

                if (!flag) return false;
            }

            if (users == UserSet.AllUsersWithValueSet || users == UserSet.AllUsers)
            {
                Debug.Log("DEBUG: " + ranges[index] + " " + Values[index] + " " + valuesToExclude.Length);
                // Example: range 6 excluding 0 and 1 gives range 4, and the value becomes 2, the
                // first candidate not excluded; if every candidate is excluded, the value is left
                // as it was.
                ranges[index] -= valuesToExclude.Length;

                for (var valueToCheck = 0; valueToCheck < ranges[index]; valueToCheck++)
                {
                    var foundOneExclusion = false;
                    var eArrayChecker = valuesToExclude;
                    int j;
                    long l;

                    for (j = 0, l = eArrayChecker.LongLength; j < l; ++j)
                    {
                        var valueToExclude = eArrayChecker[j];

                        // Only the candidate itself is compared against each excluded value.
                        if (valueToCheck != valueToExclude) continue;

                        foundOneExclusion = true;
                        break;
                    }

                    if (foundOneExclusion) continue;

                    Debug.Log(valueToCheck.ToString());
                    Values[index] = valueToCheck;
                    break;
                }

                return true;
            }

            // Example: range 6, value 4, excluding 1 and 2 gives range 4; both excluded values are
            // below the original 4, so the value drops twice to 2.
            ranges[index] -= valuesToExclude.Length;
            var val = Values[index];

            var eIEnumerator2 = valuesToExclude;
            int k;
            long l2;

            for (k = 0, l2 = eIEnumerator2.LongLength; k < l2; ++k)
            {
                var valueToExclude = eIEnumerator2[k];

                if (Values[index] > valueToExclude || val >= ranges[index])
                    val--;
            }

            Values[index] = val;

            return true;
        }


        /// <summary>
        /// With range 2 the value is set directly for any user set. Otherwise only
        /// AllUsersWithValueSet is accepted: it returns false if the value already matches, else
        /// makes the setting binary with valueToInclude % 2, so including 5 stores 1.
        /// </summary>
        public bool OnlyIncludeValue(int index, int valueToInclude, UserSet users)
        {
            if (ranges[index] == 2)
            {
                Values[index] = valueToInclude;
                return true;
            }

            if (users != UserSet.AllUsersWithValueSet) throw new Exception("Not supported for this user set");

            if (Values[index] == valueToInclude) return false;

            Values[index] = valueToInclude % 2;
            ranges[index] = 2;
            return true;
        }

        /// <summary>
        /// includesSetValue records whether the current value is in the list; only the
        /// AllUsersWithValueSet path uses it, returning false and leaving the setting unchanged
        /// when it is.
        /// </summary>
        public bool OnlyIncludeValues(int index, int[] valuesToInclude, UserSet users)
        {
            var includesSetValue = false;
            var eIEnumerator = valuesToInclude;
            int i;
            int l;

            for (i = 0, l = eIEnumerator.Length; i < l; ++i)
            {
                var valueToInclude2 = eIEnumerator[i];

                if (Values[index] != valueToInclude2) continue;

                includesSetValue = true;
                break;
            }

            if (users == UserSet.AllUsers || users == UserSet.OnlyNewUsers)
            {
                // The middle element of valuesToInclude, modulo 2, is chosen, and the range is forced
                // to 2 however many values are passed. An empty array throws here.
                Values[index] = valuesToInclude[valuesToInclude.Length / 2] % 2;
                ranges[index] = 2;
                return true;
            }

            if (users != UserSet.AllUsersWithValueSet) throw new Exception("Not supported for this user set");
            if (includesSetValue) return false;

            // Same binary conversion as the AllUsers path.
            Values[index] = valuesToInclude[valuesToInclude.Length / 2] % 2;
            ranges[index] = 2;
            return true;
        }

        /// <summary>
        ///     By default applies toasts immediately, but if a certain number of events/opportunites should first pass, specify
        ///     waitNTimesAfterUpgrade
        /// </summary>
        public bool EnsureAbSettingSet(int index, int waitNTimesAfterUpgrade = 0)
        {
            int res;
            if (!TryGetAbSetting(index, out res))
            {
                Debug.LogError("AB Settings not set for " + index + ". vs: " + ranges.Count);
                UnityEngine.Debug.LogError(ToString());
                return false;
            }
            
            // When waiting is requested, setting 1041 with value 1 blocks the call entirely.
            // Otherwise the per-index counter in timesWaited is compared with
            // waitNTimesAfterUpgrade. With 2, the first two calls return false while counting to 1
            // and 2, and the third returns true; the counter survives restarts through
            // SaveAnyChanges.
            if (waitNTimesAfterUpgrade > 0)
            {
                if (TryGetAbSetting(1041, out var val3041) && val3041 == 1)
                {
                    Debug.Log("UBTvar: " + true);
                    return false;
                }
                
                if (waitNTimesAfterUpgrade > (timesWaited.TryGetValue(index, out var prev) ? prev : (timesWaited[index] = 0)))
                {
                    timesWaited[index] = prev + 1;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Try to get an ab test value without the overhead of checking for initialization (as you have to in the
        ///     singleton-based implementation)
        /// </summary>
        public static bool TryGetAbSetting(AbSettings abSettings, int index, out int value)
        {
            // value is -1 on every failure, including a null instance.
            value = -1;
            if (abSettings == null)
            {
                Debug.LogError("AbSettings not initialized");
                return false;
            }
            
            return abSettings.TryGetAbSetting(index, out value);
        }

        /// <summary>
        /// Throws for a null instance as well as for any setting TryGetAbSetting rejects.
        /// </summary>
        public static int GetAbSetting(AbSettings abSettings, int index)
        {
            if (TryGetAbSetting(abSettings, index, out var value)) return value;
            throw new Exception("User does not have a valid ab setting " + index + ": check TryGetAbSetting()");
        }

        /// <summary>
        /// One option per index, set within its range.
        /// </summary>
        public void AddToDebugOptions(DebugOptions.Category commonCat)
        {
            for (var i = 0; i < Values.Count; i++)
            {
                // A copy of i, so each callback keeps its own index instead of sharing the loop
                // variable.
                var index = i;
                // The chosen number is truncated and goes through OverrideValue, so its wrap rules
                // apply, and the callback returns the stored value as text; the current value,
                // range - 1 and an interval of 1 are passed along.
                DebugOptions.RegisterOptionsFloat(x =>
                {
                    OverrideValue(index, (int)x);
                    return Values[index].ToString();
                }, "AB " + index, Values[index], ranges[index] - 1, cat: commonCat, interval: 1);
            }
        }

        public void GetToastVariation(int abValueIndex, int numShows, out int waitExtraNEvents, out bool applyHardLimit, out int hardLimit)
        {
            // hardLimit is abValueIndex + 1 and applies only for index 0. For index 0, setting
            // 1027 equal to 1 sets hardLimit to -1, and setting 1029 equal to 1 with no shows yet
            // adds one extra event to wait. Example: index 2 gives hardLimit 3, no hard limit and
            // no wait.
            var variation = abValueIndex;
            hardLimit = variation + 1;
            applyHardLimit = variation == 0;
            var flag = applyHardLimit;

            int getAbSettingResult;
            if (flag && TryGetAbSetting(1027, out getAbSettingResult) && getAbSettingResult == 1)
                hardLimit = -1;

            {
                waitExtraNEvents = 0;
                if (flag && TryGetAbSetting(1029, out getAbSettingResult) && getAbSettingResult == 1 && numShows == 0)
                    waitExtraNEvents = 1;
            }
        }

        /// <summary>
        /// Builds a one-line dump of ranges, deprecated indices and values for the override log
        /// messages.
        /// </summary>
        private string DescribeState()
        {
            var stringBuilder = new StringBuilder("[AbSetting range=");

            foreach (var v in ranges)
                stringBuilder.Append(string.Format(" {0}", v));

            stringBuilder.Append(" deprecated=");
            stringBuilder.Append(UnityEngine.Debug.isDebugBuild);

            foreach (var i in deprecated)
                stringBuilder.Append(string.Format(" {0}", i));

            stringBuilder.Append(" values=");

            foreach (var i in Values)
                stringBuilder.Append(string.Format(" {0}", i));

            stringBuilder.Append("]");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// A component that sets A/B values before random ones are chosen for a new user.
    /// </summary>
    public interface IApplyAbTestsOnInit
    {
        /// <summary>
        /// Called by Init only when it randomizes and by ReRandomize; a thrown exception is logged
        /// and the remaining components still run.
        /// </summary>
        void ApplyAbTests();
    }
}
