/*
 * Plays one selector side automatically on the general time scale. SetSelector starts the
 * coroutine, which waits 1 s and then starts a looping 0.06 s delayed call that feeds random left
 * and right presses. After another second it confirms two different random characters from indices
 * 0 to 3, one second apart, and stops the jiggle loop before the second pick.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class garterexSelectorInputer_Ai : MonoBehaviour
{
    private garterexSelector _selector;

    private List<int> tempRandomIndexList = new List<int>();

    private Tween _task;


    public static garterexSelectorInputer_Ai Create()
    {
        GameObject go = new GameObject("SelectorInputer Ai");
        garterexSelectorInputer_Ai inputer = go.AddComponent<garterexSelectorInputer_Ai>();
        return inputer;
    }


    public void Destroy()
    {
        Object.Destroy(base.gameObject);
    }


    public void SetSelector(garterexSelector selector)
    {
        this._selector = selector;
        base.StartCoroutine(this.Logic());
    }


    private IEnumerator Logic()
    {
        yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
        var task = TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, 0.06f, this.jiggleInput);
        task.SetLoops(-1);
        _task = task;
        yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
        this.tempRandomIndexList.Clear();
        this.tempRandomIndexList.Add(0);
        this.tempRandomIndexList.Add(1);
        this.tempRandomIndexList.Add(2);
        this.tempRandomIndexList.Add(3);
        // The two picks are drawn without replacement, and removing the first index ensures
        // select1 differs. For example, from 0,1,2,3 an index of 2 picks 2 and leaves 0,1,3.
        int index = Random.Range(0, this.tempRandomIndexList.Count);
        int select0 = this.tempRandomIndexList[index];
        this.tempRandomIndexList.RemoveAt(index);
        index = Random.Range(0, this.tempRandomIndexList.Count);
        int select1 = this.tempRandomIndexList[index];
        this._selector.RefreshConfirm(select0, 0);
        yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
        task.Kill(false);
        this._selector.RefreshConfirm(select1, 1);
        yield break;
    }

    /// <summary>
    /// Destroyed before the second pick, the inputer stops its jiggle loop too.
    /// </summary>
    private void OnDestroy()
    {
        if (_task != null)
        {
            _task.Kill(false);
        }
    }


    /// <summary>
    /// The random left and right presses only move the cursor for show. The confirmed picks come
    /// from Logic, not from the cursor position.
    /// </summary>
    private void jiggleInput()
    {
        this._selector.SetInput(false, false, Random.value > 0.5f, Random.value > 0.5f, false, false);
    }
}
