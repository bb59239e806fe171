/*
 * A delayed blast that knocks things away. Do starts a coroutine that plays the charge effect and
 * waits waitDuration in general scaled time. It then pushes everything in the radius, swaps
 * effects, and destroys the object two seconds later. Pawns other than the causer get a 0.3 s
 * input-ignore buff and a 0.5 s hitback buff. Other bodies have their velocity set.
 */
using UnityEngine;
using System.Collections;

public class garterexHitBackExplosion : MonoBehaviour
{

    garterexPawn _causer;

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, _radius);
    }

    public ParticleSystem ChargingEffect;
    public ParticleSystem ChangeOverEffect;
    bool _damagePlayer = true;
    readonly float _midEffectForce = 1;
    readonly float _maxForce = 12;
    readonly float _radius = 5;
    [ContextMenu("Do")]
    void Do()
    {
        // The context-menu version uses a 1 second wait and no causer.
        Do(1);
    }
    public void Do(float waitDuration, garterexPawn causer= null,bool damagePlayer = true)
    {
        _causer = causer;
        _damagePlayer = damagePlayer;
        StartCoroutine(ChargeAndBlast(waitDuration));
    }
    IEnumerator ChargeAndBlast(float waitDuration)
    {
        ChargingEffect.Play(true);
        yield return TimeScaleTree.WaitForSeconds(waitDuration, TimeScaleTree.ScaleType.General);
        if (_damagePlayer)
        {
            var cols = Physics2D.OverlapCircleAll(transform.position, _radius, 4865);
            foreach (var col in cols)
            {
                // The distance is taken before the direction is reshaped.
                var forceDir = (Vector2)(col.transform.position - transform.position);
                var distance = forceDir.magnitude;
                // Only the side survives: y set to 1 and x to the sign give a direction 45 degrees
                // upward and away from the center once normalized; Mathf.Sign returns 1 for 0.
                forceDir.y = 1;
                forceDir.x = Mathf.Sign(forceDir.x);
                var normalizedForceDir = forceDir.normalized;
                var forceMag = a.Utility.Remap(distance, 0, _radius, _maxForce, _midEffectForce);
                var pawnCollider = col.GetComponent<a3Collider>();
                if (pawnCollider)
                {
                    var root = pawnCollider.Root.GetComponent<garterexPawn>();
                    // With no causer given, every pawn in range is hit.
                    if (_causer != root)
                    {
                        var buff = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(.3f);
                        root.GetBuff(buff);
                        var hitBackBuff = garterexBuffManager.GetBuff<garterexBuff_Hitback>(.5f);
                        hitBackBuff.Velocity = normalizedForceDir * forceMag;
                        root.GetBuff(hitBackBuff);
                    }
                }
                else if (col.attachedRigidbody)
                {
                    col.attachedRigidbody.velocity = normalizedForceDir * forceMag;
                }
            }
        }
        ChargingEffect.Stop(true);
        ChangeOverEffect.Play(true);
        yield return TimeScaleTree.WaitForSeconds(2, TimeScaleTree.ScaleType.General);
        Destroy(gameObject);
    }

}
