// Stands in for EvroVel UIDissolve (a UI dissolve effect): keeps the values the renderer would draw it from, draws nothing.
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
