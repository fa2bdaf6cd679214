/*
 * Animates cards to their targets with DOTween, keeping one Sequence per card id that moves the
 * card, rotates it to identity, scales it to 1 and reveals or hides it. MoveCards first resets the
 * shared moveDuration from the distances of the whole batch, and every later MoveCard or
 * TeleportCard call uses that value until it is reset again. Starting a new sequence for a card
 * kills the one stored for the same id. The reveal time comes from FindMoveDistanceOnCurve, which
 * works from moveDuration and a target in steps of .1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex.Cards
{
    public class CardAnimator<TCard> : MonoBehaviour where TCard : struct
    {
        [FormerlySerializedAs("_moveCurve")] [SerializeField] private AnimationCurve moveCurve;
        /// <summary>
        /// Seconds per move; MoveCards overwrites it at runtime and FindMoveDistanceOnCurve scans
        /// up to it.
        /// </summary>
        [FormerlySerializedAs("_moveDuration")] [SerializeField] private float moveDuration = .5f;

        private float tOfHalfMoveByDistance;

        /// <summary>
        /// Timings shared by the hands and piles this animator moves cards for.
        /// </summary>
        public CardSettings CardSettings;

        // The move running for each card, by card id.
        private readonly Dictionary<int, Sequence> running = new Dictionary<int, Sequence>();

        /// <summary>
        /// Passes no curve, which falls back to moveCurve, so the card is animated over
        /// moveDuration like MoveCard rather than placed at once.
        /// </summary>
        public void TeleportCard(CardTransition<TCard> transition)
        {
            MoveRotateScaleReveal(transition.SceneCard, transition.To.Position, Quaternion.identity, 1f,
                transition.Revealed);
        }

        public void TeleportCards(IEnumerable<CardTransition<TCard>> transitions)
        {
            foreach (var transition in transitions)
            {
                TeleportCard(transition);
            }
        }

        public float MoveDuration {get {return moveDuration;}}
        
        /// <summary>
        /// Returns the estimated time it would take to animate the movements, based on an average velocity
        /// </summary>
        /// <param name="transition"></param>
        /// <returns></returns>
        public float MoveCard(CardTransition<TCard> transition)
        {
            return MoveRotateScaleReveal(transition.SceneCard, transition.To.Position, Quaternion.identity, 1f,
                transition.Revealed, delay: 0f, curve: this.moveCurve);
        }

        /// <summary>
        /// Returns the estimated time it would take to animate the movements, based on an average velocity
        /// </summary>
        /// <param name="transitions"></param>
        public float MoveCards(IEnumerable<CardTransition<TCard>> transitions)
        {
            // Summed squared distance of the batch; each element is reached with ElementAt(i), so
            // transitions is enumerated again per card and must yield the same items each time.
            var sqrMagnitude = (transitions.Select(x => x.To.Position)).Select((x, i) =>
            {
                var cur = transitions.ElementAt(i);
                var diffSqr = Vector3.SqrMagnitude(cur.To.Position - cur.From.Position);

                return diffSqr;
            }).Sum();

            var dist = (transitions.Select(x => x.To.Position)).Select((x, i) =>
            {
                var cur = transitions.ElementAt(i);
                var diff = Vector3.Distance(cur.To.Position, cur.From.Position);

                return diff;
            }).DefaultIfEmpty(0f).Max();

            var deferredRender = this.FindMoveDistanceOnCurve(.5f);
            var initialRender = this.moveDuration - deferredRender;

            
            const double avg = 0.18f;
            var average = .2;
            var time = .5f * (float)(Math.Sqrt(Math.Sqrt(sqrMagnitude)) / average);

            var time2 = (float)(avg * Math.Sqrt(Math.Sqrt(sqrMagnitude)));
            Debug.Log($"sqrt({time})=sqrt({time2})");
            var cur = moveDuration;
            // time2 is .18 times the fourth root of the summed squares; it is scaled by .65 with a
            // floor of .5 s. Example: one card moving 100 units gives 10000, root 10, time2 1.8
            // and a duration of 1.17. Two cards moving 10 units each give 200, about 3.76, about
            // 0.68 and about 0.44, so the .5 floor applies. The field keeps this value for later
            // calls.
            this.moveDuration = Math.Max(.5f, time2*.65f);
            var correction = this.FindMoveDistanceOnCurve(initialRender, 12);
            if (correction >= .52f || correction <= .3f)
            {
                Debug.LogError($"Substituting {this.moveDuration}->{this.moveDuration + (correction > .5f ? -.2f : + .2f)} because of {correction}");
            }
            Debug.Log($"Old={cur};New={this.moveDuration}");
            Debug.Log($"moving {transitions.Count()}: TIME={time}: {dist}");
            Debug.Log($"moving {transitions.Count()}: TIME2={time2}: {dist} == {sqrMagnitude}");

            foreach (var transition in transitions)
            {
                Debug.Log($"Animating card {transition.SceneCard.Card}");
                MoveCard(transition);
            }
            return this.moveDuration;
        }

        /// <summary>
        /// No-op when nothing is stored for cardId.
        /// </summary>
        public void CancelAnimations(int cardId)
        {
            if (running.TryGetValue(cardId, out Sequence s))
            {
                s.Kill();
                running.Remove(cardId);
            }
        }

        private void Awake()
        {
            this.tOfHalfMoveByDistance = this.FindMoveDistanceOnCurve(.5f);
            Debug.Log("At t=a, y=.5; (a where y=.5): " + tOfHalfMoveByDistance + (tOfHalfMoveByDistance == .5f ? "THIS ONE!!!" : ""));
            if (tOfHalfMoveByDistance != .5f)
            {
                Debug.LogWarning("t of half move by distance was not 0." + tOfHalfMoveByDistance + " for the current animation curve");
            }
        }

        private IEnumerator SetSortingOrderIn(SceneCard<TCard> sceneCard, int sortingOrder, float delay)
        {
            yield return new WaitForSeconds(delay);
            sceneCard.SortingOrder = sortingOrder;
        }

        /// <summary>
        /// All tweens start at delay: rotation always eases with moveCurve, while scale and
        /// position ease with curve (moveCurve when null). Returns moveDuration + delay, the time
        /// the move ends.
        /// </summary>
        private float MoveRotateScaleReveal(SceneCard<TCard> card, Vector3 position, Quaternion rotation, float scale, 
            bool revealed, float delay = 0, AnimationCurve curve = null)
        {
            if (curve == null) curve = this.moveCurve;
            Sequence s = DOTween.Sequence();
            s.Insert(delay, RotateCard(card, rotation, this.moveDuration, this.moveCurve));
            s.Insert(delay, ScaleCard(card, scale, this.moveDuration, curve));
            // The reveal starts t + .05 s before the end, with t found for target moveDuration/2.
            // Example: moveDuration .5 gives target .25, t about .3, and the reveal at delay +
            // .15.
            var t = this.FindMoveDistanceOnCurve(this.moveDuration*.5f);
            s.Insert(delay + this.moveDuration - t - .05f, card.Reveal(revealed));
            s.Insert(delay, MoveCard(card, position, this.moveDuration, curve));
            s.SetAutoKill(true);
            // Cancelling before storing keeps at most one live sequence per card id, so a new move
            // replaces one still in progress.
            CancelAnimations(card.CardId);
            running[card.CardId] = s;
            return moveDuration + delay;
        }


        private static DG.Tweening.Tweener MoveCard(SceneCard<TCard> card, Vector3 position, float duration, AnimationCurve curve)
        {
            return card.transform.DOMove(position, duration)
                .SetEase(curve);
        }

        private static DG.Tweening.Tweener RotateCard(SceneCard<TCard> card, Quaternion rotation, float duration, AnimationCurve curve)
        {
            return card.transform.DORotateQuaternion(rotation, duration)
                .SetEase(curve);
        }
        
        private static DG.Tweening.Tweener ScaleCard(SceneCard<TCard> card, float scale, float duration, AnimationCurve curve)
        {
            return card.transform.DOScale(new Vector3(scale, scale, scale), duration)
                .SetEase(curve);
        }

        /// <summary>
        /// Times for a line of form x=t, y=t (or similar) to intersect with the animation curve.
        /// </summary>
        /// <param name="iterations"></param>
        /// <returns></returns>
        private float FindMoveDistanceOnCurve(float target, int iterations = 10)
        {
            // Steps i by .1 from 0 while i is at most moveDuration, holding the previous step in
            // resultY, and returns the first i whose previous step is within .1 of target, else
            // moveDuration. Example: target .25 sees 0, .1, .2 and returns about .3, since .2 is
            // within .1 of .25.
            var resultY = 0f;
        
            
            for (float i = 0; i <= moveDuration; i += .1f)
            {
                if (Math.Abs(resultY - target) > 0.1f)
                {
                    resultY = i;
                    continue;
                }
                
                return i;
            }
            return moveDuration;
        }


    }
}
