/*
 * Fits this RectTransform's anchors to the screen's safe area. The area is applied in Start and
 * again on any frame where Screen.safeArea differs from the last one applied.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public class KeepInSafeAreaTight : MonoBehaviour
    {
        private RectTransform rectTransform;
        private Rect lastSafeArea;
        
        internal void Awake()
        {
            // Needs a RectTransform on the same object; ApplySafeArea writes through this
            // reference.
            rectTransform = GetComponent<RectTransform>();
        }
		
        internal void Start()
        {
            CheckSafeArea();
        }
        
        internal void Update()
        {                
            if (Screen.safeArea != lastSafeArea)
            {
                CheckSafeArea();
            }
        }
        
        private void CheckSafeArea()
        {
            Rect safeArea = Screen.safeArea;
            lastSafeArea = safeArea;
            ApplySafeArea(safeArea);
        }
            
        private void ApplySafeArea(Rect safeArea)
        {
            var anchorMin = safeArea.position;
            var anchorMax = safeArea.position + safeArea.size;
            // Anchors are fractions of the screen: for a 1080x2400 screen with a safe area
            // starting at y=100 and 2200 tall, anchorMin.y is 100/2400 ≈ 0.042 and anchorMax.y is
            // 2300/2400 ≈ 0.958.
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;
            
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;
        }
    }
}
