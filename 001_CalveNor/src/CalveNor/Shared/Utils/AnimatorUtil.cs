/*
 * Wraps Unity Animator calls so states are named by layer name and state name instead of index and
 * hash. Names are turned into a layer index and a full-path hash, and the coroutines poll the
 * layer's current state once per frame until it matches, has finished or is near its end. When the
 * controller has no animation clips, both lookups return 0 and Play and CrossFade do nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
    public class AnimatorUtil
    {
        public const string BASE_LAYER = "Base Layer";

        /// <summary>
        /// With no clips the result is 0 whatever the name. Otherwise First throws
        /// InvalidOperationException if no layer has that name. For layers "Base Layer" and "UI",
        /// asking for "UI" gives 1.
        /// </summary>
        public static int GetLayerIndex(Animator animator, string layerName)
        {
            var layerIndex = animator.runtimeAnimatorController.animationClips.Length == 0
                ? 0
                : Enumerable.Range(0, animator.layerCount).First(i => animator.GetLayerName(i) == layerName);
            return layerIndex;
        }

        /// <summary>
        /// Hashes "LayerName.StateName", for example "Base Layer.Open". This matches
        /// AnimatorStateInfo.fullPathHash only for a state at the top of that layer, not for one
        /// inside a sub-state machine.
        /// </summary>
        public static int GetStateNameHash(Animator animator, int layerIndex, string stateName)
        {
            var stateNameHash = animator.runtimeAnimatorController.animationClips.Length == 0
                ? 0
                : Animator.StringToHash(animator.GetLayerName(layerIndex) + "." + stateName);
            return stateNameHash;
        }

        public static void Play(Animator animator, string layerName, string stateName, float startAt)
        {
            if (animator.runtimeAnimatorController.animationClips.Length != 0)
                animator.Play(GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName), GetLayerIndex(animator, layerName), startAt);
        }

        public static void CrossFade(Animator animator, string layerName, string stateName, float transitionDuration)
        {
            if (animator.runtimeAnimatorController.animationClips.Length != 0)
                animator.CrossFade(GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName), transitionDuration, GetLayerIndex(animator, layerName));
        }

        /// <summary>
        /// Yielding the nested iterator makes Unity run WaitUntilFinishedCo to its end before this
        /// coroutine ends.
        /// </summary>
        public static IEnumerator PlayUntilFinishedCo(Animator animator, string layerName, string stateName, float startAt)
        {
            Play(animator, layerName, stateName, startAt);
            yield return WaitUntilFinishedCo(animator, layerName, stateName);
        }

        /// <summary>
        /// IsName accepts the short state name or the full path. The state is checked once before
        /// the first yield, so if it already matches the coroutine ends without waiting a frame.
        /// </summary>
        public static IEnumerator WaitForStateCo(Animator animator, string layerName, string name)
        {
            int layerIndex = GetLayerIndex(animator, layerName);
            var state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            while (!state.IsName(name))
            {
                yield return null;
                state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            }
        }

        public static IEnumerator WaitUntilStartedCo(Animator animator, string layerName, string stateName)
        {
            int stateNameHash = GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName);
            int layerIndex = GetLayerIndex(animator, layerName);
            var state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            while (state.fullPathHash != stateNameHash)
            {
                yield return null;
                state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            }
        }

        public static IEnumerator WaitUntilFinishedCo(Animator animator, string layerName, string stateName)
        {
            int stateNameHash = GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName);
            int layerIndex = GetLayerIndex(animator, layerName);
            var state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            // Keeps waiting while the layer is in another state, is short of one full play
            // (normalizedTime below 1), or is still blending. A looping state passes once its
            // first loop ends, because normalizedTime keeps growing past 1.
            while ((state.fullPathHash != stateNameHash || state.normalizedTime < 1) || animator.IsInTransition(layerIndex))
            {
                yield return null;
                state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            }
        }

        public static IEnumerator PlayPreLastFrameCo(Animator animator, string layerName, string stateName)
        {
            int stateNameHash = GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName);
            int layerIndex = GetLayerIndex(animator, layerName);
            animator.Play(stateNameHash, layerIndex);
            yield return WaitPreLastFrameCo(animator, layerName, stateName);
        }

        public static IEnumerator WaitPreLastFrameCo(Animator animator, string layerName, string stateName)
        {
            int stateNameHash = GetStateNameHash(animator, GetLayerIndex(animator, layerName), stateName);
            int layerIndex = GetLayerIndex(animator, layerName);
            var state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            // The clip is read once, from whatever state is current on the layer at the start. For
            // a clip of length 2 and a "Speed" parameter of 1, speed is 2 and the wait ends at
            // normalizedTime 0.5.
            float speed = animator.GetCurrentAnimatorClipInfo(layerIndex)[0].clip.length / animator.GetFloat("Speed");
            while ((state.fullPathHash != stateNameHash || state.normalizedTime < 1 - (1 / speed)) || animator.IsInTransition(layerIndex))
            {
                yield return null;
                state = animator.GetCurrentAnimatorStateInfo(layerIndex);
            }
        }
    }
}
