/*
 * Gives the owner a garterexBuff_Rising with a rising speed of 2 and a wings prefab, taken with 99
 * passed in.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_Rising", menuName = "Skill/Rising")]
public class garterexSkill_Rising : garterexSkill
{
    public GameObject WingsPrefab = null;

    protected override void OnEnter()
    {
        garterexBuff_Rising buff = garterexBuffManager.GetBuff<garterexBuff_Rising>(99f);

        buff.RisingSpeed = 2f;
        buff.WingsPrefab = WingsPrefab;

        // The buff ends when the button for this skill's slot is released or the St state is Down;
        // a skill in neither slot gets no callback here.
        if (Owner.Skill0 == this)
        {
            buff.OverCallback = delegate () 
            {
                return !Owner.PendingAction0Stay || Owner.CurrentStState == garterexPawn.StState.Down;
            };
        }
        else if (Owner.Skill1 == this)
        {
            buff.OverCallback = delegate ()
            {
                return !Owner.PendingAction1Stay || Owner.CurrentStState == garterexPawn.StState.Down;
            };
        }

        Owner.GetBuff(buff);
    }
}
