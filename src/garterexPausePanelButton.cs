/*
 * Inspector data for one pause-menu button, read by garterexPausePanel: what confirming hides or
 * shows, which child gets focus, and where cancel goes.
 */
using UnityEngine;

public class garterexPausePanelButton : MonoBehaviour
{
    [Header("confirm 时，隐藏哪个物体")]
    public GameObject DeactiveObj;
    [Header("confirm 时，激活哪个物体")]
    public GameObject ActiveObj;
    public int ActiveButtonIndexInObj;
    [Header("confirm 时，是否有需要被调用的方法")]
    public bool ContainMessage;
    [Header("光标停在这个 button 上时，点击了 cancel，转换成一个 confirm 事件，给哪个物体。")]
    public garterexPausePanelButton CancelButton;

}
