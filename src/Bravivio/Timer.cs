// Files call it both Timer and Bravivio.Timer: importing Bravivio everywhere joins the two.
global using Bravivio;
using System;
using System.Collections;
using UnityEngine;

namespace Bravivio
{
    /// <summary>
    /// Runs an action once after a delay, as a coroutine on the given behaviour (so it dies with it).
    /// </summary>
    public static class Timer
    {
        public class Task
        {
            public bool done;
        }

        public static Task Schedule(MonoBehaviour behaviour, float seconds, Action action)
        {
            Task task = new Task();
            behaviour.StartCoroutine(Run(task, seconds, action));
            return task;
        }

        private static IEnumerator Run(Task task, float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            task.done = true;
            action();
        }
    }
}
