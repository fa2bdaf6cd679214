/*
 * Holds the EventoWrapped slots a Bottone fires: OnTap invokes onTap and logs any exception with
 * the button's and parent's names, and a non-null onLongPress is what enables long-press timing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NaughtyAttributes;

public partial class Bottone : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler, IPointerUpHandler {
    [System.Serializable]
    public class Callback {
        public EventoWrapped onTap;
        public EventoWrapped onLongPress;
        public EventoWrapped onPress;
        public EventoWrapped onKeep;
        public EventoWrapped onRelease;
        public EventoWrapped onExit;
        public EventoWrapped onBeginDrag;
        public EventoWrapped onDrag;
        public EventoWrapped onEndDrag;
        public EventoWrapped onAttiva;
        public EventoWrapped onDisattiva;
    }    
}
