/*
 * Launches the owner upward with a ground effect and the Jump sound, keeping part of the
 * horizontal velocity.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_Jump", menuName = "Skill/Jump")]
public class garterexSkill_Jump : garterexSkill
{
    public float Strength = 6f;

    [System.NonSerialized]
    public float InheritVelocityX = 0.8f;

    protected override void OnEnter()
    {
        a3EffectPool.Spawn("GetGround", Owner.transform.position, Quaternion.LookRotation(Vector3.up));
        AudioController.Play("Jump");

        float playerYVelocity;

        // When falling, vertical speed becomes exactly Strength; otherwise 10% of the current
        // upward speed is added, e.g. Strength 6 and vy 5 give 6.5.
        if (Owner.Rigidbody.velocity.y < 0f)
        {
            playerYVelocity = Strength;
        }
        else
        {
            playerYVelocity = Strength + (Owner.Rigidbody.velocity.y * 0.1f);
        }

        // Horizontal speed is scaled by InheritVelocityX, e.g. 10 becomes 8 at the default 0.8.
        Owner.Rigidbody.velocity = new Vector2(Owner.Rigidbody.velocity.x * InheritVelocityX, playerYVelocity);
    }
}
