/*
 * Callback contract from the level view: haptic feedback, level finished, tiles solved, and
 * UsePowerCo, an IEnumerator to run as a coroutine for a PowerView.
 */
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
    [Il2CppDummyDll.Token(Token = "0x200056B")]
    interface LevelViewHandler
    {
        [Il2CppDummyDll.Token(Token = "0x6002219")]
        void HapticFeedback();

        [Il2CppDummyDll.Token(Token = "0x600221A")]
        void OnLevelFinished(Model.Level level);

        [Il2CppDummyDll.Token(Token = "0x600221B")]
        void TilesSolved();

        [Il2CppDummyDll.Token(Token = "0x600221C")]
        System.Collections.IEnumerator UsePowerCo(Powers.PowerView powerView);
    }
}
