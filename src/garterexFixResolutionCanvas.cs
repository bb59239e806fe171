/*
 * Renders the listed cameras into a render texture that keeps the ResolutionX by ResolutionY
 * aspect and is no larger than that size. It shows the texture on ScreenImage and scales the HUD
 * canvas to match. Update checks the screen size about once a second and rebuilds the texture when
 * the size changed. OnEnable builds the texture and shows the images. OnDisable frees the texture,
 * points the cameras back at the screen and hides the images.
 */
using UnityEngine;
using UnityEngine.UI;

public class garterexFixResolutionCanvas : MonoBehaviour
{
    //分辨率，推荐720P
    public int ResolutionX = 1280;
    public int ResolutionY = 720;
    static garterexFixResolutionCanvas instance;
    public CanvasScaler HudCanvasScaler;
    public static garterexFixResolutionCanvas Instance { get { return instance; } }
    public Camera[] AllCamera;
    public RenderTexture Rt;
    public Image BlackImage;
    public RawImage ScreenImage;
    void Awake()
        {
        instance = this;
    }



    int _preWidth;
    int _preHeight;
    float _checkRtComponentTime;
    /// <summary>
    /// Seconds between screen-size checks.
    /// </summary>
    const float _checkRtComponentMaxTime = 1;
    void Update()
    {
        // The timer starts at 0, so the first Update checks at once.
        if (_checkRtComponentTime <= 0)
        {
            _checkRtComponentTime = _checkRtComponentMaxTime;
            if (Screen.width != _preWidth || Screen.height != _preHeight)
            {
                _preWidth = Screen.width;
                _preHeight = Screen.height;
                RefreshRt(FilterMode.Bilinear);
            }
        }
        else
        {
            _checkRtComponentTime -= Time.deltaTime;
        }
    }

    void OnEnable()
    {
        RefreshRt(FilterMode.Bilinear);
        BlackImage.gameObject.SetActive(true);
        ScreenImage.gameObject.SetActive(true);
    }
    void OnDisable()
    {
        if (Rt != null)
        {
            Rt.Release();
            Destroy(Rt);
            Rt = null;
        }
        foreach (var cam in AllCamera)
        {
            cam.targetTexture = null;
        }
        BlackImage.gameObject.SetActive(false);
        ScreenImage.gameObject.SetActive(false);
    }

    public void RefreshRt(FilterMode filterMode = FilterMode.Bilinear)
    {
        int width;
        int height;
        var currentAspect = 1.0f * Screen.width / Screen.height;
        var targetAspect = 1.0f * ResolutionX / ResolutionY;
        // A wider screen is limited by height and a taller one by width; a 1920x1080 screen gives
        // 1280x720 with scale 1, and 2560x1080 also gives 1280x720.
        if (currentAspect > targetAspect)
        {
            height = Mathf.Min(Screen.height, ResolutionY);
            width = Mathf.RoundToInt(height * targetAspect);
            // Divides by a fixed 1280 or 720, not by ResolutionX or ResolutionY, so the HUD is at
            // unit scale for a 1280 by 720 texture.
            HudCanvasScaler.scaleFactor = 1f * width / 1280;

        }
        else
        {
            width = Mathf.Min(Screen.width, ResolutionX);
            height = Mathf.RoundToInt(width / targetAspect);
            HudCanvasScaler.scaleFactor = 1f * height / 720;
        }
        // The old texture is released and destroyed before replacement so its memory is freed.
        if (Rt != null)
        {
            Rt.Release();
            Destroy(Rt);
            Rt = null;
        }

        // A 24-bit depth buffer is requested for the cameras' depth testing.
        Rt = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
        Rt.filterMode = filterMode;
        Rt.useMipMap = false;
        ScreenImage.texture = Rt;
        foreach (var cam in AllCamera)
        {
            cam.targetTexture = Rt;
        }
    }
}
