/*
 * Holds a DarkModeReapplier and gives it its DarkModeTogglers on Awake, either from the serialized
 * list or from a scene-wide search that includes inactive objects. Reapply passes straight
 * through, so only togglers under the given component are applied, and only when the dark mode
 * setting differs from the last one recorded.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public class DarkModeReapplierComponent : MonoBehaviour
    {
        private DarkModeReapplier darkModeReapplier = new DarkModeReapplier();

        [Tooltip("If set this true, it will assume as DarkModeTogglers ran first time, and only run them if darkMode changes - this is nice for performance, but only safe to assume if all are always enabled!")]
        [SerializeField] private bool noteAppliedOnAwake;

        [SerializeField] private bool useHardcodedDarkModeTogglersList;
        [SerializeField] private DarkModeToggler[] darkModeTogglersList;

        public void Awake()
        {
            if (useHardcodedDarkModeTogglersList)
            {
                this.darkModeReapplier.SetDarkModeTogglers(darkModeTogglersList);
            }
            else
            {
                this.darkModeReapplier.OnAwake();
            }

            // Calling Reapply here records the current mode, so later Reapply calls return early
            // until the setting changes.
            if (noteAppliedOnAwake)
            {
                Reapply(this);
            }
        }

        public void Reapply(Component parent)
        {
            this.darkModeReapplier.Reapply(parent);
        }
    }
}
