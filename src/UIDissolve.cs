// UI dissolve effect; the renderer draws it from the values kept here.
using UnityEngine;

namespace EvroVel.UIDissolve
{
    public class UIDissolve : MonoBehaviour
    {
        public float DissolveAmount;
        public Vector2 DissolveOffsetDir;

        public void Refresh()
        {
        }
    }
}
