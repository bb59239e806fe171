// The battle view.
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        static void BuildBattleView(GameObject battle)
        {
            battle.Add<garterexGame_BattleView>();
        }

        static garterexLocalizationCenter.Item[] Localization()
        {
            return new garterexLocalizationCenter.Item[0];
        }
    }
}
