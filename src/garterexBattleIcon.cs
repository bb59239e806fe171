/*
 * Swaps the icon under socket 0 with the icon under socket team, then tweens both to their new
 * socket's origin and full scale over 0.5 seconds. Each socket must have a child named "Icon".
 */
using UnityEngine;

public class garterexBattleIcon : MonoBehaviour
{
    public Transform[] IconSocketArr;

    public garterexPawnIcon GetPawnIcon(int team)
    {
        return IconSocketArr[team].Find("Icon").GetComponent<garterexPawnIcon>();
    }

    public void Refresh(int team)
    {
        garterexPawnIcon d1 = GetPawnIcon(0);//my
        garterexPawnIcon d2 = GetPawnIcon(team);//rival

        Transform t1 = d1.transform;
        Transform t2 = d2.transform;
        Transform p1 = GetPawnIcon(0).transform.parent;
        Transform p2 = GetPawnIcon(team).transform.parent;

        // After this swap, socket 0 holds the other icon; with team 0 both parents are the same
        // socket and nothing moves.
        t1.parent = p2;
        t2.parent = p1;
        
        TimeScaleDOTween.DOLocalMove(TimeScaleTree.ScaleType.General, t1, Vector3.zero, 0.5f);

        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, t1, Vector3.one, 0.5f);

        TimeScaleDOTween.DOLocalMove(TimeScaleTree.ScaleType.General, t2, Vector3.zero, 0.5f);

        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, t2, Vector3.one, 0.5f);
    }
}
