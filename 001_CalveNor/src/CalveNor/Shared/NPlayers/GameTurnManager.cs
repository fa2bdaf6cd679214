/*
 * Scene-wide singleton that shows whose turn it is by switching one turn banner at a time. Awake
 * replaces any earlier manager by destroying that manager's GameObject, and tells each banner in
 * the inspector-filled map which player it belongs to. ChangeTurn and ChangeTeamTurn both hide the
 * banner shown last before showing the new one. SetLeftHanded moves each banner's first child to
 * the left or right.
 */
using QuaroZo.SerializableDictionary;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    public class GameTurnManager : MonoBehaviour
    {
        public static GameTurnManager Instance;

        [Header("Turn Configuration")]
        [SerializeField] bool _hideTurnMessage;
        [SerializeField] float _hideTurnMessageAfterSeconds;
        [SerializeField] float _turnObjectScale;
        [Header("Players")]
        [SerializeField] SerializableDictionary<Player, GameTurnView> _playerTurnObjects;

        GameTurnView _currentPlayerTurn;

        private void Awake()
        {
            if (Instance != null && Instance != this)
                Destroy(Instance.gameObject);

            Instance = this;

            foreach (var turnObject in _playerTurnObjects)
            {
                // The map key overrides whatever player value the view had serialized, so the
                // assignment only needs to be right in the dictionary.
                turnObject.Value.player = turnObject.Key;
            }
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the field, so a manager that was already
            // replaced cannot wipe out its successor when it is destroyed.
            if (Instance == this)
                Instance = null;
        }

        public void ChangeTurn(Player playerTurn)
        {
            if (_currentPlayerTurn != null)
                _currentPlayerTurn.Hide();

            if (_playerTurnObjects.ContainsKey(playerTurn))
            {
                _currentPlayerTurn = _playerTurnObjects[playerTurn];
                _currentPlayerTurn.Show();
            }
            else
            {
                // A player with no entry leaves no banner showing, and the next change has nothing
                // to hide.
                _currentPlayerTurn = null;
            }
        }

        public void ChangeTeamTurn(Player teamTurn)
        {
            if (_currentPlayerTurn != null)
                _currentPlayerTurn.Hide();

            // Each team shares one banner: Red and Yellow both show Red's banner, and Blue and
            // Green both show Blue's. Any other value shows none.
            if (teamTurn == Player.Red || teamTurn == Player.Yellow)
            {
                _currentPlayerTurn = _playerTurnObjects[Player.Red];
                _currentPlayerTurn.Show();
            }
            else if (teamTurn == Player.Blue || teamTurn == Player.Green)
            {
                _currentPlayerTurn = _playerTurnObjects[Player.Blue];
                _currentPlayerTurn.Show();
            }
            else
            {
                _currentPlayerTurn = null;
            }
        }

        public void SetLeftHanded(bool redLeftHanded, bool blueLeftHanded)
        {
            Transform turnRootRed = _playerTurnObjects[Player.Red].transform.GetChild(0);
            Transform turnRootYellow = _playerTurnObjects[Player.Yellow].transform.GetChild(0);

            Transform turnRootBlue = _playerTurnObjects[Player.Blue].transform.GetChild(0);
            Transform turnRootGreen = _playerTurnObjects[Player.Green].transform.GetChild(0);

            // Each banner's first child moves 4000 local units left or right. Yellow follows the
            // red flag and Green follows the blue one, so team-mates always end up on the same
            // side. Each banner needs at least one child.
            turnRootRed.localPosition = redLeftHanded ? Vector3.left * 4000f : Vector3.right * 4000f;
            turnRootYellow.localPosition = redLeftHanded ? Vector3.left * 4000f : Vector3.right * 4000f;

            turnRootBlue.localPosition = blueLeftHanded ? Vector3.left * 4000f : Vector3.right * 4000f;
            turnRootGreen.localPosition = blueLeftHanded ? Vector3.left * 4000f : Vector3.right * 4000f;
        }
    }
}
