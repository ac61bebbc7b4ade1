/*
 * Run a callback later through coroutines started on the given MonoBehaviour, so the callback is
 * lost if that object is destroyed or deactivated first. The one-frame variants wait for the end
 * of the frame, while the instruction variants wait on a YieldInstruction or step through an
 * enumerator. FindObjectsInScene gathers matching components from every root object of a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alvario.Extensions
{
    public static class MonoBehaviourExtensions
    {
        private static IEnumerator CallAfterOneFrameRoutine(Action action)
        {
            // WaitForEndOfFrame resumes after the current frame renders, so if this starts during
            // Update the action runs later in that same frame.
            yield return new WaitForEndOfFrame();
            action();
        }
        
        private static IEnumerator CallAfterOneFrameRoutine<T>(Action<T> action, T param)
        {
            yield return new WaitForEndOfFrame();
            action(param);
        }
        
        private static IEnumerator CallAfterOneFrameRoutine(Delegate del, params object[] @params)
        {
            yield return new WaitForEndOfFrame();
            del.DynamicInvoke(@params);
        }

        private static IEnumerator CallAfterInstructionRoutine(YieldInstruction instruction, Delegate del, params object[] @params)
        {
            yield return instruction;
            del.DynamicInvoke(@params);
        }
        
        /// <summary>
        /// Steps the given enumerator once per frame and discards what it yields, so a nested
        /// WaitForSeconds causes no delay; the callback runs once MoveNext returns false.
        /// </summary>
        private static IEnumerator CallAfterInstructionRoutine(IEnumerator instruction, Delegate del, params object[] @params)
        {
            while (instruction.MoveNext())
            {
                yield return null;
            }
            del.DynamicInvoke(@params);
        }


        public static void CallAfterOneFrame(this MonoBehaviour behaviour, Action action)
        {
            behaviour.StartCoroutine(CallAfterOneFrameRoutine(action));
        }
        
        public static void CallAfterOneFrame<T>(this MonoBehaviour behaviour, Action<T> action, T param)
        {
            behaviour.StartCoroutine(CallAfterOneFrameRoutine(action, param));
        }
        
        public static void CallAfterOneFrame(this MonoBehaviour behaviour, Delegate del, params object[] @params)
        {
            behaviour.StartCoroutine(CallAfterOneFrameRoutine(del, @params));
        }
        
        public static void CallAfterInstruction(this MonoBehaviour behaviour, YieldInstruction instruction, Action action, params object[] @params)
        {
            behaviour.StartCoroutine(CallAfterInstructionRoutine(instruction, action, @params));
        }
        
        public static void CallAfterInstruction(this MonoBehaviour behaviour, IEnumerator instruction, Action action, params object[] @params)
        {
            behaviour.StartCoroutine(CallAfterInstructionRoutine(instruction, action, @params));
        }
        
        public static List<T> FindObjectsInScene<T>(this MonoBehaviour behaviour, Scene scene)
        {
            List<T> list = new List<T>();
            foreach (GameObject gameObject in scene.GetRootGameObjects())
            {
                // Inactive children are included; ForEach here is the array extension from
                // ArrayExtensions.
                gameObject.GetComponentsInChildren<T>(true).ForEach(list.Add);
            }

            return list;
        }
    }
}
