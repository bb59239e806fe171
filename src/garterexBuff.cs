/*
 * An abstract base for a timed effect on a pawn. SetLifeTime sets both the full duration and the
 * countdown, AwakeBuff binds the owner and calls the subclass start hook, and UpdateBuff counts
 * the timer down and returns true once the buff should end. DestroyBuff runs the subclass cleanup
 * hook and then hands the object back to garterexBuffManager's pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public abstract class garterexBuff
{
    public enum BuffType
    {
        //保留旧的，新的覆盖
        ReplaceOld,
        //保留旧的，时间续为新的
        AddLifeTime2Old,
        IgnoreOld,
        DiscardSelf,
    }

    public string Name;
    private float _lifeTime;

    protected float LifeTime
    {
        get { return _lifeTime; }
    }

    /// <summary>
    /// Starts at -1, so a buff whose lifetime was never set reports expiry on its first update.
    /// </summary>
    private float _timer = -1;

    protected garterexPawn Owner;

    public float Timer
    {
        get { return _timer; }
    }

    /// <summary>
    /// Elapsed time: with a lifetime of 3 and 1 left on the timer, this returns 2.
    /// </summary>
    public float TimerPast
    {
        get { return _lifeTime - _timer; }
    }

    public void SetLifeTime(float val)
    {
        _timer = val;
        _lifeTime = val;
    }

    public void AwakeBuff(garterexPawn pawn)
    {
        Owner = pawn;
        OnAwakeBuff();
    }

    public bool UpdateBuff(float deltaTime)
    {
        _timer -= deltaTime;

        // Expiry wins over the subclass; OnUpdateBuff runs only while time remains, and a true
        // return from it also ends the buff.
        if (_timer <= 0)
        {
            return true;
        }
        else
        {
            return OnUpdateBuff(deltaTime);
        }
    }

    protected abstract void OnAwakeBuff();

    protected abstract bool OnUpdateBuff(float deltaTime);

    protected abstract void OnDestroyBuff();

    public void DestroyBuff()
    {
        OnDestroyBuff();

        ReturnToPool();
    }

    public void ReturnToPool()
    {
        garterexBuffManager.ReturnBuff(this);
    }

    virtual public BuffType GetBuffType()
    {
        return BuffType.ReplaceOld;
    }

    virtual public bool CanJoinIn(garterexPawn owner)
    {
        return true;
    }
}
