/*
 * A static front for the PoolManager pool named "Effect", looked up on every call. Spawning places
 * the instance, makes sure it carries an a3EffectObject, and clears it. Despawning parks the
 * instance under the pool's transform.
 */
using UnityEngine;

public static class a3EffectPool
{
    static PathologicalGames.SpawnPool EffectPool
    {
        get { return PathologicalGames.PoolManager.Pools["Effect"]; }
    }

    public static a3EffectObject Spawn(string address, Vector3 positon, Quaternion rotation, Transform parent)
    {
        Transform t = EffectPool.Spawn(address);
        t.position = positon;
        t.rotation = rotation;
        // The parent is assigned after the world pose. Setting Transform.parent keeps that world
        // position and rotation.
        t.parent = parent;

        return GetOrAddEffectObject(t);
    }
    public static a3EffectObject Spawn(string address, Vector3 positon, Quaternion rotation)
    {
        Transform t = EffectPool.Spawn(address);
        t.position = positon;
        t.rotation = rotation;

        return GetOrAddEffectObject(t);
    }

    public static void Despawn(Transform t)
    {
        EffectPool.Despawn(t, EffectPool.transform);
    }

    public static bool IsSpawned(Transform t)
    {
        return EffectPool.IsSpawned(t);
    }

    static a3EffectObject GetOrAddEffectObject(Transform t)
    {
        var effectObject = t.GetComponent<a3EffectObject>();
        if (!effectObject)
        {
            effectObject = t.gameObject.AddComponent<a3EffectObject>();
        }
        // Reset on every spawn, so a recycled instance drops old particles and any pending delayed
        // stop.
        effectObject.Clear();
        return effectObject;
    }

    public static void ClearAll()
    {
        PathologicalGames.SpawnPool eff;
        // TryGetValue lets ClearAll do nothing when no "Effect" pool is registered.
        PathologicalGames.PoolManager.Pools.TryGetValue("Effect", out eff);
        if (eff)
        {
            Debug.Log("DespawnAll!");
            eff.DespawnAll();
        }
    }
}
