/*
 * Popup view that, on Awake, lets its reapplier collect DarkModeTogglers and, on every Open,
 * reapplies dark mode to those beneath this view; with no reapplier assigned, both steps do
 * nothing.
 */
using CalveNor.Shared.ObvaLix;

namespace CalveNor.SyviRex
{
    internal class DarkModeSupportingPopupView : ObvaLixPopupView
    {
        protected DarkModeReapplier darkModeReapplier;

        internal override void Open()
        {
            base.Open();

            ReapplyDarkModeSetting();
        }

        public void ReapplyDarkModeSetting()
        {
            darkModeReapplier?.Reapply(this);
        }

        protected virtual bool AvoidFirstReapplyIfNotNecessary => false;

        internal override void Awake()
        {
            base.Awake();

            darkModeReapplier?.OnAwake();
        }
    }
}
