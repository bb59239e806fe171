/*
 * Gives a selection slot an index parsed from its name and links it to neighbors in four
 * directions.
 */
using UnityEngine;

public class garterexSelectButton : MonoBehaviour
{
    public garterexSelectButton Up;
    public garterexSelectButton Down;
    public garterexSelectButton Left;
    public garterexSelectButton Right;
    private int _index;

    public int Index => _index;

    private void Awake()
    {
        // "Socket3" gives 3; a name that does not parse logs an error and leaves the index at 0.
        var text = gameObject.name.Replace("Socket", string.Empty);
        if (int.TryParse(text, out var num))
            _index = num;
        else
            Debug.LogError("Parse failed!   " + gameObject.name);
    }
}
