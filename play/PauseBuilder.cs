// The pause panel of the HUD.
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        static garterexPausePanel BuildPausePanel(Transform hud)
        {
            return Go("PausePanel", hud, active: false).Add<garterexPausePanel>();
        }
    }
}
