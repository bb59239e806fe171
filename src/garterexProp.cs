/*
 * Base for objects a pawn launches. Init records the owner, removes destroyed entries from the
 * owner's CachedPropList, adds this prop to the list, and then hands the velocity to the
 * subclass's Setup.
 */
using UnityEngine;

public abstract class garterexProp : MonoBehaviour
{
    [System.NonSerialized]
    protected garterexPawn Owner;

    public void Init(garterexPawn owner, Vector2 velocity)
    {
        Owner = owner;

        for (int i = Owner.CachedPropList.Count - 1; i >= 0; i--)
        {
            if(!Owner.CachedPropList[i])
            {
                Owner.CachedPropList.RemoveAt(i);
            }
        }

        Owner.CachedPropList.Add(this);

        Setup(velocity);
    }

    protected abstract void Setup(Vector2 velocity);
}
