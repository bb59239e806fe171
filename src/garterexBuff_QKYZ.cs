/*
 * Sprays coin props from the weapon while the owner is alive, through a coroutine started on
 * awake. Each batch of ShootCountPerSecond shots costs the owner one coin. With no coins it waits
 * a second and checks again. Updates return true once the coroutine sets _over after the owner
 * dies. Destroy returns the dice head to Rotating with fire hidden.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class garterexBuff_QKYZ : garterexBuff {
    public GameObject TongQianPrefab;

    [NonSerialized]
    public float    MinStartSpeed = 14.3f;
    [NonSerialized]
    public float    MaxStartSpeed = 14.5f;
    [NonSerialized]
    public float    Scatter = 0.2f;
    [NonSerialized]
    public float    VelocityInheritMultiplier = 0.1f;
    [NonSerialized]
    public int      ShootCountPerSecond = 6;

    float           _shootInterval;
    bool            _over;
    garterexDiceHead _head;

    public override BuffType GetBuffType() {
        return BuffType.DiscardSelf;
    }

    protected override void OnAwakeBuff() {
        _head = Owner.Weapon.GetComponentInChildren<garterexDiceHead>();
        _over = false;

        Owner.StartCoroutine(InternalProcess());

        // Set after the coroutine starts, which still works because the coroutine's first wait of
        // 0.3 s comes before it reads this value; 6 shots a second gives about 0.167 s.
        _shootInterval = 1f / ShootCountPerSecond;
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        if (_over) {
            return true;
        }

        return false;
    }

    protected override void OnDestroyBuff() {
        _head.CurrentState =  garterexDiceHead.State.Rotating;
        _head.ShowFire = false;
    }

    IEnumerator InternalProcess() {
        _head.CurrentState = garterexDiceHead.State.Crazy;
        _head.ShowFire = true;

        yield return TimeScaleTree.WaitForSeconds(0.3f, TimeScaleTree.ScaleType.General);

        // Owner.Alive is checked only between batches, so a started batch fires all its shots.
        while (Owner.Alive) {
            if (Owner.CurrentTongQian > 0) {
                for (var i = 0; i < ShootCountPerSecond; ++i) {
                    Shoot();
                    yield return TimeScaleTree.WaitForSeconds(_shootInterval, TimeScaleTree.ScaleType.General);
                }

                // Coin is spent after its shots, so one coin buys about one second of 6 shots.
                Owner.GetTongQian(-1);
            }
            else {
                //Keep wait.
                yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
            }
        }

        _over = true;
    }

    void Shoot() {
        a3EffectPool.Spawn("ExplosionTongQian", Owner.Weapon.WeaponRenderer.bounds.center, Quaternion.identity);

        var spawnPos = Owner.Weapon.WeaponCollider.bounds.center;
		var velocity = 0f;
		var scatter = 0f;

	 	velocity = UnityEngine.Random.Range(MinStartSpeed, MaxStartSpeed);
		scatter = UnityEngine.Random.Range(-Scatter, Scatter);
         
        // Launch velocity is 10% of the weapon head's velocity, plus 14.3..14.5 along the weapon's
        // right axis and up to ±0.2 along its up axis.
        var crazyVelocity =(Vector3)(Owner.Weapon.LastWeaponHeadVelocity* VelocityInheritMultiplier + (Vector2)Owner.Weapon.transform.right * velocity+ (Vector2)Owner.Weapon.transform.up * scatter);

        var tongQian = UnityEngine.Object.Instantiate(TongQianPrefab, spawnPos, Quaternion.identity);
        var prop = tongQian.GetComponent<garterexProp>();
        prop.Init(Owner, crazyVelocity);

        AudioController.Play("PhysicalShoot", 0.75f, 0, 0);
    }
}
