/*
 * Starts one coroutine that interleaves the two controllers' step enumerators, advancing each by
 * one step per turn until both report they are finished.
 */
using System.Collections;
using UnityEngine;
using static Robot2Controller;

public class RobotManager : MonoBehaviour
{
    public RobotController abb;
    public Robot2Controller yas;

    void Start()
    {
        StartCoroutine(RunSequence());
    }

    IEnumerator RunSequence()
    {
        IEnumerator coroutineA = abb.RunStepsExternal();
        IEnumerator coroutineB = yas.RunStepsExternal();

        bool doneA = false;
        bool doneB = false;

        while (!doneA || !doneB)
        {
            // Chạy 1 bước của A
            if (!doneA)
            {
                // Each Current is yielded by this single outer coroutine, so a wait returned by A
                // also delays B's next step, and the two waits add up.
                doneA = !coroutineA.MoveNext();
                yield return coroutineA.Current;
            }

            // Chạy 1 bước của B
            if (!doneB)
            {
                doneB = !coroutineB.MoveNext();
                yield return coroutineB.Current;
            }
        }

        Debug.Log("Cả A và B đã hoàn thành.");
    }
}
