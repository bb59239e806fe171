/*
 * Pools buff objects so they can be reused. GetBuff hands out the first pooled buff that casts to
 * TBuff, or makes a new one named after the type, and sets its lifetime; ReturnBuff puts a buff
 * back in the pool. Both are static and go through the instance set in Awake, so that Awake must
 * run first. While ShowDebugLog is on, Update copies the pooled names into DebugLogList.
 */
using System.Collections.Generic;
using UnityEngine;

public class garterexBuffManager : MonoBehaviour
{
    public List<string> DebugLogList = new List<string>();
    public bool ShowDebugLog;

    private static garterexBuffManager instance;
    private readonly List<garterexBuff> _buffsForReuse = new List<garterexBuff>();

    public static garterexBuffManager Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }

    public static TBuff GetBuff<TBuff>(float lifetime) where TBuff : garterexBuff, new()
    {
        TBuff tBuff = null;
        for (var i = 0; i < instance._buffsForReuse.Count; i++)
        {
            // The as cast also matches subclasses of TBuff, so a pooled subclass can be handed out
            // for a base-type request.
            tBuff = instance._buffsForReuse[i] as TBuff;
            if (tBuff != null) break;
        }

        if (tBuff != null)
        {
            instance._buffsForReuse.Remove(tBuff);
        }
        else
        {
            tBuff = new TBuff();
            tBuff.Name = typeof(TBuff).ToString();
        }

        tBuff.SetLifeTime(lifetime);
        return tBuff;
    }

    public static void ReturnBuff(garterexBuff buff)
    {
        instance._buffsForReuse.Add(buff);
    }

    void Update()
    {
        if (ShowDebugLog)
        {
            DebugLogList.Clear();
            for (var i = 0; i < _buffsForReuse.Count; i++)
            {
                DebugLogList.Add(_buffsForReuse[i].Name);
            }
        }
    }
}
