/*
 * Runs coroutines on a runner object of its own, so they go on whatever becomes of the object that
 * started them. The runner is made on first use and lives as long as its scene.
 */
using System.Collections;
using UnityEngine;

namespace UThen
{
    public class CoroutineRunner<T> : MonoBehaviour where T : CoroutineRunner<T>
    {
        private static T runner;

        private static T Runner
        {
            get
            {
                if (runner == null)
                {
                    runner = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return runner;
            }
        }

        public static Coroutine RunCoroutine(IEnumerator routine)
        {
            return Runner.StartCoroutine(routine);
        }

        public static void BrakeCoroutine(IEnumerator routine)
        {
            if (runner != null && routine != null)
            {
                runner.StopCoroutine(routine);
            }
        }
    }

    public class LocalCoroutineRunner : CoroutineRunner<LocalCoroutineRunner>
    {
    }
}
