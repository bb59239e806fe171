/*
 * Lays out and fills a row of tiered MP bars, with one garterexSpriteBar child for each WidthArr
 * entry. Refresh rebuilds the children whenever their count differs from WidthArr, then places and
 * orients them by CostType. It then sets each tier's fill, height and blink from
 * FirstEnableTierIndex and FirstDisableTierValue01. It runs every frame in play mode and on demand
 * from the context menu in the editor; PlayEffect and ShowPunch each act on a single tier.
 */
using UnityEngine;

[ExecuteInEditMode]
public class garterexMpBar : MonoBehaviour
{
    public float[] WidthArr = { 2.50f, 1.25f };

    public garterexSkill.CostType CostType;
    public int FirstEnableTierIndex;
    [Range(0.0f, 1.0f)]
    public float FirstDisableTierValue01;

    public float Interval = 0.2f;

    public float ChargingHeight = 0.1f;
    public float ReadyHeight = 0.12f;

    public GameObject SpriteBarPrefab;
    garterexSpriteBar[] _spriteBarArr;

    public ParticleSystem Effect;

    void Update()
    {
        // ExecuteInEditMode makes Update run in the editor too; this check leaves editor refreshes
        // to the context menu.
        if (Application.isPlaying)
        {
            Refresh();
        }
    }

    void OnEnable()
    {
        // Passing true includes inactive children, so hidden bars are counted against WidthArr.
        _spriteBarArr = GetComponentsInChildren<garterexSpriteBar>(true);
    }

    void OnValidate()
    {
    }

    [ContextMenu("Refresh")]
    void Refresh()
    {
        if (_spriteBarArr.Length != WidthArr.Length)
        {
            for (int i = 0; i < _spriteBarArr.Length; i++)
            {
                // DestroyImmediate, unlike Destroy, removes the old bars before the lookup below,
                // so the new array holds only the fresh bars.
                DestroyImmediate(_spriteBarArr[i].gameObject);
            }

            for (int i = 0; i < WidthArr.Length; i++)
            {
                GameObject go = Instantiate(SpriteBarPrefab);
                go.transform.parent = this.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
            }

            // The new bars were activated above, so this lookup finds them all even though it
            // skips inactive children.
            _spriteBarArr = GetComponentsInChildren<garterexSpriteBar>();
        }

        Vector3 posAdder = Vector3.zero;

        if (CostType == garterexSkill.CostType.Keep || CostType == garterexSkill.CostType.KeepWithThreshold)
        {
            // Example with WidthArr {2.5, 1.25} and Interval 0.2: Keep places the bars at x -0.05
            // and -0.25, and Once places them at y 0 and 0.2.
            posAdder += Vector3.left * 0.05f;
        }

        for (int i = 0; i < _spriteBarArr.Length; i++)
        {
            if (i < WidthArr.Length)
            {
                _spriteBarArr[i].transform.localPosition = posAdder;
                // Once bars stack upward and stay horizontal; others step left and rotate -90°
                // into vertical columns.
                if (CostType == garterexSkill.CostType.Once)
                {
                    posAdder += Vector3.up * Interval;
                    // The height set here is overwritten by the tier loop below.
                    _spriteBarArr[i].Size = new Vector2(WidthArr[i], ChargingHeight);
                    _spriteBarArr[i].transform.localEulerAngles = Vector3.zero;
                }
                else
                {
                    posAdder += Vector3.left * Interval;
                    _spriteBarArr[i].Size = new Vector2(WidthArr[i], ChargingHeight);
                    _spriteBarArr[i].transform.localEulerAngles = Vector3.forward * -90;
                }
            }
            else
            {
                _spriteBarArr[i].gameObject.SetActive(false);
            }
        }

        // Tiers up to FirstEnableTierIndex are full and blinking; the next shows
        // FirstDisableTierValue01. For Keep it still shows as ready; for Once or threshold types
        // it shows as charging. Later tiers are empty.
        for (int i = 0; i < WidthArr.Length; i++)
        {
            // Example: FirstEnableTierIndex 0 with three tiers gives tier 0 full, tier 1 at
            // FirstDisableTierValue01 and tier 2 empty; at -1, tier 0 is the partial one.
            if (i < FirstEnableTierIndex + 1)
            {
                _spriteBarArr[i].Value01 = 1f;
                _spriteBarArr[i].Size.y = ReadyHeight;
                _spriteBarArr[i].ForegroundDisable = false;
                _spriteBarArr[i].SetBlink(true);
            }
            else if (i == FirstEnableTierIndex + 1)
            {
                _spriteBarArr[i].Value01 = FirstDisableTierValue01;

                if (CostType == garterexSkill.CostType.Once || CostType == garterexSkill.CostType.KeepWithThreshold)
                {
                    _spriteBarArr[i].Size.y = ChargingHeight;
                    _spriteBarArr[i].ForegroundDisable = true;
                    _spriteBarArr[i].SetBlink(false);
                }
                else if (CostType == garterexSkill.CostType.Keep)
                {
                    _spriteBarArr[i].Size.y = ReadyHeight;
                    _spriteBarArr[i].ForegroundDisable = false;
                    _spriteBarArr[i].SetBlink(true);
                }
                else
                {
                    // Other cost types only log; the value set above stays, while height and blink
                    // keep their previous state.
                    Debug.LogError("不支持的 CostType : " + CostType);
                }
            }
            else
            {
                _spriteBarArr[i].Value01 = 0;
                _spriteBarArr[i].Size.y = ChargingHeight;
                _spriteBarArr[i].ForegroundDisable = true;
                _spriteBarArr[i].SetBlink(false);
            }
        }
    }

    public void PlayEffect(int tier)
    {
        // The effect sits half the tier's width to the left of the bar's position and is stretched
        // to 2.5 times the width, for example 6.25 for a 2.5 bar.
        Effect.transform.localPosition = _spriteBarArr[tier].transform.localPosition - Vector3.right * WidthArr[tier] * 0.5f;
        Effect.transform.localScale = new Vector3(WidthArr[tier] * 2.5f, 0.75f, 1);
        Effect.Play(true);
    }

    public void ShowPunch(int tier)
    {
        // Tiers beyond the bar array are ignored.
        if (tier < _spriteBarArr.Length)
        {
            _spriteBarArr[tier].ShowPunch();
        }
    }
}
