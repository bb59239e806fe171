/*
 * Publishes four separately scalable clocks (General, Moment, SlowMotion, Pause) from a hierarchy
 * of valve nodes under this object. Each leaf TimeScaleTreeChildNode multiplies its own valve by
 * the valves of its TimeScaleTreeInterNode ancestors, so closing an inner node slows every leaf
 * beneath it. SetupAllNode fits node components to the hierarchy's shape. It must run before the
 * leaves compute, because they read the ancestor list it fills. The static accessors reach the
 * four assigned leaves through the instance set in Awake.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TimeScaleTree : MonoBehaviour
{
    public enum ScaleType
    {
        General,
        Moment,
        SlowMotion,
        Pause
    }

    /// <summary>
    /// Set in Awake. Every static accessor goes through it, so they read the most recently awakened
    /// tree.
    /// </summary>
    static TimeScaleTree instance;
    public static TimeScaleTree Instance
    {
        get { return instance; }
    }

    public TimeScaleTreeInterNode Root;
    public TimeScaleTreeInterNode GamePlay;

    public TimeScaleTreeChildNode General;
    public TimeScaleTreeChildNode Moment;
    public TimeScaleTreeChildNode SlowMotion;
    public TimeScaleTreeChildNode Pause;

    private void Awake()
    {
        instance = this;
    }
    private void Update()
    {
    }

    [ContextMenu("SetupAllNode")]
    public void SetupAllNode()
    {
        // Gathered once, before any components are added, so both passes walk the same set of
        // transforms.
        var transforms = GetComponentsInChildren<Transform>();
        foreach (var transform1 in transforms)
        {
            if (transform1 == transform)
                continue;
            // A childless transform becomes a leaf, and a transform with children becomes an inner
            // valve. Existing components are kept, so their Inspector values survive.
            if (transform1.childCount == 0)
            {
                if(!transform1.gameObject.GetComponent<TimeScaleTreeChildNode>())
                    transform1.gameObject.AddComponent<TimeScaleTreeChildNode>();
            }
            else
            {
                if (!transform1.gameObject.GetComponent<TimeScaleTreeInterNode>())
                    transform1.gameObject.AddComponent<TimeScaleTreeInterNode>();
            }
        }

        // Runs after every node exists, so each leaf finds all of its inner-node ancestors.
        foreach (var transform1 in transforms)
        {
            var t1 = transform1.GetComponent<TimeScaleTreeChildNode>();
            if (t1)
            {
                t1.Setup();
            }
        }
    }
    


    public static float GeneralScale
    {
        // The multiplier of the General leaf. For example, it is 0.5 when one ancestor valve is
        // 0.5 and the rest are 1.
        get { return instance.General.TimeScale; }
    }
    public static float MomentScale
    {
        get { return instance.Moment.TimeScale; }
    }
    public static float SlowMotionScale
    {
        get { return instance.SlowMotion.TimeScale; }
    }
    public static float PauseScale
    {
        get { return instance.Pause.TimeScale; }
    }

    
    public static float GeneralDeltaTime
    {
        // Returns 0 when no tree exists, so waits and timers built on it do not advance.
        get { return instance ? instance.General.DeltaTime : 0f; }
    }
    public static float MomentDeltaTime
    {
        get { return instance ? instance.Moment.DeltaTime : 0f; }
    }
    public static float SlowMotionDeltaTime
    {
        get { return instance ? instance.SlowMotion.DeltaTime : 0f; }
    }
    public static float PauseDeltaTime
    {
        get { return instance ? instance.Pause.DeltaTime : 0f; }
    }
    
    public static float GeneralFixedDeltaTime
    {
        get { return instance ? instance.General.FixedDeltaTime : 0f; }
    }
    public static float MomentFixedDeltaTime
    {
        get { return instance ? instance.Moment.FixedDeltaTime : 0f; }
    }
    public static float SlowMotionFixedDeltaTime
    {
        get { return instance ? instance.SlowMotion.FixedDeltaTime : 0f; }
    }
    public static float PauseFixedDeltaTime
    {
        get { return instance ? instance.Pause.FixedDeltaTime : 0f; }
    }


    public static float GeneralTimeSinceLoad
    {
        get { return instance ? instance.General.TimeSinceLoad : 0f; }
    }
    public static float MomentTimeSinceLoad
    {
        get { return instance ? instance.Moment.TimeSinceLoad : 0f; }
    }
    public static float SlowMotionTimeSinceLoad
    {
        get { return instance ? instance.SlowMotion.TimeSinceLoad : 0f; }
    }
    public static float PauseTimeSinceLoad
    {
        get { return instance ? instance.Pause.TimeSinceLoad : 0f; }
    }


    public static Coroutine WaitForSeconds(float seconds, ScaleType type)
    {
        // Runs as a coroutine on the tree itself, so the wait stops if the tree's GameObject is
        // disabled or destroyed.
        return instance.StartCoroutine(WaitForSecondsRoutine(seconds, type));
    }
    static IEnumerator WaitForSecondsRoutine(float seconds, ScaleType type)
    {
        float temp = 0f;
        // Sums the chosen clock's scaled delta each frame. At a 0.5 scale and 60 fps, one second
        // takes about 120 frames. A closed valve (scale 0) holds the wait until it reopens, and a
        // non-positive duration ends at once.
        while (temp < seconds)
        {
            switch (type)
            {
                case ScaleType.General:
                    temp += GeneralDeltaTime;
                    break;
                case ScaleType.Moment:
                    temp += MomentDeltaTime;
                    break;
                case ScaleType.Pause:
                    temp += PauseDeltaTime;
                    break;
                case ScaleType.SlowMotion:
                    temp += SlowMotionDeltaTime;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
            yield return null;
        }
    }
}
