using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Caches the togglers once and re-runs them under a given parent only when the dark mode
    /// setting differs from the last reapply; the first call always applies.
    /// </summary>
    public class DarkModeReapplier
    {
        private bool? lastDarkModeAppliedVal;
        private DarkModeToggler[] darkModeTogglers;

        public void OnAwake()
        {
            if (darkModeTogglers == null)
                darkModeTogglers = Object.FindObjectsOfType<DarkModeToggler>(true);
        }

        public void SetDarkModeTogglers(DarkModeToggler[] togglers)
        {
            this.darkModeTogglers = togglers;
        }

        /// <param name="parent">Only DarkModeTogglers that are a child (or grand-child, etc...) of this component will be applied</param>
        public void Reapply(Component parent)
        {
            bool currentSetting = MMS_DarkMode.darkMode;

            // Null means nothing has been applied yet, so the first Reapply never returns early.
            if (lastDarkModeAppliedVal != null && lastDarkModeAppliedVal.Value == currentSetting)
            {
                // No need to reapply, we are in the same mode as last time
                return;
            }

            // Dark Mode Setting Changed Since Last Reapply - Must be reapplied
            lastDarkModeAppliedVal = currentSetting;

            // Covers Reapply being called before OnAwake; a list passed to SetDarkModeTogglers is
            // kept and never replaced by a scene search.
            if (darkModeTogglers == null) OnAwake();

            // Have to do this the manual way because can't rely on Transform.parent, due to reparenting dynamic objects.
            foreach (DarkModeToggler darkModeToggler in darkModeTogglers)
            {
                var togglerTransform = darkModeToggler.transform;
                // Walks up to the root, so a toggler whose transform is the parent itself is also
                // applied.
                while (togglerTransform != null)
                {
                    if (togglerTransform == parent.transform)
                    {
                        darkModeToggler.Apply();
                        break;
                    }

                    togglerTransform = togglerTransform.parent;
                }
            }
        }
    }
}
