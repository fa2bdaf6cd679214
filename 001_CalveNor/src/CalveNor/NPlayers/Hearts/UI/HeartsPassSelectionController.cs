/*
 * Runs the card-passing step of a Hearts round. It shows a title and rule description, lets the
 * user toggle up to three cards, and raises CardsSelectedEvent when confirmation is pressed.
 * StartPassSelection is a coroutine that subscribes to that event, opens the UI with a rule
 * derived from the recipient, waits for a selection, then sets the recipient and hands it to the
 * callback. When passing is not required, a popup with the round number appears instead, and its
 * continue button raises ContinueEvent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.NPlayers.Hearts.Placements;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.NPlayers.Hearts.UI
{
    public class HeartsPassSelectionController : MonoBehaviour
    {
        public event Action<HsPassCards> CardsSelectedEvent;
        public event Action ContinueEvent;
        
        [SerializeField]
        private HeartsPassSelection passSelection;
        [SerializeField]
        private HeartsUserHand userHand;
        [SerializeField] 
        private JTransition underlay;
        [SerializeField]
        private TMP_Text passSelectionTitleLabel;
        [SerializeField]
        private TMP_Text noPassingTitleLabel;
        [SerializeField]
        private string titleTemplate;
        [SerializeField]
        private TMP_Text passRuleDescriptionLabel;
        [SerializeField]
        private string passLeftDescription;
        [SerializeField]
        private string passRightDescription;
        [SerializeField]
        private string passCrossDescription;
        [SerializeField]
        private JTransition readyToPassUi;
        [SerializeField]
        private JTransition noPassingUi;
        
        /// <summary>
        /// Number of cards currently in passSelection, kept between 0 and 3 by PassCardPressed and
        /// reset by Clear.
        /// </summary>
        private int _activeSelectionCount;
        /// <summary>
        /// Cached on the first popup so later rounds replace the number instead of appending
        /// another one.
        /// </summary>
        private string _noPassingBaseTitle;


        public void StartSelection(HsPassRule passRule, int roundNumber)
        {
            userHand.AutoSizeCardBack = true;
            userHand.AnimateScale = true;
            userHand.SetScale(HeartsUserHand.FarScale, immediate: true);
            underlay.Play();

            // The regex inserts a space before each capital that starts a new word but not before
            // the first character, so "PassLeft" becomes "Pass Left".
            passSelectionTitleLabel.text = string.Format(titleTemplate, Regex.Replace(passRule.ToString(), "((?<=\\p{Ll})\\p{Lu})|((?!\\A)\\p{Lu}(?>\\p{Ll}))", " $0"));
            if (passRule.Equals(HsPassRule.PassLeft))
            {
                passRuleDescriptionLabel.gameObject.SetActive(true);
                passRuleDescriptionLabel.text = passLeftDescription;
            }
            else if (passRule.Equals(HsPassRule.PassRight))
            {
                passRuleDescriptionLabel.gameObject.SetActive(true);
                passRuleDescriptionLabel.text = passRightDescription;
            }
            else if (passRule.Equals(HsPassRule.PassAcross))
            {
                passRuleDescriptionLabel.gameObject.SetActive(true);
                passRuleDescriptionLabel.text = passCrossDescription;
            }
            else
            {
                // Any rule other than left, right or across hides the description label.
                passRuleDescriptionLabel.gameObject.SetActive(false);
            }
            
            passSelectionTitleLabel.gameObject.SetActive(true);
            readyToPassUi.Play();
        }

        // Lets the user choose three cards for the recipient and hands them on once confirmed.
        public System.Collections.IEnumerator StartPassSelection(HsPlayerId recipient, List<HsCardId> hand, bool passingRequired, int roundNumber, Action<HsPassCards> onSelected)
        {
            if (!passingRequired)
            {
                ShowNoPassingPopup(roundNumber);
                yield break;
            }
            // Nullable so the wait can tell "nothing chosen yet" apart from a chosen value. The
            // handler is removed once a selection arrives.
            HsPassCards? selected = null;
            void OnSelected(HsPassCards cards) => selected = cards;
            CardsSelectedEvent += OnSelected;
            // West maps to PassLeft, East to PassRight and any other recipient to PassAcross.
            StartSelection(recipient == HsPlayerId.West ? HsPassRule.PassLeft : recipient == HsPlayerId.East ? HsPassRule.PassRight : HsPassRule.PassAcross, roundNumber);
            yield return new WaitUntil(() => selected.HasValue);
            CardsSelectedEvent -= OnSelected;
            // selected is a nullable value type, so passed is a copy; setting Recipient changes
            // only the value handed to onSelected.
            HsPassCards passed = selected.Value;
            passed.Recipient = recipient;
            onSelected(passed);
        }

        public void ShowNoPassingPopup(int roundNumber)
        {
            // Appends the round number to the label's original text.
            if (_noPassingBaseTitle == null)
            {
                _noPassingBaseTitle = noPassingTitleLabel.text;
            }
            noPassingTitleLabel.text = $"{_noPassingBaseTitle} {roundNumber}";
            
            noPassingUi.Play();
        }

        public void Clear(bool immediate = false)
        {
            // Both paths reset the count and empty the selection. Only the animated path also
            // returns the hand to normal scale and plays the underlay out.
            if (immediate)
            {
                _activeSelectionCount = 0;
                passSelection.Clear();
            }
            else
            {
                _activeSelectionCount = 0;
                passSelection.Clear();
                userHand.SetScale(HeartsUserHand.NormalScale);
                underlay.Out();
            }

            passSelectionTitleLabel.gameObject.SetActive(false);
        }
        
        public void PassCardPressed(HeartsCard card)
        {
            // Pressing a selected card removes it. An unselected card is added only while fewer
            // than three are chosen, so a fourth press is ignored.
            if (passSelection.HasCard(card))
            {
                passSelection.Remove(card);
                _activeSelectionCount--;
            }
            else if (_activeSelectionCount < 3)
            {
                passSelection.Add(card);
                _activeSelectionCount++;
            }

            // Confirmation appears only at exactly three cards. Deselecting one, leaving two,
            // hides it again.
            if (_activeSelectionCount == 3)
            {
                passSelection.ShowConfirmationButton();
            }
            else
            {
                passSelection.HideConfirmationButton();
            }
        }

        public void OnPassConfirmationPressed()
        {
            // Raised before Clear, so listeners get OrderedCards before the selection is emptied.
            CardsSelectedEvent?.Invoke(passSelection.OrderedCards);
            Clear();
        }

        public void OnContinuePressed()
        {
            // Listeners are notified first, then the pass UI is cleared and the no-passing popup
            // is dismissed.
            ContinueEvent?.Invoke();
            Clear();
            noPassingUi.Out();
        }
    }
}
