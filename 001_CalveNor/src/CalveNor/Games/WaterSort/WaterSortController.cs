using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.SyviRex;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.WaterSort
{
    /// <summary>
    /// The water sort level: it puts the level's bottles into their spots, pours from a tapped bottle into the next
    /// one tapped, undoes pours, and ends the level when every bottle holds one colour; the next level follows.
    /// </summary>
    public class WaterSortController : LevelControllerExt
    {
        /// <summary>
        /// How a bottle fills and tilts: the fill for each number of layers, the tilt for each rotation index and
        /// the fill left at a tilt.
        /// </summary>
        [Serializable]
        public class SettingsForNumSegments
        {
            public float[] fillAmounts;
            public float[] rotationValues;
            public AnimationCurve fillAmountCurve;
        }

        public SettingsForNumSegments settingsForNumSegments;
        public BottleController bottlePrefab;
        public BottleSpot[] spots;
        public Button undoButton;
        public Camera cam;

        readonly List<BottleController> bottles = new List<BottleController>();
        readonly Stack<Move> moves = new Stack<Move>();
        BottleController selected;

        string LevelKey => "waterSort_level_" + difficultySetting;

        public override void Start()
        {
            base.Start();
            undoButton.onClick.AddListener(Undo);
            LoadLevel();
        }

        /// <summary>
        /// A level is a line of its difficulty's file: bottles split by spaces, each a digit a colour from the
        /// bottom up, "-" an empty bottle. After the last level the first comes again.
        /// </summary>
        void LoadLevel()
        {
            level = PlayerPrefs.GetInt(LevelKey, 1);
            string[] levels = Resources.Load<TextAsset>("WaterSort/" + difficultySetting).text.Trim().Split('\n');
            string[] contents = levels[(level - 1) % levels.Length].Trim().Split(' ');
            for (int i = 0; i < spots.Length; i++)
            {
                spots[i].gameObject.SetActive(i < contents.Length);
                if (i >= contents.Length)
                    continue;
                BottleController bottle = Instantiate(bottlePrefab, spots[i].transform);
                bottle.id = i;
                bottle.Reset(false);
                foreach (char c in contents[i].Trim('-'))
                    bottle.AddColor(c - '0');
                bottle.Init();
                spots[i].bottle = bottle;
                bottles.Add(bottle);
            }
        }

        protected override void Restart()
        {
            base.Restart();
            foreach (BottleController bottle in bottles)
                Destroy(bottle.gameObject);
            bottles.Clear();
            moves.Clear();
            selected = null;
            LoadLevel();
        }

        void Update()
        {
            if (!canTap || inputBlocked || !Input.GetMouseButtonDown(0))
                return;
            Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
            BottleController bottle = hit != null ? hit.GetComponent<BottleController>() : null;
            if (bottle != null)
                OnBottleTapped(bottle);
        }

        /// <summary>
        /// The first tap lifts a bottle; the second pours it into the bottle tapped, or puts it back when the
        /// pour doesn't fit (or the same bottle is tapped).
        /// </summary>
        void OnBottleTapped(BottleController bottle)
        {
            if (selected == null)
            {
                if (!bottle.IsEmpty && bottle.CanSelectOrUnselect)
                {
                    selected = bottle;
                    bottle.Select();
                }
                return;
            }
            BottleController from = selected;
            if (from.IsBusy || bottle.IsBusy)
                return;
            selected = null;
            if (bottle == from || !bottle.CanPourIntoBottle(from.topColorId))
            {
                from.Unselect();
                return;
            }
            moves.Push(from.DoPour(bottle));
            StartCoroutine(CheckSolved());
        }

        IEnumerator CheckSolved()
        {
            if (!ToState().Solved())
                yield break;
            inputBlocked = true;
            yield return new WaitUntil(() => bottles.TrueForAll(b => !b.IsBusy));
            foreach (BottleController bottle in bottles)
                bottle.DoLevelCompleteEffect();
            PlayerPrefs.SetInt(LevelKey, level + 1);
            Victory();
        }

        /// <summary>
        /// Takes the last pour back: its layers return to the bottle they came from, hidden again if they were.
        /// </summary>
        public void Undo()
        {
            if (moves.Count == 0 || !canTap || inputBlocked || bottles.Exists(b => b.IsBusy))
                return;
            if (selected != null)
            {
                selected.Unselect();
                selected = null;
            }
            Move move = moves.Pop();
            BottleController from = bottles[move.from];
            BottleController to = bottles[move.to];
            int color = to.topColorId;
            for (int i = 0; i < move.amount; i++)
            {
                from.AddColor(color);
                to.bottleColorIds.RemoveAt(--to.NumberOfColorsInBottle);
            }
            from.NumberOfColorsHidden += move.amountRevealed;
            from.UpdateTopColorValues();
            to.UpdateTopColorValues();
            from.UpdateHiddenness(false);
            from.LerpFill(0.2f);
            to.LerpFill(0.2f);
            from.PlayUndoEffectFilled(BottleController.AllColors[color]);
            to.PlayUndoEffectEmptied(BottleController.AllColors[color]);
        }

        /// <summary>
        /// The bottles as the solver reads them: a word a bottle, colours from 1 (0 is no layer), the top layer
        /// in the low byte.
        /// </summary>
        public State ToState()
        {
            State state = new State(bottles.Count);
            for (int i = 0; i < bottles.Count; i++)
                foreach (int c in bottles[i].bottleColorIds)
                    state.vals[i] = (state.vals[i] << 8) | (uint)(c + 1);
            return state;
        }
    }
}
