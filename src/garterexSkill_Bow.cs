/*
 * Starts the bow attack by taking a garterexBuff_Bow from garterexBuffManager with 99 passed in,
 * copying the arrow prefab and launch speed range into it, and handing it to the owner pawn.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_Bow", menuName = "Skill/Bow")]
public class garterexSkill_Bow : garterexSkill
{
    public GameObject ArrowPrefab = null;
    public float ArrowStartSpeedMax = 30f;
    public float ArrowStartSpeedMin = 10f;

    protected override void OnEnter()
    {
        garterexBuff_Bow buff = garterexBuffManager.GetBuff<garterexBuff_Bow>(99);
        buff.ArrowPrefab = ArrowPrefab;
        buff.ArrowStartSpeedMax = ArrowStartSpeedMax;
        buff.ArrowStartSpeedMin = ArrowStartSpeedMin;

        // The slot is matched by reference, so the buff ends once the button for whichever slot
        // holds this skill is released; if the skill is in neither slot, no OverCallback is set
        // here.
        if (Owner.Skill0 == this)
        {
            buff.OverCallback = delegate () 
            {
                return !Owner.PendingAction0Stay;
            };
        }
        else if (Owner.Skill1 == this)
        {
            buff.OverCallback = delegate () 
            {
                return !Owner.PendingAction1Stay;
            };
        }

        Owner.GetBuff(buff);
    }
}
