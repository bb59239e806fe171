// Stands in for JulienFoucher SpriteTrail (a render effect): keeps the trail's on/off state, draws nothing.
using UnityEngine;

namespace JulienFoucher
{
    public class SpriteTrail : MonoBehaviour
    {
        bool m_Enabled;

        public void EnableTrail()
        {
            m_Enabled = true;
        }

        public void DisableTrail()
        {
            m_Enabled = false;
        }

        public bool IsEffectEnabled()
        {
            return m_Enabled;
        }
    }
}
