/*
 * Gives the owner a garterexBuff_Stab lasting Duration, passing on charge time, strength and
 * speed. The fields are NonSerialized, so they come from the code defaults and not from the asset.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_Stab", menuName = "Skill/Stab")]
public class garterexSkill_Stab : garterexSkill
{
    [NonSerialized]
    public float Duration = 1.5f;

    [NonSerialized]
    public float ChargeTime = 0.6f;

    [NonSerialized]
    public float Strength = 15f;

    [NonSerialized]
    public float StabSpeed = 10f;

    protected override void OnEnter()
    {
        garterexBuff_Stab buff = garterexBuffManager.GetBuff<garterexBuff_Stab>(Duration);
        buff.ChargeTime = ChargeTime;
        buff.StabStrength = Strength;
        buff.StabSpeed = StabSpeed;

        Owner.GetBuff(buff);
    }
}
