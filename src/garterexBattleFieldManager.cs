/*
 * A singleton that keeps exactly one of its arena objects active. Switch deactivates them all and
 * activates the chosen index, and Next steps through them in a wrap-around order, then reapplies
 * the new arena's current color scheme.
 */
using UnityEngine;

public class garterexBattleFieldManager : MonoBehaviour
{
    //############[single instance]#############//

    private static garterexBattleFieldManager _inst;
    public Transform[] AllBattleField;

    public static garterexBattleFieldManager Instance
    {
        get
        {
            return _inst;
        }
    }

    private void Awake()
    {
        _inst = this;
    }

    private int _index;

    public void Switch(int index)
    {
        _index = index;

        foreach (var t in AllBattleField)
        {
            t.gameObject.SetActive(false);
        }

        // An index outside the array throws here, after every arena has already been deactivated.
        AllBattleField[index].gameObject.SetActive(true);
    }

    public void Next()
    {
        _index++;

        // Wraps to the first arena; for example, with 3 arenas, index 2 steps to 0.
        if (_index == AllBattleField.Length)
            _index = 0;

        Switch(_index);

        garterexBattleField field = GetCurrentField();

        field.Refresh();
    }

    /// <summary>
    /// Each arena must carry a garterexBattleField or Refresh fails.
    /// </summary>
    public garterexBattleField GetCurrentField()
    {
        return AllBattleField[_index].GetComponent<garterexBattleField>();
    }
}
