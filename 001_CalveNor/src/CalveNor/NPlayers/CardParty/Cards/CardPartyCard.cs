/*
 * Draws one card-party card by turning its child visual groups on or off and tinting them from the
 * card data and the shared settings. It also plays the wild-suit pick animation. Initialize must
 * run before AnimateWildSelection or InitWild, because both read _partySettings and only
 * Initialize stores it. The controller calls Initialize again on the same instance after a wild
 * suit is chosen, so one object is reconfigured rather than replaced.
 */
using System;
using DG.Tweening;
using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

namespace CalveNor.NPlayers.CardParty.Cards
{
   public partial class CardPartyCard : SceneCard<CpCard>
   {
      /// <summary>
      /// Backs the SortingOrder property, so a draw order set through the base card class lands on
      /// this group.
      /// </summary>
      public SortingGroup CardSortingGroup;

      public SpriteRenderer SuitColor;

      public GameObject RankRoot;
      public TMP_Text RankTop;
      public TMP_Text RankBottom;
      public TMP_Text RankCenter;

      public GameObject ReverseRoot;
      public SpriteRenderer ReverseCenter;

      public GameObject SkipRoot;
      public SpriteRenderer SkipCenter;
      public SpriteRenderer SkipSlash;
      public SpriteRenderer SkipTopBackground;
      public SpriteRenderer SkipBottomBackground;

      public GameObject Take2Root;
      public TMP_Text Take2Center;

      public GameObject Take4Root;
      public TMP_Text Take4Center;

      public GameObject WildRoot;
      public SpriteRenderer[] WildBackgrounds;
      public SpriteRenderer WildRedRenderer;
      public SpriteRenderer WildGreenRenderer;
      public SpriteRenderer WildBlueRenderer;
      public SpriteRenderer WildYellowRenderer;

      public GameObject LastCardFx;
      public GameObject SelectColorFx;
      
      /// <summary>
      /// Set only in Initialize; the instruction tints, InitWild and the wild animation all read
      /// FontColor from it.
      /// </summary>
      private CardPartyCardSettings _partySettings;

      public override int CardId => HandledCard.CardId;
      public override int SortingOrder { get => CardSortingGroup.sortingOrder; set => CardSortingGroup.sortingOrder = value; }

      /// <summary>
      /// The settings object is cast, so passing anything other than CardPartyCardSettings throws
      /// InvalidCastException. Each branch turns on one visual root and sets its colours. A hidden
      /// card only turns off the wild root and returns, leaving the other roots as they were.
      /// </summary>
      public override void Initialize(CpCard card, ScriptableObject settings)
      {
         var solitaireSettings = (CardPartyCardSettings)settings;

         base.Initialize(card, solitaireSettings);

         _partySettings = solitaireSettings;

         if (card.IsHidden)
         {
            WildRoot.SetActive(false);
            return;
         }
         
         // This alpha replaces the source alpha, so an opaque colour draws its centre art at 45%
         // opacity.
         const float complementaryAlpha = 0.45f;
         if (card.IsRegularCard)
         {
            var color = card.Suit.GetUnityColor();
            SuitColor.color = color;

            SkipRoot.SetActive(false);
            ReverseRoot.SetActive(false);
            Take2Root.SetActive(false);
            Take4Root.SetActive(false);
            WildRoot.SetActive(false);

            RankRoot.gameObject.SetActive(true);

            // The two corner ranks keep the full suit colour; only the large centre rank is faded.
            color.a = complementaryAlpha;
            RankCenter.color = color;
            
            RankTop.text = card.Rank.GetShorthand();
            RankBottom.text = card.Rank.GetShorthand();
            RankCenter.text = card.Rank.GetShorthand();
            return;
         }

         if (card.Instruction == CpInstruction.SkipTurn)
         {
            var dominant = _partySettings.FontColor;
            // This copy keeps FontColor's own alpha and colours the two backgrounds, while the
            // centre and slash use the faded copy.
            var complementary = _partySettings.FontColor;
            dominant.a = complementaryAlpha;

            SkipRoot.SetActive(true);
            SkipCenter.color = dominant;
            SkipSlash.color = dominant;
            SkipTopBackground.color = complementary;
            SkipBottomBackground.color = complementary;
            
            ReverseRoot.SetActive(false);
            Take2Root.SetActive(false);
            Take4Root.SetActive(false);
            WildRoot.SetActive(false);
         }
         else if (card.Instruction == CpInstruction.SkipPlayerFromTurn)
         {
            // Only the roots are toggled here, so the skip art keeps whatever colours it already
            // had.
            SkipRoot.SetActive(true);
            ReverseRoot.SetActive(false);
            Take2Root.SetActive(false);
            Take4Root.SetActive(false);
            WildRoot.SetActive(false);
         }
         else if (card.Instruction == CpInstruction.Reverse)
         {
            var dominant = _partySettings.FontColor;
            dominant.a = complementaryAlpha;

            SkipRoot.SetActive(false);
            ReverseRoot.SetActive(true);
            ReverseCenter.color = dominant;
            Take2Root.SetActive(false);
            Take4Root.SetActive(false);
            WildRoot.SetActive(false);
         }
         else if (card.Instruction == CpInstruction.ForcePlayerToDrawCards)
         {
            var dominant = _partySettings.FontColor;
            dominant.a = complementaryAlpha;

            SkipRoot.SetActive(false);
            ReverseRoot.SetActive(false);
            Take2Root.SetActive(true);
            Take4Root.SetActive(false);
            Take2Center.color = dominant;
            WildRoot.SetActive(false);
         }
         else if (card.Instruction == CpInstruction.ForcePlayerToDrawCardsAndChooseSuit)
         {
            var dominant = _partySettings.FontColor;
            dominant.a = complementaryAlpha;

            SkipRoot.SetActive(false);
            ReverseRoot.SetActive(false);
            Take2Root.SetActive(false);
            Take4Root.SetActive(true);
            Take4Center.color = dominant;
            WildRoot.SetActive(false);
         }
         else if (card.Instruction == CpInstruction.ChooseSuit)
         {
            InitWild();
         }
      }

      public void ShowLastCardFx(bool shouldShow)
      {
         LastCardFx.SetActive(shouldShow);
      }

      /// <summary>
      /// Returns how many seconds the caller should wait. That is 1 s of fade-in, then 1.5 s of
      /// delayed fade-out, plus 1 s of padding, for a total of 3.5.
      /// </summary>
      public float AnimateWildSelection(CpSuit suit, CpPlayDirection playDirection = CpPlayDirection.Forwards)
      {
         SpriteRenderer curRenderer = GetWildByColor(suit);

         const float complementaryAlpha = 0.45f;
         // Example: a FontColor alpha of 0.8 gives 1.25, clamped to 1; an alpha of 0.3 gives 0.75.
         float bgAlpha = _partySettings.FontColor.a + complementaryAlpha;
         bgAlpha = Mathf.Min(bgAlpha, 1);
         var solidWildBg = new Color(_partySettings.FontColor.r, _partySettings.FontColor.g, _partySettings.FontColor.b, bgAlpha);

         // The highlight is a copy of the chosen suit's renderer with the same position, rotation
         // and parent. Its local scale is then fixed at 1.05, not multiplied.
         SpriteRenderer selectedCloneFx = Instantiate(curRenderer, curRenderer.transform.position, curRenderer.transform.rotation, curRenderer.transform.parent);
         selectedCloneFx.transform.localScale = Vector3.one * 1.05f;
         // The 2.5 s lifetime matches the tween chain of 1 s in, 0.5 s delay and 1 s out, so the
         // clone is removed as the fade-out ends.
         Destroy(selectedCloneFx.gameObject, 1.5f + 1f);

         DOVirtual.Color(solidWildBg.WithA(0), solidWildBg, 1f, SetColor)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
               // Pins the clone at the full colour so the delayed fade-out starts from it.
               selectedCloneFx.color = solidWildBg;
               DOVirtual.Color(solidWildBg, solidWildBg.WithA(0), 1f, SetColor)
                  .SetEase(Ease.InQuad)
                  .SetDelay(0.5f);
            });

         //Push padding with celebration FX.
         return 1f+1.5f+1f;

         // Only the alpha of the tweened colour reaches the clone. Its RGB stays that of the
         // copied renderer until the completion callback assigns the full colour.
         void SetColor(Color c)
         {
            selectedCloneFx.SetAlpha(c.a);
         }
      }

      /// <summary>
      /// Only enables the wild group and paints the backgrounds; it does not turn off the other
      /// instruction roots.
      /// </summary>
      private void InitWild()
      {
         WildRoot.SetActive(true);

         //Set all Background to Wild fonts color
         foreach (SpriteRenderer wildBg in WildBackgrounds)
         {
            wildBg.color = _partySettings.FontColor;
         }
      }
   }
}
