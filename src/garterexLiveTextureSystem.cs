/*
 * Renders chosen sprites into textures on demand through private off-screen cameras. StartLive
 * creates a disabled orthographic camera per Item, registers the Item in AllItem and returns it.
 * The caller then calls RefreshLiveTexture whenever it wants a fresh image, and Destroy when done.
 * Because the cameras stay disabled, they draw only during the manual Render inside a refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class garterexLiveTextureSystem : MonoBehaviour
{
    public List<Item> AllItem;

    private static garterexLiveTextureSystem instance;

    public static garterexLiveTextureSystem Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public Item StartLive(
        string name,
        Func<Vector3> getPos,
        Func<Vector3> getForward, bool renderFrontOrBack,
        SpriteRenderer[] showList,
        int width, int height, float orthographicSize)
    {
        var item = new Item();
        item.Camera = new GameObject(name + " Camera").AddComponent<Camera>();
        item.Camera.clearFlags = CameraClearFlags.SolidColor;
        item.Camera.backgroundColor = Color.clear;
        item.Camera.orthographic = true;
        // Near and far planes at -1 and 1 bound a slab two units deep around the follow position,
        // so only sprites near the camera's depth are captured.
        item.Camera.nearClipPlane = -1f;
        item.Camera.farClipPlane = 1f;
        // Sees only the LiveTextureSystem layer; RefreshLiveTexture moves the wanted renderers
        // onto it for one render.
        item.Camera.cullingMask = SRLayerMask.LiveTextureSystem;
        item.Camera.enabled = false;
        item.Camera.transform.parent = transform;
        item.Camera.allowDynamicResolution = false;
        item.Camera.allowHDR = false;
        item.Camera.allowMSAA = false;
        item.Camera.useOcclusionCulling = false;
        item.GetFollowPos = getPos;
        item.GetFollowForward = getForward;
        item.RenderFrontOrBack = renderFrontOrBack;
        item.TargetRenderers = showList;
        item.TextureWidth = width;
        item.TextureHeight = height;
        item.OrthographicSize = orthographicSize;

        AllItem.Add(item);
        return item;

    }

    [Serializable]
    public class Item
    {
        public Camera Camera;
        public Func<Vector3> GetFollowPos;
        public Func<Vector3> GetFollowForward;
        public RenderTexture Rt;
        public SpriteRenderer[] TargetRenderers;

        public int TextureWidth;
        public int TextureHeight;
        public float OrthographicSize;
        public bool RenderFrontOrBack;

        public RenderTexture RefreshLiveTexture()
        {
            // Without a camera nothing is drawn, and the current texture, possibly null, is
            // returned.
            if (!Camera)
            {
                return Rt;
            }
            Camera.transform.position = GetFollowPos.Invoke();
            // The texture is created on first use and rebuilt only when TextureWidth or
            // TextureHeight has changed; OrthographicSize reaches the camera only at those times.
            if (Rt)
            {
                if (Rt.width != TextureWidth || Rt.height != TextureHeight)
                {
                    Rt.Release();
                    UnityEngine.Object.Destroy(Rt);
                    Rt = new RenderTexture(TextureWidth, TextureHeight, 8, RenderTextureFormat.Default);
                    Camera.targetTexture = Rt;
                    Camera.orthographicSize = OrthographicSize;
                }
            }
            else
            {
                Rt = new RenderTexture(TextureWidth, TextureHeight, 8, RenderTextureFormat.Default);
                Camera.targetTexture = Rt;
                Camera.orthographicSize = OrthographicSize;
            }
            // Looks along the follow forward, or against it when RenderFrontOrBack is false.
            Camera.transform.rotation = Quaternion.LookRotation(GetFollowForward.Invoke() * (RenderFrontOrBack ? 1 : -1));
            // Original layers are stored and restored after the render, so the renderers keep
            // their usual layer for every other camera.
            int[] record = new int[TargetRenderers.Length];
            for (int i = 0; i < TargetRenderers.Length; i++)
            {
                record[i] = TargetRenderers[i].gameObject.layer;
                TargetRenderers[i].gameObject.layer = (int)SRLayers.LiveTextureSystem;
            }
            Camera.Render();
            for (int i = 0; i < TargetRenderers.Length; i++)
            {
                TargetRenderers[i].gameObject.layer = record[i];
            }
            return Rt;
        }

        /// <summary>
        /// Callers must drop the item afterwards; calling it again throws on the destroyed camera.
        /// </summary>
        public void Destroy()
        {
            UnityEngine.Object.Destroy(Camera.gameObject);
            // The texture is made by the first refresh, so an item never refreshed has none.
            if (Rt)
            {
                Rt.Release();
                UnityEngine.Object.Destroy(Rt);
            }
            Rt = null;
            // Goes through the static instance, so the system component must still exist when an
            // item is destroyed.
            instance.AllItem.Remove(this);
            GetFollowPos = null;
            GetFollowForward = null;
        }

    }
}
