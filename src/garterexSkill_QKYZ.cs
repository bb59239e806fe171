/*
 * Gives the owner a garterexBuff_QKYZ taken with 99 passed in, carrying the prefab to shoot as its
 * TongQianPrefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_QKYZ", menuName = "Skill/QKYZ")]
public class garterexSkill_QKYZ : garterexSkill
{
    public GameObject SomethingToShoot = null;

    protected override void OnEnter()
    {
        garterexBuff_QKYZ buff = garterexBuffManager.GetBuff<garterexBuff_QKYZ>(99f);
        buff.TongQianPrefab = SomethingToShoot;
        Owner.GetBuff(buff);
    }
}
