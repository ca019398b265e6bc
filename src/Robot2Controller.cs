/*
 * Coordinates a second arm with robot1 through object slots and coroutines. RunSteps, reached
 * through RunStepsExternal, polls once per second while robot1 holds an object, and each poll
 * moves slot A into the main slot when the main slot is empty. EnqueuePhoi fills the same two
 * slots from outside, and MoveObject eases an object onto a target transform and reparents it
 * there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Robot2Controller : MonoBehaviour
{
    [Header("Joints Setup")]
    public RobotJoint[] Joints;

    [Header("Phoi từ ABB (đang xử lý)")]
    public Transform currentPhoiFromAbbA;
    public Transform currentPhoiFromAbbB;

    [Header("Targets")]
    public Transform target3, target4, target42, linearTarget4, target51, target52, target7, target8;
    public float LinearSpeed = 0.1f;
    public Transform LinearBase;
    public Transform LinearHome;

    [Header("Motion Settings")]
    public int Steps = 100;
    public float StepDelay = 0.01f;
    public float LiftHeight = 0.12f;
    public int HoldFrames1;
    [Range(0f, 1f)] public float ApplyAlpha = 1f;

    [Header("Animation Handler")]
    public Animator armAnimator;

    [Header("References")]
    public RobotController robot1;

    [Header("Phoi Settings (clones)")]
    public Transform PhoiForBPrefab;
    public Transform PhoiForBInstance;

    [Header("Phoi từ ABB (đang xử lý)")]
    public Transform currentPhoiFromAbb;

    [Header("End Effectors")]
    public Transform EndEffectorA;
    public Transform EndEffectorB;

    public enum EffectorType { A, B }

    public enum StepType { Move, Pick, Drop, AttachA, AttachB, DetachA, DetachB, Detach, CustomAction, Delay, LinearMove, MoveJoints, Parallel }
    public enum GraspMode { Top, Right, Left,Font }

    public class HomeData
    {
        public float[] Angles;
        public Frame FrameAtZero;
        public Frame FrameAtAngles;
    }

    [Serializable]
    public class Step
    {
        public StepType Type;
        public Frame[] Path;
        public Action Action;
        public float DelayTime;
        public float[] JointAngles;
        public float MoveDuration = 0.8f;
        public List<IEnumerator> ParallelCoroutines;
        public EffectorType Effector;
    }
    /// <summary>
    /// Returns the private RunSteps enumerator so that another script can step it by hand, as
    /// RobotManager does.
    /// </summary>
    public IEnumerator RunStepsExternal()
    {
        return RunSteps();
    }
    private IEnumerator RunSteps()
    {
        yield return new WaitForSeconds(0.2f);
        // generate path từ ABB thả -> Home
        MotionPlanner motionPlanner = new MotionPlanner();
        motionPlanner.GeneratePath(
            new Frame { Position = target3.position, Rotation = target3.rotation },
            new Frame { Position = target4.position, Rotation = target4.rotation },
            Steps
        );

        // The loop ends as soon as robot1 or its current object is null; with robot1 unassigned,
        // it never runs at all.
        while (!IsPart2Done)
        {
            // Chờ ABB theo thời gian thực
            yield return new WaitForSeconds(1f);
            // Slot A moves up only into an empty main slot, so a queued object is kept.
            if (currentPhoiFromAbb == null)
                currentPhoiFromAbb = currentPhoiFromAbbA;
            Debug.Log("Đang xử lý part1 → part4" + HasPhoiAtTarget3());
        }

        Debug.Log("done2");
        yield return null;
    }

    /// <summary>
    /// True exactly when robot1 holds no object, so it can turn false again if robot1 picks up
    /// another one.
    /// </summary>
    public bool IsPart2Done => !HasPhoiAtTarget3();
    public bool HasPhoiAtTarget3()
    {
        return robot1 != null && robot1.currentObject != null;
    }

    /// <summary>
    /// Acts as a two-slot queue with the main slot first and slot A as overflow; a third object
    /// that arrives while both slots are full overwrites slot A.
    /// </summary>
    public void EnqueuePhoi(Transform phoi)
    {
        if (phoi == null) return;
        if (currentPhoiFromAbb == null)
            currentPhoiFromAbb = phoi; // ưu tiên slot chính
        else
            currentPhoiFromAbbA = phoi; // push nếu main slot bận
    }

    /// <summary>
    /// Eases obj from the position of from to the position of to over duration seconds, scaling it
    /// to one along the way, then snaps it there and parents it under to; because it starts at from
    /// rather than at obj's own position, obj jumps there on the first frame.
    /// </summary>
    public IEnumerator MoveObject(Transform obj, Transform from, Transform to, float duration, bool destroyOnFinish = false)
    {
        if (obj == null || from == null || to == null) yield break;

        Vector3 startPos = from.position;
        Vector3 startScale = obj.localScale;

        Vector3 targetPos = to.position;

        float elapsed = 0f;

        while (elapsed < duration)
        {
            // SmoothStep eases in and out; for example, a quarter of the way through, t is
            // 0.15625, and halfway, t is 0.5.
            float t = Mathf.SmoothStep(0f, 1f, elapsed / duration);

            obj.position = Vector3.Lerp(startPos, targetPos, t);
            obj.localScale = Vector3.Lerp(startScale, Vector3.one, t);

            // With a duration of zero or less, the loop is skipped and the object snaps to the
            // target at once.
            elapsed += Time.deltaTime;
            yield return null;
        }


        // Đảm bảo cuối cùng đúng target
        obj.position = targetPos;
        obj.localScale = Vector3.one;
        // Assigning parent keeps the world position that was just set.
        obj.parent = to;
        // Unity performs the destroy after the current update loop, not immediately.
        if (destroyOnFinish)
            Destroy(obj.gameObject);
    }
    // helper: chạy Parallel đúng thứ tự danh sách
    IEnumerator RunParallelSteps(List<IEnumerator> coroutines)
    {
        // When run by Unity's scheduler, each yielded enumerator runs nested to completion before
        // the next starts, so the list runs in order, not concurrently.
        foreach (var c in coroutines)
        {
            yield return c;
        }
    }
}
