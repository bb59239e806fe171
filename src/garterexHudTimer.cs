/*
 * Runs the round clock and its time-up punishment. In the Clock state, Update counts current down
 * from StartTime with General time and fills the Clock bar. At zero it switches to Attack and
 * starts WhenTimeStopOver, which plays the effects, waits, and hits the pawn with the lower HP
 * share for a tenth of its max HP. It then calls TimeReset to restart the countdown. Pause resets
 * the clock to full and then freezes it.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class garterexHudTimer : MonoBehaviour
{
    public garterexPawn P1Pawn;
    public garterexPawn P2Pawn;
    public garterexSpriteBar P1HpBar;
    public garterexSpriteBar P2HpBar;
    public garterexSpriteBar Clock;
    public Transform Attack;
    public ParticleSystem TimeUpEffect;
    public ParticleSystem Charging;
    public ParticleSystem ChargeOver;
    public HealChain HealChain;
    Coroutine cor;

    /// <summary>
    /// NonSerialized, so a scene value cannot overwrite the 40 second default.
    /// </summary>
    [NonSerialized]
    public float StartTime = 40f;

    private static garterexHudTimer instance;

    private float current;

    public static garterexHudTimer Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        switch (State)
        {
            case ClockState.Clock:
                {
                    current -= TimeScaleTree.GeneralDeltaTime;
                    // Entering Attack stops this branch from running again, so the coroutine
                    // starts once per countdown.
                    if (current < 0f)
                    {
                        current = 0f;
                        State = ClockState.Attack;
                        cor = StartCoroutine(WhenTimeStopOver());
                    }
                    // Fraction of time used: with StartTime 40 and 10 s left, 1 - 10/40 = 0.75.
                    Clock.Value01 = 1f - (current / StartTime);
                }
                break;
            case ClockState.Attack:
                break;
            case ClockState.Pause:
                Clock.Value01 = 1f - (current / StartTime);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void TimeReset()
    {
        State = ClockState.Clock;
        current = StartTime;
        Attack.gameObject.SetActive(false);
        Charging.Stop(true);
        // Stops a time-up sequence that is still running, so a reset mid-attack cannot land a late
        // hit.
        if (cor != null)
        {
            StopCoroutine(cor);
            cor = null;
        }
        garterexBattleFieldManager.Instance.GetCurrentField().NextInterpolation("daytime");
    }

    public void Pause()
    {
        TimeReset();
        State = ClockState.Pause;
    }

    private IEnumerator WhenTimeStopOver()
    {
        Attack.gameObject.SetActive(true);
        TimeUpEffect.Play(true);
        garterexBattleFieldManager.Instance.GetCurrentField().NextInterpolation("midnight");
        yield return TimeScaleTree.WaitForSeconds(2f, TimeScaleTree.ScaleType.General);

        Charging.Play(true);

        float randomValue = UnityEngine.Random.Range(3f, 6f);
        yield return TimeScaleTree.WaitForSeconds(randomValue, TimeScaleTree.ScaleType.General);
        bool attack = false;
        bool p1OrP2 = false;
        // Polls every frame until the HP shares differ by more than 0.01 and the lower pawn is
        // alive; P1 at 0.8 and P2 at 0.5 picks P2. Equal shares or a dead lower pawn keep it
        // waiting.
        while (!attack)
        {
            var delta = Mathf.Abs(P1Pawn.CurrentHp01 - P2Pawn.CurrentHp01);
            if (delta > 0.01f)
            {
                if (P1Pawn.CurrentHp01 > P2Pawn.CurrentHp01 && P2Pawn.Alive)
                {
                    attack = true;
                    p1OrP2 = false;
                }
                else if (P1Pawn.CurrentHp01 < P2Pawn.CurrentHp01 && P1Pawn.Alive)
                {
                    attack = true;
                    // true selects P1 and false selects P2 in the lines below.
                    p1OrP2 = true;
                }
            }
            yield return null;
        }
        yield return TimeScaleTree.WaitForSeconds(0.5f, TimeScaleTree.ScaleType.General);
        ChargeOver.Play(true);
        Charging.Stop(true);
        HealChain.Follow1 = p1OrP2 ? P1Pawn.Presentation.BodyRenderer.transform : P2Pawn.Presentation.BodyRenderer.transform;
        HealChain.PlayOneShot(1f);
        garterexPawn pawn = p1OrP2 ? P1Pawn : P2Pawn;
        pawn.GetDamage(pawn.MaxHp * 0.1f, garterexPawn.HurtType.OneShotBig, Vector2.up, pawn.Presentation.BodyRenderer.transform.position);
        ChargeOver.Play(true);
        TimeReset();
    }
}
