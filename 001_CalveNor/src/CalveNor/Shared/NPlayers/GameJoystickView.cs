/*
 * Keeps a player's on-screen joystick in step with the game view: Start registers the component
 * with GameView.instance, and ConfigureJoystick shows the joystick only for a player who is
 * playing and is not a bot. Every change of activation also copies the six direction callbacks
 * from the joystick that the game view returns for this player.
 */
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    public class GameJoystickView : MonoBehaviour
    {
        [SerializeField] internal Player player;
        [SerializeField] internal JoystickMobile joystickMobile;

        bool joystickIsActive;

        /// <summary>
        /// GameView.instance must already be set when Start runs; GameView sets it in its Awake.
        /// </summary>
        internal void Start()
        {
            GameView.instance.InitGameJoystickView(this);
        }

        internal void ConfigureJoystick(bool playerIsPlaying, bool playerIsBot)
        {
            if (playerIsPlaying && !playerIsBot)
                SetJoystickActive(true);
            else
                SetJoystickActive(false);
        }

        internal void SetJoystickActive(bool active)
        {
            joystickMobile.gameObject.SetActive(active);
            joystickIsActive = active;
            CopyJoystickEvents(GameView.instance.GetJoystickMobile(player));
        }

        internal void CopyJoystickEvents(JoystickMobile joystickToCopy)
        {
            // The base GameView returns null from GetJoystickMobile, so without an override the
            // existing callbacks stay as they are.
            if (joystickToCopy == null)
                return;

            // Copying onto itself is skipped, since it would only wrap the joystick's own
            // delegates. Each callback becomes a wrapper around the source delegate as it is at
            // this moment, so a later reassignment of the source's fields does not reach this
            // joystick.
            if (joystickMobile != joystickToCopy)
            {
                joystickMobile.onDirectionUpP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionUpP1.Invoke);
                joystickMobile.onDirectionDownP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionDownP1.Invoke);
                joystickMobile.onDirectionLeftP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionLeftP1.Invoke);
                joystickMobile.onDirectionRightP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionRightP1.Invoke);
                joystickMobile.onDirectionUpDownReleaseP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionUpDownReleaseP1.Invoke);
                joystickMobile.onDirectionLeftRightReleaseP1 = new ButtonDelegates.EventSimpleDelegate(joystickToCopy.onDirectionLeftRightReleaseP1.Invoke);
            }
        }
    }
}
