/*
 * Turns the JButton's click, press-down and press-up events into Pressed, Tapped and
 * TappedWhenDisabled callbacks that pass this key. Awake must run before any event arrives, since
 * it registers the listeners. Which callback fires depends on jbIsInteractable, a flag separate
 * from the JButton's own interactable state. ResetState is a virtual hook that runs before that
 * check on every press and tap.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.SyviRex
{
    [RequireComponent(typeof(JButton))]
    public class KeyBase : MonoBehaviour
    {
        public Action<KeyBase> Pressed;
        public Action<KeyBase> Tapped;
        public Action<KeyBase> TappedWhenDisabled;
        
        [field: SerializeField] public KeyCode KeyCode { get; private set; }
        [field: SerializeField] public string Text { get; private set; }
        private bool jbIsInteractable;
        public AudioClip keyHitSound;
        public float keyHitPitchRandomVariation;
        public float keyHitPitch;

        // Some keys move several blocks at a time
        // but we only want to move forward 1 block at a time...
        protected bool tempMovedForwards;

        public void SetKey(KeyCode k, string text)
        {
            KeyCode = k;
            Text = text;
        }

        protected virtual void Awake()
        {
            if (TryGetComponent<JButton>(out var button))
            {
                button.onClick.AddListener(OnButtonClick);
                button.onPressedDown.AddListener(OnButtonPress);
                button.onPressedUp.AddListener(OnButtonRelease);
            }
            else
            {
                Debug.LogWarning("Should not set up a key without a JButton component!", this);
            }
            
            // Keys start logically enabled; SetJBInteractable(false) later reroutes taps to
            // TappedWhenDisabled and suppresses Pressed.
            jbIsInteractable = true;
        }

        public void OnButtonClick()
        {
            // Cleared before the tap handlers run, so each click begins with the flag false.
            tempMovedForwards = false;
            OnButtonTap();
        }

        private void OnButtonRelease()
        {
        }

        protected void AdjustMovedForwards(bool moveForwards)
        {
            tempMovedForwards = moveForwards;
        }

        private void OnButtonPress()
        {
            ResetState();
            
            if(!jbIsInteractable)
                return;
            
            if(Pressed != null)
                Pressed(this);
        }
        
        private void OnButtonTap()
        {
            ResetState();
            
            if(jbIsInteractable)
                Tapped?.Invoke(this);
            else
                TappedWhenDisabled?.Invoke(this);
        }
        
        public void SetRaycastingEnabled(bool b)
        {
            if (TryGetComponent<JButton>(out var button)) {
                button.raycastTarget = b;
            }
        }

        /// <summary>
        /// Changes only which callback a tap fires; the JButton keeps receiving input.
        /// SetInteractable below changes the JButton itself.
        /// </summary>
        public void SetJBInteractable(bool interactable) {
            jbIsInteractable = interactable;
        }
        
        public void SetInteractable(bool interactable) {
            if (TryGetComponent<JButton>(out var button)) {
                button.interactable = interactable;
            }
        }

        public virtual void ResetState()
        {
        }

        public override string ToString()
        {
            return "" + KeyCode;
        }

        public string AsString()
        {
            // Drops the first five characters of the enum name, so KeyCode.Alpha1 gives "1"; a
            // name shorter than five characters throws.
            return KeyCode.ToString().Substring(5);
        }
    }
}
