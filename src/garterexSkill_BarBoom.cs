using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_BarBoom", menuName = "Skill/BarBoom")]
public class garterexSkill_BarBoom : garterexSkill
{
    /// <summary>
    /// Makes all four HUD bars fall under physics; this asset never sets them back.
    /// </summary>
    protected override void OnEnter()
    {
        ReleaseBar("P1Hp");
        ReleaseBar("P2Hp");
        ReleaseBar("P1Mp");
        ReleaseBar("P2Mp");
    }

    private void ReleaseBar(string barName)
    {
        // Each bar must exist by this name under Battle with an garterexSpriteBar, or this throws.
        garterexGame.Instance.Battle.Find(barName).GetComponent<garterexSpriteBar>().Rigidbody.bodyType = RigidbodyType2D.Dynamic;
    }
}
