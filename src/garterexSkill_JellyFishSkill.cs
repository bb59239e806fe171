/*
 * Picks one of two buffs by JetOrBlow: true gives the owner a held JellyFishJet buff taken with
 * 99, false gives a JellyFishAura buff taken with 10.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_JellyFishSkill", menuName = "Skill/JellyFishSkill")]
public class garterexSkill_JellyFishSkill : garterexSkill
{
    public bool JetOrBlow;

    protected override void OnEnter()
    {
        if (JetOrBlow)
        {
            var buff = garterexBuffManager.GetBuff<garterexBuff_JellyFishJet>(99);

            // The jet ends when the button for this skill's slot is released or the owner's St
            // state is Down; in neither slot, no callback is set here.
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
        else
        {
            var buff = garterexBuffManager.GetBuff<garterexBuff_JellyFishAura>(10);

            Owner.GetBuff(buff);
        }
    }
}
