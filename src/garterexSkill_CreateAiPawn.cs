/*
 * Summons a helper pawn for the owner's team one General-scaled second after the skill is entered.
 * The pawn takes its stats from this asset and is launched from the team's assist socket away from
 * the owner's side. While the owner lives, a LagAi inputer bound to the owner drives it; if the
 * owner is already dead, a BtAi inputer with stronger stats does. OnSetup hooks the owner's death,
 * which moves each living LagAi pawn to BtAi control and destroys its LagAi inputer. Both inputer
 * lists are kept so that OnDestroy can destroy whatever is still present.
 */
using UnityEngine;
using System.Collections.Generic;
using EvroVel;

[CreateAssetMenu(fileName = "FtgSkill_CreateAiPawn", menuName = "Skill/CreateAiPawn")]
public class garterexSkill_CreateAiPawn : garterexSkill
{
    public enum AiType
    {
        Lag,
    }

    /// <summary>
    /// NonSerialized, so the inspector keeps none of these values and they come from the
    /// initializers shown.
    /// </summary>
    [System.NonSerialized]
    public float HitStayAttackPerSecond = 6f;

    [System.NonSerialized]
    public float HitEnterAttackMultiplier = 0.66f;

    [SerializeField]
    public int NpcIndex = 0;

    [System.NonSerialized]
    public float AiHp = 25f;

    [System.NonSerialized]
    public float[] AiMpTiers = new float[] { 1f, 1f, 1f, 1f, 1f };

    [System.NonSerialized]
    public float AiMp = 5f;

    [System.NonSerialized]
    public float AiSt = 999999f;

    [System.NonSerialized]
    public float StartSpeed = 4f;

    [System.NonSerialized]
    public Vector2 SpawnPositionInCameraView = new Vector2(0.5f, 0.9f);
        
    public string CreateAudioKey = "LeiHouChild";

    private List<garterexPawnInputer_LagAi> __createdInputer = new List<garterexPawnInputer_LagAi>();
    private List<garterexPawnInputer_BtAi> __createdInputerBt = new List<garterexPawnInputer_BtAi>();

    protected override void OnSetup()
    {
        Owner.OnDie += __OnOwnerDie;
    }

    protected override void OnEnter()
    {
        // The spawn runs on the General time scale, so slowed general time also delays it.
        TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, 1f, delegate () 
        {
            __CreateAiPawn(2);
        });
    }

    /// <summary>
    /// The launch speed is 1 + StartSpeed * speedFactor. With StartSpeed 4 and speedFactor 2 that is
    /// 9 units per second away from the owner's side.
    /// </summary>
    void __CreateAiPawn(int speedFactor)
    {
        // left is true for P1, which matches the rightward spawn direction; it also sets the
        // weapon's face and color below.
        bool left = Owner.Team == garterexPawn.TeamType.P1;
        garterexPawn newPawn = garterexPawnManager.Instance.CreateNpcPawn(NpcIndex, Owner.Presentation.CurrentSkinIndex);
        // Only x and y of the assist socket are kept for the spawn point.
        Vector2 spawnPos = (Vector2)garterexGame.Instance.BattleView.GetAssistSocket(Owner.Team).position;
        Vector2 spawnDirection = Owner.Team == garterexPawn.TeamType.P1 ? Vector2.right : Vector2.left;

        newPawn.transform.position = spawnPos;
        newPawn.Rigidbody.velocity = spawnDirection * (1f + StartSpeed * speedFactor);

        // These are the defaults for a pawn whose owner is alive; __AfterLastPlayerControl
        // overwrites MP, HP and scale when it runs.
        newPawn.MaxHp = AiHp;
        newPawn.CurrentHp = AiHp;
        newPawn.MpTiers = AiMpTiers;
        newPawn.CurrentMp = AiMp;
        newPawn.MaxSt = AiSt;
        newPawn.CurrentSt = AiSt;
        newPawn.RivalPawn = Owner.RivalPawn;
        newPawn.Team = Owner.Team;
        newPawn.CreateWeapon(left);
        newPawn.PrepareForBattle();
        // The weapon faces the opposite of left and is colored by left, after CreateWeapon and
        // PrepareForBattle have run.
        newPawn.Weapon.SetFace(!left);
        newPawn.Weapon.SetColor(left);
        newPawn.SetupSkill();

        newPawn.ShowBornEffect(0.0f, true, 0.45f);

        // OnAiPawnDie only removes this handler, so it runs at most once per pawn.
        newPawn.OnDie += OnAiPawnDie;

        // If the owner died during the one-second delay, the pawn starts at once with the BtAi
        // setup instead of the LagAi one.
        if (Owner.Alive)
        {
            __LastPlayerControl(newPawn);
        }
        else
        {
            __AfterLastPlayerControl(newPawn);
        }

        // The pawn is recorded in the owner's summon cache and in the spike HUD's target list.
        Owner.CachedSummonPawn.Add(newPawn);

        garterexHudSpikeController.Instance.Target.Add(newPawn);

        AudioController.Play(CreateAudioKey);
    }

    void __LastPlayerControl(garterexPawn ai)
    {
        var lagAi = garterexPawnInputer_LagAi.Create();
        lagAi.SetPawn(ai);
        lagAi.SetPlayerPawn(Owner);

        __createdInputer.Add(lagAi);
    }

    void __AfterLastPlayerControl(garterexPawn ai)
    {
        // Gives a single MP tier of 20 with 10 current MP and double HP (50 with AiHp 25), and
        // shrinks the visuals to 0.825; the pawn must have a SortingGroup child, or Find returns
        // null.
        ai.MpTiers = new float[] { 20f };
        ai.CurrentMp = 10f;
        ai.MaxHp = AiHp * 2;
        ai.CurrentHp = ai.MaxHp;
        ai.transform.Find("SortingGroup").transform.localScale = Vector3.one * 0.825f;

        var bt = garterexPawnInputer_BtAi.Create();
        bt.SetAI(Owner.Id);
        bt.SetPawn(ai, false);

        __createdInputerBt.Add(bt);
    }

    void OnAiPawnDie(garterexPawn ai)
    {
        ai.OnDie -= OnAiPawnDie;
    }

    /// <summary>
    /// Each living LagAi pawn is switched to BtAi control before its lag inputer is destroyed.
    /// </summary>
    void __OnOwnerDie(garterexPawn owner)
    {
        // Entries stay in __createdInputer after Destroy; the list is cleared only in OnDestroy.
        foreach (var ai in __createdInputer)
        {
            var pawn = ai.Pawn;

            // A pawn that died before its owner is not brought back.
            if (pawn && pawn.Alive)
            {
                __AfterLastPlayerControl(pawn);
            }

            ai.Destroy();
        }

        // Once unsubscribed, a later death of the owner is handled only if OnSetup hooks it again.
        owner.OnDie -= __OnOwnerDie;
    }

    void OnDestroy()
    {
        // Each entry is tested before Destroy, so entries that are already gone are skipped.
        foreach (var ai in __createdInputer)
        {
            if (ai)
            {
                ai.Destroy();
            }
        }

        __createdInputer.Clear();

        foreach (var ai in __createdInputerBt)
        {
            if (ai)
            {
                ai.Destroy();
            }
        }

        __createdInputerBt.Clear();
    }
}
