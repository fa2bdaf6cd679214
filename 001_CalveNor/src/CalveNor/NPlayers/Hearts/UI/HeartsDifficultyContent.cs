/*
 * Shows just the content object that matches the difficulty passed to InitContent.
 */
namespace CalveNor.NPlayers.Hearts.UI
{
    using Core;
    using CalveNor.Shared.NPlayers;
    using UnityEngine;

    public class HeartsDifficultyContent : HeartsPopupContent
    {
        [SerializeField] private GameObject easyContent = null;
        [SerializeField] private GameObject mediumContent = null;
        [SerializeField] private GameObject hardContent = null;

        /// <summary>
        /// Each object's flag follows one comparison, so any other difficulty hides all three.
        /// </summary>
        public override void InitContent(HsGame game, Difficulty difficulty)
        {
            easyContent.SetActive(difficulty == Difficulty.Easy);
            mediumContent.SetActive(difficulty == Difficulty.Medium);
            hardContent.SetActive(difficulty == Difficulty.Hard);
        }
    }
}
