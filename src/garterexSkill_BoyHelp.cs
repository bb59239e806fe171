/*
 * Gives the owner a garterexBuff_BoyHelp, taken with 7 passed in, that carries the arrow prefab
 * and a fixed 0.75 shoot interval.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_BoyHelp", menuName = "Skill/BoyHelp")]
public class garterexSkill_BoyHelp : garterexSkill
{
    public GameObject ArrowPrefab = null;
    
    protected override void OnEnter()
    {
        garterexBuff_BoyHelp buff = garterexBuffManager.GetBuff<garterexBuff_BoyHelp>(7f);
        buff.ArrowPrefab = ArrowPrefab;
        buff.ShootInterval = 0.75f;

        Owner.GetBuff<garterexBuff_BoyHelp>(buff);
    }
}
