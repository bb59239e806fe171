/*
 * Hands the owner a garterexBuff_BowAdvance taken from the buff manager with 10 passed in.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_BowAdvance", menuName = "Skill/BowAdvance")]
public class garterexSkill_BowAdvance : garterexSkill
{
    protected override void OnEnter()
    {
        var buff = garterexBuffManager.GetBuff<garterexBuff_BowAdvance>(10);
        Owner.GetBuff(buff);
    }
}
