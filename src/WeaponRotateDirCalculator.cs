/*
 * Turns the stick into a weapon rotation direction of +1, -1 or 0, measured against the weapon's
 * right axis. The previous stick and angle are kept between calls.
 */
using UnityEngine;

public class WeaponRotateDirCalculator
{
    Vector2 stick;
    float anglePlayerAndStick;

    public WeaponRotateDirCalculator()
    {
        
    }

    public int Update(garterexPawn pawn, garterexInputDevice inputDevice)
    {
        var newRotateDir = pawn.PendingWeaponRotateDir;
        var thisStickLength = inputDevice.Stick.magnitude;
        var lastStickLength = stick.magnitude;
        // A stick under half deflection means no rotation.
        if (thisStickLength >= 0.5f)
        {
            var thisAngle = Vector2.SignedAngle(pawn.Weapon.transform.right, inputDevice.Stick);
            if (lastStickLength >= 0.5f)
            {
                // A sign change counts only when the stick crosses the weapon's facing. Going from
                // -10° to 15° gives +1, while going from 170° to -170° crosses behind the weapon
                // and keeps the pending direction.
                if (thisAngle * anglePlayerAndStick < 0)
                {
                    bool flipThroughZero = thisAngle > 0 && thisAngle < 90 && anglePlayerAndStick <= 0 && anglePlayerAndStick > -90;
                    flipThroughZero |= anglePlayerAndStick > 0 && anglePlayerAndStick < 90 && thisAngle <= 0 && thisAngle > -90 ;
                    if (flipThroughZero)
                    {
                        newRotateDir = (int)Mathf.Sign(thisAngle);
                    }
                }
                else
                {
                    // The same sign keeps the pending direction. A zero product takes the new
                    // angle's sign, and Mathf.Sign returns 1 for zero.
                    if ((thisAngle * anglePlayerAndStick > 0))
                    {
                        
                    }
                    else if (Mathf.Approximately(thisAngle * anglePlayerAndStick, 0))
                    {
                        newRotateDir = (int)Mathf.Sign(thisAngle);
                    }
                }
            }
            else
            {
                // The stick was just pushed past half deflection, so rotate toward it.
                newRotateDir = (int)Mathf.Sign(thisAngle);
            }
            anglePlayerAndStick = thisAngle;
        }
        else
        {
            newRotateDir = 0;
        }
        stick = inputDevice.Stick;

        return newRotateDir;
    }

}
