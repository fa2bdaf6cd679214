/*
 * A loading popup type that adds nothing to the ObvaLixPopupView behavior it inherits.
 */
using UnityEngine;

using CalveNor.Shared.ObvaLix;

namespace CalveNor.OfflineGames.Popups
{
    class LoadingPopupView : ObvaLixPopupView
    {
    }
}
