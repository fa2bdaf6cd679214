using Unity.Mathematics;

namespace CalveNor.SyviRex {
    public static class Haptic {
        public static bool useKeyboardTapForLightFeedback = false;
        
        public static void TrulyLightFeedback() {
            #if UNITY_IOS
            UnityEngine.iOS.Device.genericInputEnabled = true;
            if (UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.Unknown) LightFeedback();
            else UnityEngine.iOS.Device.PlayHapticFeedback(UnityEngine.iOS.PredefinedHaptic.Weak);
            #elif UNITY_ANDROID
            UnityEngine.Handheld.Vibrate(); // API is >=26 so idt it's problematic
            #endif
        }
        
        public static void LightFeedback() {
            #if UNITY_IOS
            UnityEngine.iOS.Device.genericInputEnabled = true;
            if (UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.Unknown) MediumFeedback();
            else UnityEngine.iOS.Device.PlayHapticFeedback(UnityEngine.iOS.PredefinedHaptic.Light);
            #elif UNITY_ANDROID
            UnityEngine.Handheld.Vibrate(); // API is >=26 so idt it's problematic
            #else
            UnityEngine.Application.ExternalCall("playTap");
            #endif
        }
        public static void MediumFeedback() {
            #if UNITY_IOS
            UnityEngine.iOS.Device.genericInputEnabled = true;
            if (UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.Unknown) HeavyFeedback();
            else UnityEngine.iOS.Device.PlayHapticFeedback(UnityEngine.iOS.PredefinedHaptic.Medium);
            #elif UNITY_ANDROID
            UnityEngine.Handheld.Vibrate(); // API is >=26 so idt it's problematic
            #else
            UnityEngine.Application.ExternalCall("playTap");
            #endif
        }
        
        public static void HeavyFeedback() {
            #if UNITY_IOS
            UnityEngine.iOS.Device.genericInputEnabled = true;
            UnityEngine.iOS.Device.PlayHapticFeedback(UnityEngine.iOS.PredefinedHaptic.Strong);
            #elif UNITY_ANDROID
            UnityEngine.Handheld.Vibrate(); // API is >=26 so idt it's problematic
            #else
            UnityEngine.Application.ExternalCall("playTap");
            #endif
        }
    }
}
