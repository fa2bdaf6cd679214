using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace CalveNor.SyviRex
{
    public static class MonoBehaviourExtensions
    {
        public static void DoAfterDelay(this MonoBehaviour me, Action callback, float delayInSeconds, bool doInstantlyIfNoDelay = false)
        {
            if (doInstantlyIfNoDelay && delayInSeconds <= 0f)
            { callback?.Invoke(); return; }
            me.StartCoroutine(Routine());
            IEnumerator Routine()
            {
                yield return new WaitForSecondsRealtime(delayInSeconds);
                callback?.Invoke();
            }
        }

        public static void DoAfterDelay(this MonoBehaviour me, float delayInSeconds, Action callback, bool doInstantlyIfNoDelay = false)
        {
            if (doInstantlyIfNoDelay && delayInSeconds <= 0f)
            { callback?.Invoke(); return; }
            me.StartCoroutine(Routine());
            IEnumerator Routine()
            {
                yield return new WaitForSecondsRealtime(delayInSeconds);
                callback?.Invoke();
            }
        }

        public static Coroutine StartCoroutine(this MonoBehaviour me, Action action, float delayInSeconds)
        {
            return me.StartCoroutine(Routine());
            IEnumerator Routine()
            {
                yield return new WaitForSeconds(delayInSeconds);
                action();
            }
        }

        /// <summary>
        /// Stops the coroutine held in the ref, if any, and keeps the new one there.
        /// </summary>
        public static void StopAndStartCoroutine(this MonoBehaviour me, ref Coroutine coroutine, IEnumerator routine)
        {
            if (coroutine != null)
                me.StopCoroutine(coroutine);
            coroutine = me.StartCoroutine(routine);
        }

        public static Vector3 GetLocalPos(this MonoBehaviour me) => me.transform.localPosition;

        public static Vector3 GetWorldPos(this MonoBehaviour me) => me.transform.position;

        /// <summary>
        /// Orients x axis in direction of the parameter passed in.
        /// </summary>
        public static void FaceDir(this MonoBehaviour obj, Vector2 dir)
        {
            float angle = Vector2.SignedAngle(Vector2.right, dir);
            obj.transform.localEulerAngles = angle * Vector3.forward;
        }

        /// <summary>
        ///  Orients x axis in direction of the parameter passed in.
        /// </summary>
        public static void FaceDir(this MonoBehaviour obj, Vector3 dir)
        {
            float angle = Vector2.SignedAngle(Vector2.right, dir);
            obj.transform.localEulerAngles = angle * Vector3.forward;
        }

        public static void SetSortingOrder(this MonoBehaviour obj, int sortingOrderValue)
        {
            obj.GetComponent<Renderer>().sortingOrder = sortingOrderValue;
        }

        public static void DoHeavyHaptic(this MonoBehaviour obj, float delay = 0f)
        {
            obj.DoAfterDelay(() =>
            {
                #if HAS_HAPTIC_FEEBACK
                if (TapticPlugin.TapticManager.IsAHAPSupported())
                    TapticPlugin.TapticManager.AhapImpact(TapticPlugin.ImpactStyle.Heavy);
                #endif
            }, delay);
        }

        public static void DoMediumHaptic(this MonoBehaviour obj, float delay = 0f)
        {
            obj.DoAfterDelay(() =>
            {
                #if HAS_HAPTIC_FEEBACK
                if (TapticPlugin.TapticManager.IsAHAPSupported())
                    TapticPlugin.TapticManager.AhapImpact(TapticPlugin.ImpactStyle.Medium);
                #endif
            }, delay);
        }

        public static void DoLightHaptic(this MonoBehaviour obj, float delay = 0f)
        {
             obj.DoAfterDelay(() =>
            {
                #if HAS_HAPTIC_FEEBACK
                if (TapticPlugin.TapticManager.IsAHAPSupported())
                    TapticPlugin.TapticManager.AhapImpact(TapticPlugin.ImpactStyle.Light);
                #endif
            }, delay);
        }

        public static void PlayAudio(this MonoBehaviour obj, AudioClip clip, float pitch = 1, float randomPitch = 0, float volume = 1, int channel = 0, bool waitForComplete = false,
        bool playOnEmptyChannel = true, float delay = 0)
        => obj.DoAfterDelay(() => AudioManager.Instance.Play(clip, pitch, randomPitch, volume, channel, waitForComplete, playOnEmptyChannel), delay, doInstantlyIfNoDelay: true);

        public static void PlayAudio(this MonoBehaviour obj, AudioClipWithVolume clip, float pitch = 1, float randomPitch = 0, float volume = 1, int channel = 0, bool waitForComplete = false,
        bool playOnEmptyChannel = true, float delay = 0) 
        => obj.DoAfterDelay(() => AudioManager.Instance.Play(clip.audioClip, pitch, randomPitch, volume * clip.volume, channel, waitForComplete, playOnEmptyChannel), delay, doInstantlyIfNoDelay: true);
    }
}
