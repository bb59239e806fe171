/*
 * Holds a HUD node at a fixed viewport point and lets its child elements catch up with random
 * lags. Init needs the battle camera. It restores the start positions taken in Awake and records
 * each child's offset from the node, along with the node's viewport point. Every CheckTime
 * seconds, Update moves the node back to that point if the camera has shifted it. It also
 * schedules a delayed call per child to retarget the child at the node minus its offset. Every
 * frame, the children lerp toward their targets.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class garterexDynamicHudCommander : MonoBehaviour
{
    public Transform[] AllChildHud;
    /// <summary>
    /// Needs at least one entry per child, as OnTimeOut indexes it by child; x and y are the
    /// minimum and maximum delay in seconds.
    /// </summary>
    public Vector2[] RandomTimeMinMax = new Vector2[0];

    float _checkTimeLocal;
    public float CheckTime = 0.666f;

    Vector3[] _hudTargetPos;
    Vector3[] _hudStandPos;
    Vector3[] _hudStartPos;
    Vector3 _nodeStartPos;
    public float PosLerpSpeed = 2.5f;

    Vector2 _nodeTargetNormalPos;

    void Awake()
    {
        _hudTargetPos = new Vector3[AllChildHud.Length];
        _hudStandPos = new Vector3[AllChildHud.Length];
        // Where the node and the children stand before the first battle: each Init puts them back
        // there, as the camera starts each battle the same way.
        _nodeStartPos = transform.position;
        _hudStartPos = System.Array.ConvertAll(AllChildHud, h => h.position);
    }

    public void Init()
    {
        transform.position = _nodeStartPos;
        for (int i = 0; i < AllChildHud.Length; i++)
        {
            AllChildHud[i].position = _hudStartPos[i];
            _hudTargetPos[i] = AllChildHud[i].position;
            // The offset is stored as node minus child, so a retarget subtracts it from the node.
            _hudStandPos[i] = transform.position - AllChildHud[i].position;
        }
        this._nodeTargetNormalPos = garterexBattleCamera.Instance.WorldToViewportPoint(transform.position);
    }

    void Update()
    {
        _checkTimeLocal -= TimeScaleTree.GeneralDeltaTime;
        if (_checkTimeLocal < 0)
        {
            _checkTimeLocal = CheckTime;
            OnTimeOut();
        }

        for (int i = 0; i < AllChildHud.Length; i++)
        {
            // The lerp covers a fixed fraction each frame: at 60 fps and 2.5, about 4% of the
            // remaining gap.
            AllChildHud[i].position = Vector3.Lerp(AllChildHud[i].position, _hudTargetPos[i], TimeScaleTree.GeneralDeltaTime * PosLerpSpeed);
        }
    }

    private void OnTimeOut()
    {
        Vector2 nodeCurrPos = garterexBattleCamera.Instance.WorldToViewportPoint(transform.position);

        // Exact comparison: any shift in viewport position triggers a realignment.
        if (nodeCurrPos != this._nodeTargetNormalPos)
        {
            var pos = garterexBattleCamera.Instance.ViewportToWorldPoint(this._nodeTargetNormalPos);
            // Only x and y follow the viewport point; the node's depth is kept.
            pos.z = transform.position.z;
            transform.position = pos;

            // Earlier delayed moves are killed so an old target cannot land after a newer one.
            foreach (var tween in _delayedMoves)
            {
                tween.Kill();
            }

            for (int i = 0; i < AllChildHud.Length; i++)
            {
                var time = UnityEngine.Random.Range(RandomTimeMinMax[i].x, RandomTimeMinMax[i].y);
                var i1 = i;
                var tween = TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General,time, () =>
                {
                    // Only the x and y of the offset are applied, so each child's target keeps the
                    // node's z.
                    _hudTargetPos[i1] = transform.position - _hudStandPos[i1].y * Vector3.up - _hudStandPos[i1].x * Vector3.right;
                });
                _delayedMoves.Add(tween);
            }
        }




    }

    readonly System.Collections.Generic.List<DG.Tweening.Tween> _delayedMoves = new System.Collections.Generic.List<DG.Tweening.Tween>();
}
