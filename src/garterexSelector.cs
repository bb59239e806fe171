/*
 * Runs one side's two-pick character selection on a grid of linked buttons. An inputer calls
 * SetInput to latch key presses, and FixedUpdate consumes them once per physics step: it moves the
 * cursor, confirms a pick into slot 0 and then slot 1, or cancels slot 0, and then clears the
 * latches. Each cursor move rebuilds a preview weapon, name board and skill text with staggered
 * fade and slide-in tweens. A confirmed pick spawns a pawn at its slot socket, and navigation
 * skips its button afterwards. The Rival selector's picks decide the skin: a character the rival
 * already holds gets skin 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class garterexSelector : MonoBehaviour
{
    /// <summary>
    /// These are latched input flags. SetInput only sets them and FixedUpdate clears them all after
    /// handling, so a press that arrives between physics steps is acted on once.
    /// </summary>
    private bool KeyUp;

    private bool KeyDown;

    private bool KeyLeft;

    private bool KeyRight;

    private bool KeyConfirm;

    private bool KeyCancel;

    public Transform SelectMark;

    public GameObject ConfirmMarkPrefab;

    public Transform[] PawnPosSocketArr;

    public SpriteRenderer NameBoardRendererVertical;

    public SpriteRenderer NameBoardRendererHorizontal;

    private SpriteRenderer selectedNameBoard;

    public SpriteRenderer IntroBoardRenderer;

    public SpriteRenderer ReadyRenderer;

    /// <summary>
    /// Holds the Ready sprite's local position, captured in Awake. RefreshDisplayObjs puts the
    /// sprite back there each time Ready is shown.
    /// </summary>
    public Vector3 _readyRendererLocalPos;

    private Color ReadyOriginColor;

    public Transform PendingWeaponSocketVertical;

    public Transform PendingWeaponSocketHorizontal;

    public Transform PendingSkillSocket;

    public SpriteRenderer LockRenderer;

    /// <summary>
    /// Invoked at the end of RefreshConfirm with this side's facing flag. It is called without a
    /// null check, so it has to be assigned before any pick is confirmed.
    /// </summary>
    public Action<bool> OnRefreshConfirm;

    public Action OnFixedUpdateComplete;

    [NonSerialized]
    public garterexSelector Rival;

    private bool _inited;

    private garterexSelectButton[] ButtonArr;

    private garterexSelectButton currentButton;

    /// <summary>
    /// The two pick slots. result0 is filled first and result1 second; when both are non-null,
    /// selection is complete.
    /// </summary>
    private garterexSelector.ResultWrapper result0;

    private garterexSelector.ResultWrapper result1;

    private garterexPawn SelectedPawn;

    private garterexVerticalTextSprite SelectedPawnVerticalText;

    private bool _isFace;

    public bool Inited
    {
        get
        {
            return this._inited;
        }
    }


    public garterexSelectButton CurrentButton
    {
        get
        {
            return this.currentButton;
        }
    }


    private void Awake()
    {
        this.SelectMark.gameObject.SetActive(false);
        this.ReadyOriginColor = this.ReadyRenderer.color;
        this._readyRendererLocalPos = this.ReadyRenderer.transform.localPosition;
    }


    private void OnDestroy()
    {
        this.OnFixedUpdateComplete = null;
        this.OnRefreshConfirm = null;
    }


    /// <summary>
    /// Returns early before Init or while the general time scale is below 1, and the latches stay
    /// as they were. SetInput refuses new presses under the same time-scale condition.
    /// </summary>
    private void FixedUpdate()
    {
        if (!this._inited)
        {
            return;
        }
        if (TimeScaleTree.GeneralScale < 1f)
        {
            return;
        }
        if (!this.IsSelectComplete())
        {
            if (this.KeyUp || this.KeyDown || this.KeyLeft || this.KeyRight)
            {
                // When several directions are latched in one step, only one is used, with priority
                // Up, Down, Left, then Right.
                garterexSelector.SelectDirection direction = garterexSelector.SelectDirection.Right;
                if (this.KeyUp)
                {
                    direction = garterexSelector.SelectDirection.Up;
                }
                else if (this.KeyDown)
                {
                    direction = garterexSelector.SelectDirection.Down;
                }
                else if (this.KeyLeft)
                {
                    direction = garterexSelector.SelectDirection.Left;
                }
                else
                {
                    direction = garterexSelector.SelectDirection.Right;
                }
                garterexSelectButton nextButton = this.GetNextButton(this.currentButton, direction);
                if (nextButton != this.currentButton)
                {
                    this.RefreshIndex(nextButton.Index);
                }
                // The change sound plays even when the move was blocked and the cursor stayed
                // where it was.
                AudioController.Play("Change");
            }
            if (this.KeyConfirm)
            {
                // A locked character cannot be confirmed, although the confirm sound still plays.
                // A confirm fills slot 0 first and slot 1 second.
                if (!garterexPawnManager.Instance.PlayerPawnPackArr[this.currentButton.Index].Lock)
                {
                    if (this.result0 == null)
                    {
                        this.RefreshConfirm(this.currentButton.Index, 0);
                    }
                    else if (this.result1 == null)
                    {
                        this.RefreshConfirm(this.currentButton.Index, 1);
                    }
                }
                AudioController.Play("Confirm");
            }
        }
        // Cancel works only while slot 0 alone is filled. Once both slots are filled the picks are
        // final, and input never cancels slot 1.
        if (this.result1 == null && this.result0 != null && this.KeyCancel)
        {
            this.RefreshCancel(0);
            AudioController.Play("Change");
        }
        this.KeyUp = false;
        this.KeyDown = false;
        this.KeyLeft = false;
        this.KeyRight = false;
        this.KeyConfirm = false;
        this.KeyCancel = false;
        // Fires after the latches are cleared, on every step that got past the early returns.
        if (this.OnFixedUpdateComplete != null)
        {
            this.OnFixedUpdateComplete();
        }
    }


    public bool IsSelectComplete()
    {
        return this.result1 != null && this.result0 != null;
    }


    /// <summary>
    /// Stores the grid and the starting button, shows the cursor and builds the first preview.
    /// FixedUpdate stays idle until _inited is set at the very end.
    /// </summary>
    public void Init(garterexSelectButton firstButton, bool isFace, garterexSelectButton[] buttons)
    {
        this.currentButton = firstButton;
        this._isFace = isFace;
        this.ButtonArr = buttons;
        this.SelectMark.gameObject.SetActive(true);
        this.RefreshDisplayObjs();
        this.SelectMark.transform.position = this.currentButton.transform.position;
        this._inited = true;
    }


    /// <summary>
    /// Tears down the previous preview, then rebuilds it for currentButton. A null button, meaning
    /// both picks are made, hides the cursor and pops in the Ready sprite: its scale animates from
    /// 2.4 to the 1.8 it was just given over 0.12 s, and it fades in from alpha 0 over 0.08 s.
    /// </summary>
    private void RefreshDisplayObjs()
    {
        if (this.SelectedPawn)
        {
            this.SelectedPawn.Destroy();
        }
        if (this.SelectedPawnVerticalText)
        {
            UnityEngine.Object.Destroy(this.SelectedPawnVerticalText.gameObject);
        }
        if (this.selectedNameBoard)
        {
            UnityEngine.Object.Destroy(this.selectedNameBoard.gameObject);
        }
        this.LockRenderer.gameObject.SetActive(false);
        if (this.currentButton == null)
        {
            this.SelectMark.gameObject.SetActive(false);
            this.ReadyRenderer.gameObject.SetActive(true);
            this.ReadyRenderer.transform.localScale = Vector3.one * 1.8f;
            this.ReadyRenderer.transform.localPosition = this._readyRendererLocalPos;
            this.ReadyRenderer.transform.DOKill(false);
            TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, this.ReadyRenderer.transform, Vector3.one * 2.4f, 0.12f).From();
            this.ReadyRenderer.color = this.ReadyOriginColor;
            this.ReadyRenderer.DOKill(false);
            TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, this.ReadyRenderer, 0f, 0.08f).From();
        }
        else
        {
            this.SelectMark.transform.position = this.currentButton.transform.position;
            // A locked character shows only the lock sprite and gets no preview pawn.
            if (garterexPawnManager.Instance.PlayerPawnPackArr[this.currentButton.Index].Lock)
            {
                this.LockRenderer.gameObject.SetActive(true);
            }
            else
            {
                // If the rival has already picked this character, the preview uses skin 1 instead
                // of 0.
                int skinId = (!this.HaveSelected(this.currentButton.Index)) ? 0 : 1;
                // The preview pawn is spawned 1000 units below the origin and deactivated. Its
                // weapon has physics simulation turned off and is moved to the pending socket for
                // display.
                this.SelectedPawn = garterexPawnManager.Instance.CreatePlayerPawn(this.currentButton.Index, Vector3.down * 1000f, skinId);
                this.SelectedPawn.Presentation.SetFaceDirection(!this._isFace, false);
                this.SelectedPawn.CreateWeapon(this._isFace);
                this.SelectedPawn.Weapon.SetFace(!this._isFace);
                this.SelectedPawn.Weapon.SetColor(this._isFace);
                this.SelectedPawn.gameObject.SetActive(false);
                this.SelectedPawn.Weapon.Rigidbody.simulated = false;
                // The localization setting chooses a horizontal or a vertical layout, and both the
                // weapon socket and the name board template follow that choice.
                if (garterexLocalizationCenter.Instance.UseHorizontalNameBoard)
                {
                    this.SelectedPawn.Weapon.transform.SetPositionAndRotation(this.PendingWeaponSocketHorizontal.position, this.PendingWeaponSocketHorizontal.rotation);
                }
                else
                {
                    this.SelectedPawn.Weapon.transform.SetPositionAndRotation(this.PendingWeaponSocketVertical.position, this.PendingWeaponSocketVertical.rotation);
                }
                SpriteRenderer nameBoardTemplate = (!garterexLocalizationCenter.Instance.UseHorizontalNameBoard) ? this.NameBoardRendererVertical : this.NameBoardRendererHorizontal;
                // The name board is a copy of the template, placed at the template's position, so
                // the template itself is never changed and can be reused.
                this.selectedNameBoard = UnityEngine.Object.Instantiate<SpriteRenderer>(nameBoardTemplate);
                this.selectedNameBoard.gameObject.SetActive(true);
                this.selectedNameBoard.transform.position = nameBoardTemplate.transform.position;
                this.selectedNameBoard.sprite = garterexPawnManager.Instance.GetPlayerPawnNameBoardSprite(this.SelectedPawn.Id);
                GameObject pawnSkillTextPrefab = garterexPawnManager.Instance.GetPlayerPawnSkillTextPrefab(this.SelectedPawn.Id);
                this.SelectedPawnVerticalText = UnityEngine.Object.Instantiate(pawnSkillTextPrefab).GetComponent<garterexVerticalTextSprite>();
                this.SelectedPawnVerticalText.SetDir(this._isFace);
                this.SelectedPawnVerticalText.transform.position = this.PendingSkillSocket.transform.position;
                this.ReadyRenderer.gameObject.SetActive(false);
                // The entrance is staggered: the name board starts after 0.08 s, the weapon after
                // 0.16 s and the skill text after 0.24 s. Each fades in and slides in over 0.16 s
                // from 0.2 units to one side, and _isFace picks the side.
                TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, this.selectedNameBoard, 0f, 0.16f).From().SetDelay(0.08f);
                TimeScaleDOTween.DOMove(TimeScaleTree.ScaleType.General, this.selectedNameBoard.transform, this.selectedNameBoard.transform.position + this.selectedNameBoard.transform.right * ((!this._isFace) ? 0.2f : -0.2f), 0.16f, false).From().SetDelay(0.08f);
                SpriteRenderer[] weaponRenderers = this.SelectedPawn.Weapon.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spriteRenderer in weaponRenderers)
                {
                    spriteRenderer.DOKill(false);
                    TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, spriteRenderer, 0f, 0.16f).From().SetDelay(0.16f);
                }
                this.SelectedPawn.Weapon.transform.DOKill(false);
                TimeScaleDOTween.DOMove(TimeScaleTree.ScaleType.General, this.SelectedPawn.Weapon.transform, this.SelectedPawn.Weapon.transform.position + Vector3.right * ((!this._isFace) ? 0.2f : -0.2f), 0.16f, false).From().SetDelay(0.16f);
                SpriteRenderer[] textRenderers = this.SelectedPawnVerticalText.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spriteRenderer in textRenderers)
                {
                    spriteRenderer.DOKill(false);
                    TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, spriteRenderer, 0f, 0.16f).From().SetDelay(0.24f);
                }
                this.SelectedPawnVerticalText.transform.DOKill(false);
                TimeScaleDOTween.DOMove(TimeScaleTree.ScaleType.General, this.SelectedPawnVerticalText.transform, this.SelectedPawnVerticalText.transform.position + Vector3.right * ((!this._isFace) ? 0.2f : -0.2f), 0.16f, false).From().SetDelay(0.24f);
            }
        }
    }


    /// <summary>
    /// Follows the neighbor link in the given direction. A neighbor that is the slot-0 pick is
    /// skipped by recursing one more step the same way. If that still gives nothing, or the slot-0
    /// pick again, the cursor stays on current. Example: moving Right from A, where A.Right is pick
    /// P and P.Right is B, returns B; if P.Right is null, it returns A.
    /// </summary>
    private garterexSelectButton GetNextButton(garterexSelectButton current, garterexSelector.SelectDirection direction)
    {
        garterexSelectButton next;
        switch (direction)
        {
            case garterexSelector.SelectDirection.Up:
                next = current.Up;
                break;
            case garterexSelector.SelectDirection.Down:
                next = current.Down;
                break;
            case garterexSelector.SelectDirection.Left:
                next = current.Left;
                break;
            case garterexSelector.SelectDirection.Right:
                next = current.Right;
                break;
            default:
                throw new ArgumentOutOfRangeException("direction", direction, null);
        }
        if (next && this.result0 != null && next == this.result0.SelectButton)
        {
            next = this.GetNextButton(next, direction);
        }
        if (!next || (this.result0 != null && next == this.result0.SelectButton))
        {
            next = current;
        }
        return next;
    }


    /// <summary>
    /// Destroys the preview pawn and both picks' pawns and marks, then leaves the selector
    /// uninitialized. Both slots are dereferenced directly, so both picks must be present.
    /// </summary>
    public void Clear()
    {
        if (this.SelectedPawn)
        {
            this.SelectedPawn.Destroy();
        }
        this.result0.Destroy();
        this.result1.Destroy();
        this.result0 = (this.result1 = null);
        this._inited = false;
    }


    /// <summary>
    /// Returns the picks in slot order with their matching skins. An empty slot is left out, so
    /// each list holds 0 to 2 entries.
    /// </summary>
    public void GetResultIndexList(out List<int> indexList, out List<int> skinIdList)
    {
        indexList = new List<int>();
        skinIdList = new List<int>();
        if (this.result0 != null)
        {
            indexList.Add(this.result0.SelectButton.Index);
            skinIdList.Add(this.result0.Skin);
        }
        if (this.result1 != null)
        {
            indexList.Add(this.result1.SelectButton.Index);
            skinIdList.Add(this.result1.Skin);
        }
    }


    /// <summary>
    /// Returns -1 when slot 0 is empty, otherwise the picked button's index.
    /// </summary>
    public int GetResultIndex0()
    {
        if (this.result0 != null)
        {
            return this.result0.SelectButton.Index;
        }
        return -1;
    }


    public int GetResultIndex1()
    {
        if (this.result1 != null)
        {
            return this.result1.SelectButton.Index;
        }
        return -1;
    }


    /// <summary>
    /// Hides both picked pawns and their weapons, and requires both slots to be filled.
    /// </summary>
    public void DeactiveAllResult()
    {
        this.result0.Pawn.gameObject.SetActive(false);
        this.result0.Pawn.Weapon.gameObject.SetActive(false);
        this.result1.Pawn.gameObject.SetActive(false);
        this.result1.Pawn.Weapon.gameObject.SetActive(false);
    }


    /// <summary>
    /// Returns true if the rival's picks already include this character index. This decides skin 1
    /// over skin 0.
    /// </summary>
    private bool HaveSelected(int index)
    {
        List<int> rivalPlayerIndex;
        List<int> rivalPlayerSkin;
        this.Rival.GetResultIndexList(out rivalPlayerIndex, out rivalPlayerSkin);
        return rivalPlayerIndex.Contains(index);
    }


    /// <summary>
    /// Only ever sets flags to true. Several calls before the next FixedUpdate therefore combine,
    /// and a false never clears an earlier press.
    /// </summary>
    public void SetInput(bool up, bool down, bool left, bool right, bool confirm, bool cancel)
    {
        if (TimeScaleTree.GeneralScale < 1f)
        {
            return;
        }
        if (up)
        {
            this.KeyUp = true;
        }
        if (down)
        {
            this.KeyDown = true;
        }
        if (left)
        {
            this.KeyLeft = true;
        }
        if (right)
        {
            this.KeyRight = true;
        }
        if (confirm)
        {
            this.KeyConfirm = true;
        }
        if (cancel)
        {
            this.KeyCancel = true;
        }
    }


    /// <summary>
    /// Moves the cursor to ButtonArr[index], or to no button when index is -1, and rebuilds the
    /// preview.
    /// </summary>
    public void RefreshIndex(int index)
    {
        if (index == -1)
        {
            this.currentButton = null;
        }
        else
        {
            this.currentButton = this.ButtonArr[index];
        }
        this.RefreshDisplayObjs();
    }


    /// <summary>
    /// Records a pick of character index into slot readyIndex (0 or 1). It builds the result with
    /// its skin and a confirm mark parented to this selector, drops the preview, and spawns the
    /// picked pawn at that slot's socket with a born effect. FixedUpdate calls it, and the AI
    /// inputer calls it directly, which bypasses the lock check in FixedUpdate.
    /// </summary>
    public void RefreshConfirm(int index, int readyIndex)
    {
        this.currentButton = this.ButtonArr[index];
        int skinId = (!this.HaveSelected(index)) ? 0 : 1;
        garterexSelector.ResultWrapper info = new garterexSelector.ResultWrapper();
        info.SelectButton = this.currentButton;
        info.Skin = skinId;
        GameObject confirmMark = UnityEngine.Object.Instantiate<GameObject>(this.ConfirmMarkPrefab);
        confirmMark.transform.position = this.currentButton.transform.position;
        confirmMark.transform.parent = base.transform;
        info.ConfirmMark = confirmMark;
        if (this.SelectedPawn)
        {
            this.SelectedPawn.Destroy();
            this.SelectedPawn = null;
        }
        if (this.SelectedPawnVerticalText)
        {
            UnityEngine.Object.Destroy(this.SelectedPawnVerticalText.gameObject);
            this.SelectedPawnVerticalText = null;
        }
        garterexPawn pawn = garterexPawnManager.Instance.CreatePlayerPawn(index, this.PawnPosSocketArr[readyIndex].position, skinId);
        pawn.Presentation.SetFaceDirection(!this._isFace, false);
        pawn.CreateWeapon(this._isFace);
        pawn.Weapon.SetFace(!this._isFace);
        pawn.Weapon.SetColor(this._isFace);
        pawn.ShowBornEffect(0f, false, 0.2f);
        info.Pawn = pawn;
        // Only slots 0 and 1 exist; any other readyIndex is logged as an error.
        if (readyIndex == 0)
        {
            this.result0 = info;
        }
        else if (readyIndex == 1)
        {
            this.result1 = info;
        }
        else
        {
            Debug.LogError("error readyIndex: " + readyIndex);
        }
        if (this.result0 != null && this.result1 != null)
        {
            this.RefreshIndex(-1);
        }
        else
        {
            // After the first pick the cursor steps right from it, and GetNextButton skips the new
            // slot-0 pick. If no button can be reached, the cursor stays on the picked button.
            garterexSelectButton next = this.GetNextButton(this.currentButton, garterexSelector.SelectDirection.Right);
            this.RefreshIndex(next.Index);
        }
        this.OnRefreshConfirm(this._isFace);
    }


    /// <summary>
    /// Undoes one slot. The cursor first returns to that pick's button and previews it again, then
    /// the pick's pawn and mark are destroyed. The cursor mark is shown again, since it was hidden
    /// if both picks had been made.
    /// </summary>
    public void RefreshCancel(int readyIndex)
    {
        if (readyIndex == 0)
        {
            if (this.result0 != null)
            {
                this.RefreshIndex(this.result0.SelectButton.Index);
                this.result0.Destroy();
                this.result0 = null;
            }
        }
        else if (readyIndex == 1)
        {
            if (this.result1 != null)
            {
                this.RefreshIndex(this.result1.SelectButton.Index);
                this.result1.Destroy();
                this.result1 = null;
            }
        }
        else
        {
            Debug.LogError("error readyIndex: " + readyIndex);
        }
        if (!this.SelectMark.gameObject.activeInHierarchy)
        {
            this.SelectMark.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Holds one confirmed pick: the spawned pawn, its button, its skin id and its confirm mark.
    /// Destroy removes the pawn and the mark.
    /// </summary>
    private class ResultWrapper
    {
        public garterexPawn Pawn;

        public garterexSelectButton SelectButton;

        public int Skin;

        public GameObject ConfirmMark;

        public void Destroy()
        {
            this.Pawn.Destroy();
            UnityEngine.Object.Destroy(this.ConfirmMark);
        }
    }


    private enum SelectDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
