/*
 * Runs a sequence of steps as one coroutine. Each step that is itself an IEnumerator starts as a
 * parallel nested coroutine, and any other step is yielded in order as a wait. The whole run
 * finishes only after every nested routine has ended. WaitForRealSeconds measures wall-clock time,
 * so it ignores the time scale.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SmartCoroutine : MonoBehaviour
{
    public static Coroutine Execute(MonoBehaviour b, IEnumerable routines)
    {
        return Execute(b, routines.GetEnumerator());
    }

    public static Coroutine Execute(MonoBehaviour b, IEnumerator routines)
    {
        return b.StartCoroutine(RunRoutines(b, routines));
    }

    public static IEnumerator WaitForRealSeconds(float t)
    {
        float startTime = Time.realtimeSinceStartup;
        // The start time is taken when this method is called, not when the wait is first iterated.
        return WaitUntilRealTimePassed(startTime, t);
    }

    public virtual void Main()
    {
    }

    private static IEnumerator RunRoutines(MonoBehaviour b, IEnumerator routines)
    {
        // A reference type, so every nested coroutine updates the same count.
        RunningCounter counter = new RunningCounter();
        counter.running = 0;
        while (routines.MoveNext())
        {
            object routine = routines.Current;
            if (routine is IEnumerator)
            {
                // Not waited on: later steps proceed at once while this routine runs alongside
                // them.
                b.StartCoroutine(RunNestedRoutine(b, routine as IEnumerator, counter));
            }
            else
            {
                yield return routine;
            }
        }
        // Polls at each end of frame until every nested routine has finished.
        while (counter.running > 0)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private static IEnumerator RunNestedRoutine(MonoBehaviour b, IEnumerator routine, RunningCounter counter)
    {
        // Unity runs a started coroutine up to its first yield immediately, so the count rises
        // before control returns to the loop.
        counter.running = counter.running + 1;
        yield return Execute(b, routine);
        counter.running = counter.running - 1;
    }

    private static IEnumerator WaitUntilRealTimePassed(float startTime, float t)
    {
        while (Time.realtimeSinceStartup - startTime < t)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private class RunningCounter
    {
        public int running;
    }
}
