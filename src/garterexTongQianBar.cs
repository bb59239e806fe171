/*
 * Lays out one copy of Template per counted item in rows of RowCount, adding or removing copies to
 * match the count passed to Refresh. The template stays hidden as the layout origin. Copies are
 * placed leftward by Interval.x per column and downward by Interval.y per row, and a newly added
 * last copy pops in from double scale.
 */
using UnityEngine;
using DG.Tweening;
using EvroVel;
using System.Collections.Generic;
using System;

public class garterexTongQianBar : MonoBehaviour
{
    public GameObject Template;

    [System.NonSerialized]
    public Vector2 Interval = new Vector2(0.325f, 0.325f);

    [System.NonSerialized]
    public int RowCount = 12;

    List<GameObject> __childs = new List<GameObject>();

	public void Refresh(int count)
    {
        Template.SetActive(false);

        // An equal count leaves the layout untouched.
        if (count == __childs.Count)
        {
            return;
        }
        
        bool bigger = false;

        if (count > __childs.Count)
        {
            int diff = count - __childs.Count;

            for (int i = 0; i < diff; i++)
            {
                // Made under the template's parent with its local position, rotation and scale.
                var child = GameObject.Instantiate<GameObject>(Template, Template.transform.parent, false);
                __childs.Add(child);
            }

            bigger = true;
        }
        else if (count < __childs.Count)
        {
            int diff = __childs.Count - count;

            // Removes from the front, indexes diff-1 down to 0, so the remaining copies move to
            // the first slots and are laid out again below.
            for (int i = diff - 1; i >= 0; i--)
            {
                if (__childs[i])
                {
                    GameObject.Destroy(__childs[i]);
                }

                __childs.RemoveAt(i);
            }
        }

        for (int i = 0; i < __childs.Count; i++)
        {
            // e.g. i 14 with RowCount 12 is row 1, column 2: 0.65 left of the template, then 0.325
            // down in world space.
            int row = (i / RowCount);

            var child = __childs[i];

            child.transform.parent = Template.transform.parent;
            child.transform.localPosition = Template.transform.localPosition - Vector3.right * (float)(i - row * RowCount) * Interval.x;
            child.transform.position = child.transform.position - Vector3.up * (float)row * Interval.y;
            child.SetActive(true);

            // Only the last copy animates, and only when the count grew.
            if (bigger && i == count - 1)
            {
                TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, child.transform, child.transform.localScale * 2.0f, 0.5f).From();
            }
        }
    }

    [ContextMenu("Test")]
    public void Test()
    {
        Refresh(30);
    }
}
