/*
 * Rolls a coin count from 1 to 6 and gives the owner a garterexBuff_DiceGacha with that count and
 * the prefab to shoot, then plays the Gacha sound.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_DiceGacha", menuName = "Skill/DiceGacha")]
public class garterexSkill_DiceGacha : garterexSkill 
{
    public GameObject SomethingToShoot = null;
    private int __lastCount = -1;

    protected override void OnEnter()
    {
        garterexBuff_DiceGacha buff = garterexBuffManager.GetBuff<garterexBuff_DiceGacha>(99f);
        
        // Random.Range with ints excludes the upper bound, so 7 yields 1 to 6.
        int count = Random.Range(1, 7);

        // A repeat of the last roll is rerolled only once, so a repeat can still happen.
        if (count == __lastCount)
        {
            count = Random.Range(1, 7);
        }

        buff.TongQianCount = count;
        buff.TongQianPrefab = SomethingToShoot;

        Owner.GetBuff(buff);

        __lastCount = buff.TongQianCount;

        AudioController.Play("Gacha");
    }
}
