/*
 * Holds a pawn's stats, weapon, skills, name-board sprites and behavior tree as a reusable asset.
 * ApplyToPawn copies these onto a freshly instantiated pawn, and garterexPawnManager calls it
 * right after creating the pawn prefab.
 */
using System;
using BehaviorDesigner.Runtime;
using UnityEngine;

[CreateAssetMenu(fileName = "FtgPawnConfig", menuName = "PawnConfig")]
public class garterexPawnConfig:ScriptableObject
{
    [Header("Hp")]
    public float MaxHp = 100f;

    [Header("Mp")]
    public float[] MpTiers = {50f, 50f};

    /// <summary>
    /// NonSerialized keeps this value out of the asset, so Inspector edits are not saved and every
    /// pawn gets 100 unless code changes it at runtime.
    /// </summary>
    [NonSerialized] [Header("Ult")]
    public float MaxUlt = 100f;

    [Header("St")]
    public float MaxSt = 100f;

    [Header("Weapon")]
    public GameObject WeaponPrefab;

    [Header("Skill")]
    public garterexSkill Skill0;
    public garterexSkill Skill1;
    public GameObject SkillTextPrefab;

    [Header("Name")]
    public Sprite NameBoardSprite;

    [Header("NameVerti")]
    public Sprite NameBoardSpriteHori;

    [Header("Ai")]
    public ExternalBehaviorTree Bt;

    [Header("Miscellaneous")]
    public bool IsNpc;

    public void ApplyToPawn(garterexPawn pawn)
    {
        pawn.MaxHp = MaxHp;
        // The array is assigned by reference, so all pawns built from this asset share one MpTiers
        // array.
        pawn.MpTiers = MpTiers;
        pawn.MaxUlt = MaxUlt;
        pawn.MaxSt = MaxSt;
        pawn.WeaponPrefab = WeaponPrefab;
        // Each pawn gets its own skill copy, so runtime changes leave the asset alone; when Skill1
        // is empty the pawn keeps whatever Skill1 it had.
        pawn.Skill0 = Instantiate(Skill0);
        if(Skill1)
        {
            pawn.Skill1 = Instantiate(Skill1);
        }
        pawn.IsNpc = IsNpc;
    }
}
