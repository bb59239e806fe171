/*
 * Makes a pawn follow a player pawn. Each frame it copies the player pawn's weapon rotation and
 * joystick onto its own pawn without delay. When the player pawn activates a skill, it presses the
 * matching action after a random delay of up to MaxDelay. SetPlayerPawn subscribes to the player
 * pawn's skill events and OnDestroy unsubscribes, so SetPlayerPawn and SetPawn must both run
 * before Update or OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Serialization;

public class garterexPawnInputer_LagAi:MonoBehaviour
{
    garterexPawn pawn;
    garterexPawn PlayerPawn;

    public garterexPawn Pawn
    {
        get { return pawn; }
    }

    int mPendingWeaponRotateDir;
    Vector2 mLastWeaponJoystick;

    bool mPendingAction0;
    bool mPendingAction1;
    bool mPendingAction0Stay;
    bool mPendingAction1Stay;

    /// <summary>
    /// Sets the upper bound, in scaled seconds, on the reaction delay; a Random.value of 0.4 gives
    /// a wait of 0.1 s.
    /// </summary>
    public float MaxDelay = .25f;

    public static garterexPawnInputer_LagAi Create()
    {
        var go = new GameObject("PawnInputer LagAi");

        return go.AddComponent<garterexPawnInputer_LagAi>();
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (!Pawn.Alive)
        {
            gameObject.SetActive(false);
            return;
        }

        // Aim is copied at once; only the skill presses lag behind.
        mPendingWeaponRotateDir = PlayerPawn.PendingWeaponRotateDir;

        mLastWeaponJoystick = PlayerPawn.PendingWeaponJoystick;

        pawn.SetInput(mPendingWeaponRotateDir,mLastWeaponJoystick,mPendingAction0,mPendingAction0Stay,mPendingAction1,mPendingAction1Stay);
    }

    void OnDestroy()
    {
        // Unsubscribing here stops the player pawn's skill events from reaching this destroyed
        // component.
        PlayerPawn.OnSkill0Activated -= OnPlayerPawnSkill0Activated;
        PlayerPawn.OnSkill1Activated -= OnPlayerPawnSkill1Activated;

        if (Pawn != null)
        {
            Pawn.SetInput(0, Vector2.zero, false, false, false, false);
        }
    }

    public void SetPlayerPawn(garterexPawn pawn)
    {
        PlayerPawn = pawn;

        PlayerPawn.OnSkill0Activated += OnPlayerPawnSkill0Activated;
        PlayerPawn.OnSkill1Activated += OnPlayerPawnSkill1Activated;
    }

    void OnPlayerPawnSkill0Activated(garterexPawn p)
    {
        if (!Pawn.Alive)
        {
            return;
        }

        // A press is scheduled only when this pawn has a skill in the same slot.
        if(Pawn.Skill0)
        {
            Debug.Log("OnPlayerPawnSkill0Activated");

            StartCoroutine(SkillTimer(true));
        }
    }

    void OnPlayerPawnSkill1Activated(garterexPawn p)
    {
        if (!Pawn.Alive)
        {
            return;
        }

        if (Pawn.Skill1)
        {
            StartCoroutine(SkillTimer(false));
        }
    }

    IEnumerator SkillTimer(bool action0Or1)
    {
        // Random.value lies in [0,1], so the wait falls between 0 and MaxDelay scaled seconds.
        yield return TimeScaleTree.WaitForSeconds(UnityEngine.Random.value * MaxDelay, TimeScaleTree.ScaleType.General);

        if (action0Or1)
        {
            mPendingAction0 = true;
        }
        else
        {
            mPendingAction1 = true;
        }

        // Keeping the flag set through two end-of-frame waits lets at least one following Update
        // pass the press to SetInput.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Clears only its own flag, so overlapping timers cannot cut short each other's press.
        if (action0Or1)
        {
            mPendingAction0 = false;
        }
        else
        {
            mPendingAction1 = false;
        }
    }

    public void SetPawn(garterexPawn pawn)
    {
        this.pawn = pawn;

        gameObject.SetActive(true);
    }
}
