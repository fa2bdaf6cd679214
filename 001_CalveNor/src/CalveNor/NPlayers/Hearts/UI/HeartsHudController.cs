/*
 * Runs the Hearts table HUD: four seat frames, the effects that carry special cards to a trick's
 * winner, and the end-of-round score reveal. TrickComplete spawns a collect effect for each Spade3
 * or Heart1 card. When that effect fires its event, it either swings a name banner across the
 * screen or destroys the frame's discard transition. DoPlayerWonPointCard takes a pooled collect
 * effect for each point card won; apart from Heart1 and Heart13, it records that effect per seat
 * so FinishRoundPoints can replay it before animating each frame's score. Awake must run before
 * any other member, because it builds the frame array and the pool they depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.NPlayers.Hearts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.NPlayers.Hearts.UI
{
    public partial class HeartsHudController : MonoBehaviour
    {
        /// <summary>
        /// Per-seat record of this round's effects. Hearts is filled by DoPlayerWonPointCard for
        /// ordinary point cards and is replayed and emptied by FinishRoundPoints. Qos is read there
        /// as the seat's queen transition when the score row marks the queen.
        /// </summary>
        class PlayerRoundPointFx
        {
            public readonly List<JTransition> Hearts = new();
            public JTransition Qos;
        }

        [Header("Point FX")] 
        [SerializeField]
        private JTransition _heartCollectPrefab;

        [SerializeField] 
        private JTransition _spadeCollect;

        [SerializeField]
        private float _preMoonshotResultsPause = 0.5f;
        
        /// <summary>
        /// Built in Awake. Effects are taken in DoPlayerWonPointCard and released once their
        /// animation time has passed.
        /// </summary>
        private Pool<JTransition> _heartCollectPool;

        [Header("Player Frames")]
        public HeartsPlayerFrame bottomFrame;

        public HeartsPlayerFrame leftFrame;
        public HeartsPlayerFrame topFrame;
        public HeartsPlayerFrame rightFrame;

        /// <summary>
        /// Filled in Awake in bottom, left, top, right order. HideFrames and ClearRoundPoints loop
        /// over it, so calling either before Awake throws NullReferenceException.
        /// </summary>
        private HeartsPlayerFrame[] _playerFrames;

        [Header("Trick Resolution")]
        [FormerlySerializedAs("delayBetweenCollects")]
        [SerializeField] private float _delayBetweenCollects = 0.05f;
        [FormerlySerializedAs("pauseAfterDiscardTime")]
        [SerializeField] private float _pauseAfterDiscardTime = 0.5f;
        
        /// <summary>
        /// Reset to zero at the start of each TrickComplete and incremented once per Spade3 or
        /// Heart1 card. It sets both the stagger of each effect and TotalTrickResolutionTime.
        /// </summary>
        private int _currentTrickCollectCount;
        /// <summary>
        /// Display time of the current trick, passed to each effect's Setup and added to its banner
        /// deadline.
        /// </summary>
        private float _discardTime;
        
        [Header("Round Resolution")]
        [SerializeField] private float _scatterDistance = 8;
        [SerializeField] 
        private float _delayBetweenRoundPoints = 0.3f;

        /// <summary>
        /// Indexed by casting HsPlayerId to int, so an id whose value falls outside 0 to 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly PlayerRoundPointFx[] _playerRoundPointFx =
        {
            new(), new(), new(), new()
        };

        /// <summary>
        /// Each listed player's frame is named and emptied instantly. Then all four frames are
        /// hidden, to be revealed later by InitPlayer.
        /// </summary>
        public void SetPlayerNames(List<HsPlayerState> players)
        {
            foreach (var playerState in players)
            {
                var frame = GetPlayerFrame(playerState.Identifier);
                frame.SetName(playerState);
                frame.ClearFrame(immediate: true);
            }
            HideFrames(immediate: true);
        }

        /// <summary>
        /// Clears and shows one seat's frame, then fills in its card count, the given heart points
        /// and the queen marker.
        /// </summary>
        public void InitPlayer(HsPlayerState player, int heartsPoints, bool hasQueen, bool immediate = false)
        {
            var frame = GetPlayerFrame(player.Identifier);
            frame.ClearFrame(immediate);
            frame.Show(immediate);
            frame.ShowCardCount(9, immediate);
            frame.ShowPoints(heartsPoints, immediate);
            frame.ShowQos(hasQueen, immediate);
        }

        public void HideFrames(bool immediate = false)
        {
            foreach (var frame in _playerFrames)
            {
                frame.Hide(immediate);
            }
        }
        
        /// <summary>
        /// Maps seat to screen side: South bottom, West left, North top, East right. Any other
        /// value throws ArgumentOutOfRangeException.
        /// </summary>
        private HeartsPlayerFrame GetPlayerFrame(HsPlayerId playerId)
        {
            return playerId switch
            {
                HsPlayerId.South => bottomFrame,
                HsPlayerId.West => leftFrame,
                HsPlayerId.North => topFrame,
                HsPlayerId.East => rightFrame,
                _ => throw new ArgumentOutOfRangeException(nameof(playerId), playerId, null)
            };
        }

        /// <summary>
        /// Time after the discard display until every staggered collect effect has started. With
        /// the default fields and two special cards: 0.5 + 0.05 × 2 = 0.6 seconds. It only reflects
        /// the current trick after TrickComplete has counted its cards.
        /// </summary>
        public float TotalTrickResolutionTime
        {
            get
            {
                var time = _pauseAfterDiscardTime;
                time += _delayBetweenCollects * _currentTrickCollectCount;
                return time;
            }
        }

        /// <summary>
        /// trick.Winner must hold a value, since .Value on an empty nullable throws
        /// InvalidOperationException. Only Spade3 and Heart1 get an effect; every other card is
        /// skipped.
        /// </summary>
        public void TrickComplete(HsTrick trick, float displayTime)
        {
            _discardTime = displayTime;
            _currentTrickCollectCount = 0;
            var playerId = trick.Winner.Value;
            foreach (var card in trick.Cards)
            {
                if (card.CardId is HsCardId.Spade3 or HsCardId.Heart1)
                {
                    var frame = GetPlayerFrame(playerId);
                    var tween = GameObject.Instantiate(_spadeCollect, transform);
                    // Absolute deadline for this card's banner: now + display time + pause +
                    // stagger. With display 1 and the default fields, the first special card gets
                    // now + 1.5 and the second gets now + 1.55.
                    var trickEndTime =
                        Time.time + _discardTime + _pauseAfterDiscardTime + _delayBetweenCollects * _currentTrickCollectCount;
                    tween.GetComponent<CardTrickResolutionFx>()
                        .Setup(_discardTime, playerId, card.CardId, trick.Cards, frame.CardArea);
                    // Incremented after the deadline is taken, so the first special card has no
                    // stagger.
                    _currentTrickCollectCount++;
                    // Registered through SetEvents and called when the effect raises its event. It
                    // estimates when the banner would start and compares that with the trick
                    // deadline to choose between animating the banner and dropping the discard
                    // transition.
                    void ReparentSpadeCollect()
                    {
                        var disappearStartTime = GetDisappearStartTime(tween);
                        var totalAnimationTime = GetTotalAnimationTime(tween);
                        // Time left after the first active Out event. For example, Out events at
                        // 0.4 and 1.2 give 1.2 - 0.4 = 0.8 seconds.
                        var remainingAnimationTime = totalAnimationTime - disappearStartTime;
                        var bannerStartTime = Time.time + remainingAnimationTime;
                        var bannerDeadline = trickEndTime;
                        if (bannerStartTime < bannerDeadline)
                        {
                            var timeUntilNextTrick = bannerDeadline - bannerStartTime;
                            tween.transform.SetParent(frame.DiscardedCardsArea);
                            // Takes 80% of one collect delay off the window. A 0.5 second window
                            // with the default 0.05 delay leaves 0.46.
                            var timeUntilEndOfTrick = timeUntilNextTrick - (_delayBetweenCollects * 0.8f);
                            var banner = tween.GetComponentInChildren<PlayerNameBanner>(true);
                            banner.Setup(frame.name, card.CardId);

                            // The banner lasts at least 1 second for Heart1 and 0.5 for Spade3,
                            // and longer if the remaining trick window is longer.
                            var minBannerTime = card.CardId == HsCardId.Heart1 ? 1f : 0.5f;
                            var bannerTime = Mathf.Max(minBannerTime, timeUntilEndOfTrick);
                            var swingTransform = banner.transform.parent.GetChild(0);
                            var angle = swingTransform.eulerAngles;
                            // image_rotation_sign is a local function declared further down; C#
                            // allows calling it before its declaration. The swing start is tilted
                            // 35 degrees about z, against that sign.
                            var angleVector = Vector3.forward * image_rotation_sign();
                            angle += angleVector * -35;
                            
                            // move banner off screen
                            var startPosition = banner.transform.position;
                            var endPosition = startPosition;
                            var banner_travel_distance = banner.Width + swingTransform.GetComponent<RectTransform>().rect.width * .95f;
                            // For any nonzero travel distance the distance cancels, leaving PI /
                            // (30 × Deg2Rad) = 6. The side branches below therefore set the start
                            // angle to 90 ∓ 6 × Rad2Deg.
                            var extraRadians = Mathf.PI * banner_travel_distance / (30 * Mathf.Deg2Rad * banner_travel_distance);
                            // East: the banner travels left by its width plus 95% of the swing
                            // rect, and down a quarter of its height. The swing origin shifts left
                            // by one banner width and the sway shrinks to 60%.
                            if (frame.PlayerState.Identifier == HsPlayerId.East)
                            {
                                endPosition += -banner.transform.right * (banner.Width + swingTransform.GetComponent<RectTransform>().rect.width * .95f);
                                endPosition += Vector3.down * (banner.Height / 4);
                                angleVector *= .6f;
                                swingTransform.position += -swingTransform.right * banner.Width;
                                // increase the horizontal radius of the pendulum to span the screen
                                swingTransform.GetComponent<PositionalPendulum>().curve_size.x = (banner.Width + swingTransform.GetComponent<RectTransform>().rect.width) / 2f;
                                // adjust pendulum start angle to move the elements to the same height in a linear descent
                                swingTransform.GetComponent<PositionalPendulum>().start_angle = 90 - extraRadians * Mathf.Rad2Deg;
                            }
                            else if (frame.PlayerState.Identifier == HsPlayerId.West)
                            {
                                // West mirrors East, travelling and shifting to the right, with
                                // the start angle on the other side of 90.
                                endPosition += banner.transform.right * (banner.Width + swingTransform.GetComponent<RectTransform>().rect.width * .95f);
                                endPosition += Vector3.down * (banner.Height / 4);
                                angleVector *= .6f;
                                swingTransform.position += swingTransform.right * banner.Width;
                                // increase the horizontal radius of the pendulum to span the screen
                                swingTransform.GetComponent<PositionalPendulum>().curve_size.x = (banner.Width + swingTransform.GetComponent<RectTransform>().rect.width) / 2f;
                                // adjust pendulum start angle to move the elements to the same height in a linear descent
                                swingTransform.GetComponent<PositionalPendulum>().start_angle = 90 + extraRadians * Mathf.Rad2Deg;
                            }
                            else
                            {
                                // Top and bottom seats do not travel sideways; the banner drops a
                                // quarter of its height plus 300 units. North also reverses the
                                // sway direction.
                                if (frame.PlayerState.Identifier == HsPlayerId.North)
                                {
                                    angleVector *= -1;
                                }
                                endPosition += Vector3.down * (banner.Height / 4 + 300f);
                            }
                            
                            // The rotational swing runs for 80% of the banner time.
                            RotationalPendulum.newInstance(bannerTime * .8f, angle).apply_to(swingTransform.gameObject);
                            // Speed needed to cover the whole displacement in 40% of the banner
                            // time. For example, 600 units over a 1 second banner gives 600 / 0.4
                            // = 1500 units per second.
                            var velocity = (endPosition - startPosition) / (0.4f * bannerTime);

                            var positional_pendulum = banner.transform.gameObject.AddComponent<PositionalPendulum>();
                            positional_pendulum.setup(bannerTime, velocity, angleVector * 15);

                            // Starts at +1, flips for East or North, then flips again for Spade3.
                            // East with Spade3 gives +1; East with Heart1 gives -1.
                            int image_rotation_sign()
                            {
                                var rotation_sign = 1;
                                if (frame.PlayerState.Identifier == HsPlayerId.East || frame.PlayerState.Identifier == HsPlayerId.North)
                                {
                                    rotation_sign *= -1;
                                }

                                if (card.CardId == HsCardId.Spade3)
                                {
                                    rotation_sign *= -1;
                                }

                                return rotation_sign;
                            }
                            
                        }
                        else
                        {
                            // The banner would start after the deadline, so only the frame's
                            // discard transition object is destroyed and the effect is parented
                            // under the discard area.
                            GameObject.Destroy(frame.DiscardTransition.gameObject);
                            tween.transform.SetParent(frame.DiscardedCardsArea);
                        }
                    }

                    // The callback is registered before Play, so it is already attached when
                    // playback starts.
                    tween.SetEvents(ReparentSpadeCollect);
                    tween.Play();
                }
            }
        }

        public void OnPlayerWonCard(HsPlayerId playerId, HsCardId cardId, Vector3 cardPos)
        {
            // Queen and Heart1 freeze the game clock through Time.timeScale. The clock is restored
            // and the effect played after twice the round-point delay; every other card plays at
            // once.
            if (cardId is HsCardId.HeartQ or HsCardId.Heart1)
            {
                Time.timeScale = 0f;
                transform.InvokeAfterDelay(_delayBetweenRoundPoints * 2, () =>
                {
                    Time.timeScale = 1f;
                    DoPlayerWonPointCard(playerId, cardId, cardPos);
                });
            }
            else
            {
                DoPlayerWonPointCard(playerId, cardId, cardPos);
            }
        }

        public void ClearRoundPoints()
        {
            foreach (var frame in _playerFrames)
            {
                frame.ClearPoints();
            }
        }

        /// <summary>
        /// For each score row, the seat's stored heart effects are replayed one round-point delay
        /// out. Then either the queen transition plays and its event builds the score sequence, or
        /// the sequence starts at once. The moon-shooting seat waits _preMoonshotResultsPause
        /// first, and its score goes from the negated pre-moon total to 0. totalTime adds up delays
        /// and animation times, including additions made later from callbacks.
        /// </summary>
        public float FinishRoundPoints(HsScoreTable table, HsPlayerId? moonShotPlayer)
        {
            var totalTime = 0f;
            Vector3[] smallScatter = {
                new Vector3(0, 800, 0),
                new Vector3(100, 800, 0),
                new Vector3(-100, 800, 0),
                new Vector3(50, 600, 0),
                new Vector3(-50, 600, 0)
            };

            foreach (var row in table.Rows)
            {
                var frame = GetPlayerFrame(row.Player);
                // Both this seat's fx record and its queen transition are looked up by the row's
                // seat, so every closure below uses that seat's objects.
                var playerFx = _playerRoundPointFx[(int)row.Player];
                var qosTransition = playerFx.Qos;

                if (row.Player == moonShotPlayer)
                {
                    transform.InvokeAfterDelay(_preMoonshotResultsPause, () =>
                    {
                        // Share of stored hearts replayed for the moon shooter. With the defaults
                        // 0.5 and 0.3: 1 - 0.5 / (0.5 + 1.5) = 0.75, so 8 stored hearts give
                        // RoundToInt(6) = 6 replays.
                        var percentage = 1 - (_preMoonshotResultsPause / (_preMoonshotResultsPause + _delayBetweenRoundPoints * 5));
                        for (var i = 0; i < Mathf.RoundToInt(Mathf.Lerp(0, playerFx.Hearts.Count, percentage)); i++)
                        {
                            var heartFx = playerFx.Hearts[i];
                            MonoUtil.PerformAfterDelay(this, _delayBetweenRoundPoints, () => heartFx.Play());
                            totalTime += _delayBetweenRoundPoints;
                        }

                        // Cleared inside the delayed callback, after the loop has read the list.
                        playerFx.Hearts.Clear();
                    });
                }
                else
                {
                    foreach (var heartFx in playerFx.Hearts)
                    {
                        MonoUtil.PerformAfterDelay(this, _delayBetweenRoundPoints, () => heartFx.Play());
                        totalTime += _delayBetweenRoundPoints;
                    }

                    // This list is cleared here for players who did not shoot the moon. The
                    // moonshot player's list is cleared after its replay.
                    playerFx.Hearts.Clear();
                }
                
                if (row.Qos)
                {
                    // Adds the queen transition's time after its first Out event to totalTime. It
                    // runs when the score sequence starts playing.
                    void ComputeTime()
                    {
                        var disappearStartTime = GetDisappearStartTime(qosTransition);
                        var totalAnimationTime = GetTotalAnimationTime(qosTransition);
                        var remainingAnimationTime = totalAnimationTime - disappearStartTime;
                        totalTime += remainingAnimationTime;
                    }

                    // Moon shooter: the queen waits the pre-moonshot pause. On its event, the
                    // sequence waits 1 second, shows points from minus the pre-moon total to 0,
                    // waits 1 second, then lerps the display to 0 over 1 second.
                    if (row.Player == moonShotPlayer)
                    {
                        
                        transform.InvokeAfterDelay(_preMoonshotResultsPause, () =>
                        {
                            qosTransition.Play();
                            void CreateSequence()
                            {

                                DOTween.Sequence()
                                    .AppendInterval(1f)
                                    .AppendCallback(() => frame.ShowPoints(previousPoints: -(int)table.TotalBeforeShootTheMoon(moonShotPlayer.Value), resultPoints: 0))
                                    .AppendInterval(1f)
                                    .Play()
                                    .OnPlay(() => ComputeTime())
                                    .OnComplete(() => frame.LerpPoints(0, 1f));
                            }
                            
                            qosTransition.SetEvents(CreateSequence);
                        
                        });
                    }
                    else
                    {
                        // Other queen holder: the queen plays now, and on its event the score
                        // moves from the frame's last points to the row total.
                        qosTransition.Play();
                        void CreateSequence()
                        {
                            // LastPoints is read when the sequence is built, before ShowPoints
                            // replaces the shown value.
                            var lastPoints = frame.LastPoints;

                            DOTween.Sequence()
                                .AppendInterval(1f)
                                .AppendCallback(() => frame.ShowPoints(previousPoints: lastPoints, resultPoints: row.Total))
                                .AppendInterval(1f)
                                .Play()
                                .OnPlay(() => ComputeTime())
                                .OnComplete(() => frame.LerpPoints(row.Total, 1f));
                        }
                        
                        qosTransition.SetEvents(CreateSequence);
                    }

                    
                }
                else
                {
                    // No queen for this seat: the score sequence starts immediately and adds the
                    // frame's PointDisplayTime to totalTime.
                    void CreateSequence()
                    {
                        var lastPoints = frame.LastPoints;
                        DOTween.Sequence()
                            .AppendInterval(1f)
                            .AppendCallback(() => frame.ShowPoints(previousPoints: lastPoints, resultPoints: row.Total))
                            .AppendInterval(1f)
                            .Play()
                            .OnPlay(() => totalTime += frame.PointDisplayTime)
                            .OnComplete(() => frame.LerpPoints(row.Total, 1f));
                    }

                    CreateSequence();
                }
            }
            return totalTime;
        }

        /// <returns>The scene 'time' that the round point resolution will take in seconds</returns>
        public float ShowRoundPoints(HsGame game)
        {
            // Starts the round animation. The duration returned is the sum of each row frame's
            // PointDisplayTime.
            FinishRoundPoints(game.ScoreTable, game.MoonShotPlayerId);
            var totalAnimationTime = 0f;
            foreach (var row in game.ScoreTable.Rows)
            {
                totalAnimationTime += GetPlayerFrame(row.Player).PointDisplayTime;
            }

            return totalAnimationTime;
        }

        private void Awake()
        {
            // Frame order here sets the order in which HideFrames and ClearRoundPoints visit the
            // frames.
            _playerFrames = new[] { bottomFrame, leftFrame, topFrame, rightFrame };
            _heartCollectPool = new Pool<JTransition>(_heartCollectPrefab, 4, 4);
        }

        private void Start()
        {
            HideFrames(immediate: true);
        }

        /// <summary>
        /// Takes a pooled collect effect at the winner's heart area. Its release and deactivation
        /// are scheduled from the effect's own animation time, and the frame's point blink starts
        /// at the first Out event. Heart1 and Heart13 also get a swinging point banner on the
        /// frame. Other cards store the effect for round replay and move the trick card down.
        /// </summary>
        private void DoPlayerWonPointCard(HsPlayerId playerId, HsCardId cardId, Vector3 cardPos)
        {
            var frame = GetPlayerFrame(playerId);
            var playerFx = _playerRoundPointFx[(int)playerId];
            // Pooled effects are released at the end of the animation. The release deactivates
            // them, which also stops the timer that would deactivate them one second later.
            var heartFx = _heartCollectPool.Get(frame.HeartCollectArea);
            var playPointTransition = frame.BlinkPointTransition(immediate: false);
            void DoPlayPointTransition() => playPointTransition.Play();
            if (cardId is HsCardId.Heart1 or HsCardId.Heart13)
            {
                int banner_move_direction;
                Quaternion banner_rotation_adjustment;
                Vector2 horizontal_origin_scale;
                Vector2 origin_scale;
                    
                // Picks banner swing direction, rotation and child scales by seat. East and West
                // turn the swing 85 degrees about z with opposite directions. North swings -1 and
                // South +1, unrotated, so the horizontal scale's x is 1 for North and 0 for South.
                switch (playerId)
                {
                    case HsPlayerId.East:
                        banner_move_direction = -1;
                        banner_rotation_adjustment = Quaternion.Euler(new Vector3(0, 0, 85));
                        horizontal_origin_scale = new Vector2(0, .5f);
                        origin_scale = new Vector2(.5f, 0);
                        break;
                    case HsPlayerId.West:
                        banner_move_direction = 1;
                        banner_rotation_adjustment = Quaternion.Euler(new Vector3(0, 0, 85));
                        horizontal_origin_scale = new Vector2(1, .5f);
                        origin_scale = new Vector2(.5f, 0);
                        break;
                    default:
                        banner_move_direction = playerId == HsPlayerId.North ? -1 : 1;
                        banner_rotation_adjustment = Quaternion.identity;
                        horizontal_origin_scale = new Vector2(banner_move_direction >= 1 ? 0 : 1, .5f);
                        origin_scale = new Vector2(.5f, 0);
                        break;
                }
                
                heartFx.Setup(frame.HeartCollectArea.position, hideCards: true);
                heartFx.transform.GetChild(0).localScale = origin_scale;
                heartFx.gameObject.SetActive(true);
                
                var time = GetTotalAnimationTime(heartFx);
                var disappearStartTime = GetDisappearStartTime(heartFx);
                // 0.2 seconds before the effect's end, its first child switches from the starting
                // scale to the horizontal one.
                MonoUtil.PerformAfterDelay(heartFx.transform, time - 0.2f, () => heartFx.transform.GetChild(0).localScale = horizontal_origin_scale);
                
                MonoUtil.PerformAfterDelay(heartFx.transform, time + 1f, () => heartFx.gameObject.SetActive(false));
                MonoUtil.PerformAfterDelay(heartFx.transform, disappearStartTime, DoPlayPointTransition);
                MonoUtil.PerformAfterDelay(heartFx.transform, time, () => _heartCollectPool.Release(heartFx));
                
                // The won card is found on the card perimeter at cardPos. It slides down by the
                // scatter distance over one round-point delay and fades to white after 0.6
                // seconds, over 0.6 seconds.
                var heart = HeartsCardPerimeter.Instance.GetCardAt(cardPos);
                
                var hsCard = heart.GetComponent<HeartsCard>();
                var tween = hsCard.DoTransform(cardPos + Vector3.down * _scatterDistance, _delayBetweenRoundPoints);
                var delay = 0.6f;
                heart.transform.InvokeAfterDelay(delay, () => hsCard.DoColor(Color.white, delay));
                // The frame's last child is taken as its point banner. After 0.6 seconds a
                // completion hook is attached to the card move; it shows the banner and swings its
                // first child by 40 degrees for 15% of the effect time.
                var frame_point_banner = frame.transform.GetChild(frame.transform.childCount - 1).gameObject;
                MonoUtil.PerformAfterDelay(heartFx.transform, delay, () => tween.OnComplete(
                    () =>
                    {
                        frame_point_banner.SetActive(true);
                        var frame_heart_point_banner_pendulum = frame_point_banner.transform.GetChild(0);
                        var banner_pendulum = RotationalPendulum.newInstance(time * .15f, banner_rotation_adjustment * Vector3.forward * 40 * banner_move_direction);
                        banner_pendulum.apply_to(frame_heart_point_banner_pendulum.gameObject);
                    }
                    ));
            }
            else
            {
                // Starts 20 units above the heart area, plus 75 more on left and right frames.
                var position = frame.HeartCollectArea.position;
                position += Vector3.up * 20;
                position += frame.IsLeftOrRightFrame? new Vector3(0, 75) : new Vector3(0, 0);
                heartFx.Setup(position, hideCards: false);
                heartFx.gameObject.SetActive(true);
                var time = GetTotalAnimationTime(heartFx);
                var disappearStartTime = GetDisappearStartTime(heartFx);
                MonoUtil.PerformAfterDelay(heartFx.transform, time + 1f, () => heartFx.gameObject.SetActive(false));
                MonoUtil.PerformAfterDelay(heartFx.transform, disappearStartTime, DoPlayPointTransition);
                MonoUtil.PerformAfterDelay(heartFx.transform, time, () => _heartCollectPool.Release(heartFx));
            
                // Stored so FinishRoundPoints can replay this effect when the round ends.
                playerFx.Hearts.Add(heartFx);
                
                // The trick card eases down by the scatter distance and turns white after 0.4
                // seconds. When the move completes it is shown again through the perimeter.
                var card = TrickCardPerimeter.Instance.GetCardAt(cardPos);
                var tween = card.DoTransform(cardPos + Vector3.down * _scatterDistance, _delayBetweenRoundPoints)
                    .SetEase(Ease.InOutQuad);
                var delay = 0.4f;
                card.transform.InvokeAfterDelay(delay, () => card.DoColor(Color.white, _delayBetweenRoundPoints));
                MonoUtil.PerformAfterDelay(heartFx.transform, delay, () => tween.OnComplete(() => TrickCardPerimeter.Instance.ShowCard(card)));
            }
        }

        /// <summary>
        /// Earliest time among active Out events on the components under the transition's first
        /// child, or 0 when there are none. For example, Out events at 0.8 and 0.5 give 0.5.
        /// </summary>
        private float GetDisappearStartTime(JTransition transition)
        {
            var summaryFx = transition.transform.GetChild(0);

            var animationStartTime = float.MaxValue;
            foreach (Transform fx in summaryFx)
            {
                foreach (var animationEvent in fx.GetComponent<JTransition>().TransitionEvents)
                {
                    if (animationEvent.gameObject.activeInHierarchy && animationEvent.Transition == JTransition.TransitionType.Out)
                    {
                        animationStartTime = Mathf.Min(animationStartTime, animationEvent.Time);
                    }
                }
            }

            if (animationStartTime == float.MaxValue)
            {
                animationStartTime = 0f;
            }

            return animationStartTime;
        }

        /// <summary>
        /// Latest time among the same active Out events, or 0 when there are none. In and other
        /// event types never count.
        /// </summary>
        private float GetTotalAnimationTime(JTransition transition)
        {
            var summaryFx = transition.transform.GetChild(0);

            var maxTime = 0f;
            foreach (Transform fx in summaryFx)
            {
                foreach (var animationEvent in fx.GetComponent<JTransition>().TransitionEvents)
                {
                    if (animationEvent.gameObject.activeInHierarchy && animationEvent.Transition == JTransition.TransitionType.Out)
                    {
                        maxTime = Mathf.Max(maxTime, animationEvent.Time);
                    }
                }
            }

            return maxTime;
        }
    }
}
