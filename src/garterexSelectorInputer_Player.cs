/*
 * Forwards one input device's direction, confirm and cancel states to the assigned selector on
 * each physics step. Nothing is sent until SetSelector is called. Create builds a new GameObject,
 * named after the device id, to host the component.
 */
using System;
using UnityEngine;

public class garterexSelectorInputer_Player : MonoBehaviour
{
    private garterexInputDevice _device;

    private garterexSelector _selector;


    public static garterexSelectorInputer_Player Create(garterexInputDevice inputDevice)
    {
        GameObject go = new GameObject("SelectorInputer " + inputDevice.Id);
        garterexSelectorInputer_Player inputer = go.AddComponent<garterexSelectorInputer_Player>();
        inputer._device = inputDevice;
        return inputer;
    }


    public void Destroy()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }


    private void FixedUpdate()
    {
        if (this._selector)
        {
            this._selector.SetInput(this._device.OnUp, this._device.OnDown, this._device.OnLeft, this._device.OnRight, this._device.OnConfirm, this._device.OnCancel);
        }
    }


    public void SetSelector(garterexSelector selector)
    {
        this._selector = selector;
    }
}
