// The pause panel of the HUD and the localization items.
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

        static garterexLocalizationCenter.Item[] Localization()
        {
            return new garterexLocalizationCenter.Item[0];
        }
    }
}
