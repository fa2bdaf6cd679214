using System.Collections;
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace CalveNor.TwoPlayers.Memory
{
    /// <summary>
    /// One card on the table. ID holds the value used to pair cards.
    /// </summary>
    public class MemoryCard : MonoBehaviour
    {
        public int ID;
        [SerializeField] Transform shadow;
        [SerializeField] SpriteRenderer picture;
        [SerializeField] GameObject front;
        [SerializeField] GameObject back;
        [SerializeField] public SortingGroup sortingGroup;
        [SerializeField] Transform tf;
        bool animating;
        bool turnedBack;
        /// <summary>
        /// Hidden from the Inspector because it is runtime state.
        /// </summary>
        [HideInInspector] public bool movedOut;
        int UILayer;

        void Start()
        {
            
        }

        void Update()
        {
            
        }

        void OnMouseDown()
        {
            
        }

        public void MoveOut()
        {
            
        }

        /// <summary>
        /// The public entry point. The routine below does the timed work.
        /// </summary>
        public void JoinTable(AnimationCurve curve, float cardTripTime, float angle)
        {
        }

        IEnumerator JoinTableRoutine(AnimationCurve curve, float cardTripTime, float angle)
        {
            return null;
        }

        public void Show()
        {
        }

        /// <summary>
        /// Defaults to a player's pick, so callers that omit the argument count as a person showing
        /// the card.
        /// </summary>
        IEnumerator ShowRoutine(bool chosenByBot = false)
        {
            return null;
        }

        public void Hide()
        {
        }

        IEnumerator HideRoutine()
        {
            return null;
        }

        public string GetIconName()
        {
			return null;
        }

        public void SetPicture(Sprite picture)
        {
            
        }

        /// <summary>
        /// Uses StartCoroutine, so the card's GameObject must be active when this is called.
        /// </summary>
        public void LeaveTable(bool left, Player color, Vector2 scale, Vector2 position)
        {
            StartCoroutine(LeaveTableRoutine(left, color, scale, position));
        }

        IEnumerator LeaveTableRoutine(bool left, Player color, Vector2 scale, Vector2 position)
        {
            yield return null;
        }

        public bool IsPointerOverUIElement()
        {
            return false;
        }

        /// <summary>
        /// Overload that checks an existing raycast result list, so callers can reuse the results
        /// from the static method below.
        /// </summary>
        bool IsPointerOverUIElement(
            List<RaycastResult>
                eventSystemRaysastResults)
        {
	        return false;
        }

        static List<RaycastResult> GetEventSystemRaycastResults()
        {
	        return null;
        }
    }
}
