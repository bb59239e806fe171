/*
 * Drives how one pawn looks: it swaps between two serialized skins, tints its hat, head, body and
 * face each frame, spins the body, orders sprite layers by facing, and breaks the pawn into loose
 * physics pieces when it dies. Awake caches the animator, ink renderers, face presentation and
 * trails that the other methods use, so the renderer fields must be assigned in the inspector
 * before the object wakes. TotalColorMultiplier is shared state: setters write it and Update
 * pushes it into every tinted part each frame.
 */
using System;
using UnityEngine;

public class a3PawnPresentation : MonoBehaviour
{
    public Skin Skin0;
    public Skin Skin1;
    public SpriteRenderer HatRenderer;
    public SpriteRenderer HeadRenderer;
    public SpriteRenderer BodyRenderer;
    public SpriteRenderer MaskRenderer0;
    public SpriteRenderer MaskRenderer1;
    /// <summary>
    /// -1 means SwitchSkin has not been called yet; the context-menu packing methods do not update
    /// it.
    /// </summary>
    private int currentSkinIndex = -1;
    public int CurrentSkinIndex => this.currentSkinIndex;

    /// <summary>
    /// Editor context-menu entry that applies the first skin to the renderers without entering play
    /// mode.
    /// </summary>
    [ContextMenu("Pack0")]
    private void PackSkin0()
    {
        this.Skin0.ApplyTo(this);
    }
    
    [ContextMenu("Pack1")]
    private void PackSkin1()
    {
        this.Skin1.ApplyTo(this);
    }

    /// <summary>
    /// Applies Skin0 for 0 and Skin1 for 1; any other value only logs an error. The index is stored
    /// after the switch in every case, so CurrentSkinIndex reports the raw argument even when no
    /// skin was applied.
    /// </summary>
    public void SwitchSkin(int index)
    {
        switch (index)
        {
            case 0:
                this.Skin0.ApplyTo(this);
                break;
            case 1:
                this.Skin1.ApplyTo(this);
                break;
            default:
                Debug.LogError("Error");
                break;
        }
        this.currentSkinIndex = index;
    }
    
    /// <summary>
    /// A serializable sprite-and-colour pair per body part, copied onto a pawn's renderers or
    /// captured from them.
    /// </summary>
    [Serializable]
    public class Skin
    {
        public Sprite HatSprite;
        public Color HatColor;
        public Sprite HeadSprite;
        public Color HeadColor;
        public Sprite BodySprite;
        public Color BodyColor;
        public Sprite MaskSprite0;
        public Color MaskColor0;
        public Sprite MaskSprite1;
        public Color MaskColor1;

        /// <summary>
        /// Sets sprite then colour on each renderer, then has the ink renderer on the same
        /// GameObject refresh its cache so it picks up the new pair; hat, head and body must each
        /// carry one. Unassigned mask renderers are skipped through Unity's object truthiness.
        /// </summary>
        public void ApplyTo(a3PawnPresentation a)
        {
            a.HatRenderer.sprite = this.HatSprite;
            a.HatRenderer.color = this.HatColor;
            a.HatRenderer.GetComponent<a3InkSpriterMkIIIRenderer>().RefreshCacheSpriteColor();
            a.HeadRenderer.sprite = this.HeadSprite;
            a.HeadRenderer.color = this.HeadColor;
            a.HeadRenderer.GetComponent<a3InkSpriterMkIIIRenderer>().RefreshCacheSpriteColor();
            a.BodyRenderer.sprite = this.BodySprite;
            a.BodyRenderer.color = this.BodyColor;
            a.BodyRenderer.GetComponent<a3InkSpriterMkIIIRenderer>().RefreshCacheSpriteColor();
            if (a.MaskRenderer0)
            {
                a.MaskRenderer0.sprite = this.MaskSprite0;
                a.MaskRenderer0.color = this.MaskColor0;
                a.MaskRenderer0.GetComponent<a3InkSpriterMkIIIRenderer>().RefreshCacheSpriteColor();
            }
            if (a.MaskRenderer1)
            {
                a.MaskRenderer1.sprite = this.MaskSprite1;
                a.MaskRenderer1.color = this.MaskColor1;
                a.MaskRenderer1.GetComponent<a3InkSpriterMkIIIRenderer>().RefreshCacheSpriteColor();
            }
        }
        
        /// <summary>
        /// Inverse of ApplyTo; when a mask renderer is unassigned, its fields keep their previous
        /// values rather than being cleared.
        /// </summary>
        public void ReadFrom(a3PawnPresentation a)
        {
            this.HatSprite = a.HatRenderer.sprite;
            this.HatColor = a.HatRenderer.color;
            this.HeadSprite = a.HeadRenderer.sprite;
            this.HeadColor = a.HeadRenderer.color;
            this.BodySprite = a.BodyRenderer.sprite;
            this.BodyColor = a.BodyRenderer.color;
            if (a.MaskRenderer0)
            {
                this.MaskSprite0 = a.MaskRenderer0.sprite;
                this.MaskColor0 = a.MaskRenderer0.color;
            }
            if (a.MaskRenderer1)
            {
                this.MaskSprite1 = a.MaskRenderer1.sprite;
                this.MaskColor1 = a.MaskRenderer1.color;
            }
        }
    }
    
    public a3FacePresentation FacePresentation => this.facePresentation;
    private a3FacePresentation facePresentation;

    public Transform Hat;
    public Transform Head;
    public Transform Body;
    
    // ********** Spriter **********
    private a3InkSpriterMkIIIRenderer hatInkRenderer;
    private a3InkSpriterMkIIIRenderer headInkRenderer;
    private a3InkSpriterMkIIIRenderer bodyInkRenderer;
    private JulienFoucher.SpriteTrail[] trails;
    private float bodyRotation;
    /// <summary>
    /// Degrees per second at a rotate speed of 1.
    /// </summary>
    private const float bodyRotateSpeedFull = -720f;
    
    private Animator animator;
    public Animator Animator => this.animator;
    private TimeScaleAnimator timeScaleAnimator;
    public TimeScaleAnimator TimeScaleAnimator => this.timeScaleAnimator;
    /// <summary>
    /// SetAllSpriteColor switches this between white and a dimmed grey; Update applies it.
    /// </summary>
    public Color TotalColorMultiplier = Color.white;
    
    private float bodyRotateSpeed;
    private bool dead = false;
    private bool faceLeftOrRight;
    public bool FaceLeftOrRight => this.faceLeftOrRight;

    private garterexPawnDeadPart hatDeadPart;
    private garterexPawnDeadPart headDeadPart;
    private garterexPawnDeadPart bodyDeadPart;

    /// <summary>
    /// Looks up the three part transforms by path under this object; Find returns null when a path
    /// is missing.
    /// </summary>
    [ContextMenu("SetupInEditor")]
    public void SetupInEditor()
    {
        this.Hat = this.transform.Find("Pawn/Hat");
        this.Head = this.transform.Find("Pawn/Head");
        this.Body = this.transform.Find("Pawn/Body");
    }
    
    private void Awake()
    {
        this.animator = this.GetComponentInChildren<Animator>();
        this.timeScaleAnimator = this.animator.GetComponent<TimeScaleAnimator>();
        // The true argument includes inactive children, so a hidden hat still gets a renderer
        // reference; the head and body lookups find only active ones.
        this.hatInkRenderer = this.HatRenderer.GetComponentInChildren<a3InkSpriterMkIIIRenderer>(true);
        this.headInkRenderer = this.HeadRenderer.GetComponentInChildren<a3InkSpriterMkIIIRenderer>();
        this.bodyInkRenderer = this.BodyRenderer.GetComponentInChildren<a3InkSpriterMkIIIRenderer>();
        this.facePresentation = this.GetComponentInChildren<a3FacePresentation>();
        this.trails = this.GetComponentsInChildren<JulienFoucher.SpriteTrail>();
    }

    private void Update()
    {
        // Spin per frame is speed × -720 × scaled delta; e.g. speed 0.5 with a 0.1 s delta turns
        // the body by -36 degrees. C# modulo keeps the sign of the dividend, so the angle stays
        // between -360 and 360.
        this.bodyRotation += this.bodyRotateSpeed * bodyRotateSpeedFull * TimeScaleTree.GeneralDeltaTime;
        this.bodyRotation %= 360f;
        BodyRenderer.transform.localRotation = Quaternion.Euler(0, 0, bodyRotation);
        this.hatInkRenderer.SetColorMultiplier(this.TotalColorMultiplier);
        this.headInkRenderer.SetColorMultiplier(this.TotalColorMultiplier);
        this.bodyInkRenderer.SetColorMultiplier(this.TotalColorMultiplier);
        this.facePresentation.SetColorMultiplier(this.TotalColorMultiplier);
    }

    /// <summary>
    /// Mirrors the pawn by looking along -Z when facing right. With faceAlphabet the body draws on
    /// top (face 0, head 1, hat 2, body 3); otherwise hat and face draw over the body (body 0, head
    /// 1, face 2, hat 3). Both branches return (0, 3).
    /// </summary>
    public Vector2 SetFaceDirection(bool faceRight, bool faceAlphabet)
    {
        this.transform.rotation = Quaternion.LookRotation(faceRight ? Vector3.back : Vector3.forward, Vector3.up);
        this.faceLeftOrRight = faceRight;
        int x, y;
        if (faceAlphabet)
        {
            this.HatRenderer.sortingOrder = 2;
            this.facePresentation.SetSortingOrder(0);
            this.HeadRenderer.sortingOrder = 1;
            this.BodyRenderer.sortingOrder = 3;
            x = 0;
            y = 3;
        }
        else
        {   
            this.HatRenderer.sortingOrder = 3;
            this.HeadRenderer.sortingOrder = 1;
            this.facePresentation.SetSortingOrder(2);
            this.BodyRenderer.sortingOrder = 0;
            x = 0;
            y = 3;
        }
        return new Vector2(x, y);
    }
    
    public void SetInkShake(bool shake)
    {
        this.hatInkRenderer.InkShake = shake;
        this.headInkRenderer.InkShake = shake;
        this.bodyInkRenderer.InkShake = shake;
    }

    /// <summary>
    /// False gives 60% brightness at 90% alpha; the change shows on the next Update.
    /// </summary>
    public void SetAllSpriteColor(bool enable)
    {
        this.TotalColorMultiplier = enable ? Color.white : new Color(0.6f, 0.6f, 0.6f, 0.9f);
    }

    /// <summary>
    /// Scale factor for bodyRotateSpeedFull: 0 stops the spin, 1 gives -720 degrees per second.
    /// </summary>
    public void SetBodyRotateSpeed(float bodyRotateSpeed)
    {
        this.bodyRotateSpeed = bodyRotateSpeed;
    }
    
    /// <summary>
    /// Acts only on the trails collected in Awake.
    /// </summary>
    public void ShowOrHideTrail(bool show)
    {
        for (int i = 0; i < this.trails.Length; i++)
        {
            if (show)
            {
                this.trails[i].EnableTrail();
            }
            else
            {
                this.trails[i].DisableTrail();
            }
        }
    }

    /// <summary>
    /// The animator is stopped first so it no longer writes the part transforms; rotations and
    /// scales are then reset to rest before effects spawn and the pieces launch.
    /// </summary>
    public void Die()
    {
        this.animator.enabled = false;
        this.Hat.localRotation = Quaternion.identity;
        this.Head.localRotation = Quaternion.identity;
        this.Body.localRotation = Quaternion.identity;
        this.Hat.transform.localScale = Vector3.one;
        this.Head.transform.localScale = Vector3.one;
        this.Body.transform.localScale = Vector3.one;
        // Effects spawn at each renderer's visual centre, facing along the part's up axis
        // (reversed for the head), parented to the part so they move with it.
        a3EffectPool.Spawn("DeadPawnPart", this.HeadRenderer.bounds.center, Quaternion.LookRotation(-this.Head.up), this.Head);
        a3EffectPool.Spawn("DeadPawnPart", this.BodyRenderer.bounds.center, Quaternion.LookRotation(this.Body.up), this.Body);
        // Left launches draw x from -8 to -4 and y from 8 to 12, so pieces fly up and sideways;
        // each call draws fresh values.
        Func<Vector2> leftVelocity = () => new Vector2(UnityEngine.Random.Range(-8f, -4f), UnityEngine.Random.Range(8f,12f));
        Func<Vector2> rightVelocity = () => new Vector2(UnityEngine.Random.Range(8f, 4f), UnityEngine.Random.Range(8f,12f));
        
        // The hat is optional: when inactive it gets no physics and hatDeadPart stays null, which
        // AllDiePartDisappear checks.
        if (this.Hat.gameObject.activeInHierarchy)
        {
            Rigidbody2D hatRigidbody = this.Hat.GetComponent<Rigidbody2D>();
            // The dead layer, simulation and the enabled collider hand the part to 2D physics;
            // frozen rotation makes it fall without tumbling.
            hatRigidbody.gameObject.layer = (int)SRLayers.PawnDeadCollider;
            hatRigidbody.simulated = true;
            hatRigidbody.velocity = leftVelocity();
            hatRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            hatRigidbody.mass = 0.2f;
            Collider2D hatCollider = this.Hat.GetComponent<Collider2D>();
            hatCollider.enabled = true;
            this.hatDeadPart = this.Hat.gameObject.AddComponent<garterexPawnDeadPart>();
        }

        Rigidbody2D headRigidbody = this.Head.GetComponent<Rigidbody2D>();
        headRigidbody.gameObject.layer = (int)SRLayers.PawnDeadCollider;
        headRigidbody.simulated = true;
        headRigidbody.velocity = rightVelocity();
        headRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        headRigidbody.mass = 0.2f;
        Collider2D headCollider = this.Head.GetComponent<Collider2D>();
        headCollider.enabled = true;
        this.headDeadPart = this.Head.gameObject.AddComponent<garterexPawnDeadPart>();
        
        Rigidbody2D bodyRigidbody = this.Body.GetComponent<Rigidbody2D>();
        bodyRigidbody.gameObject.layer = (int)SRLayers.PawnDeadCollider;
        bodyRigidbody.simulated = true;
        bodyRigidbody.velocity = leftVelocity();
        bodyRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        bodyRigidbody.mass = 0.2f;
        Collider2D bodyCollider = this.Body.GetComponent<Collider2D>();
        bodyCollider.enabled = true;
        this.bodyDeadPart = this.Body.gameObject.AddComponent<garterexPawnDeadPart>();
        
        this.SetAllSpriteColor(false);
        this.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Bland, -1);
        this.dead = true;
    }
    
    /// <summary>
    /// Expects Die to have run, since the head and body dead parts are created only there.
    /// </summary>
    public void AllDiePartDisappear()
    {
        if (this.hatDeadPart)
            this.hatDeadPart.Disppear();
        this.headDeadPart.Disppear();
        this.bodyDeadPart.Disppear();
    }

    /// <summary>
    /// Ratio goes straight to the animator; shiver sets ShiverRatio to 1 or 0 and swaps the head
    /// and body sprite types together, leaving the hat unchanged.
    /// </summary>
    public void SetOverworked(float ratio, bool shiver)
    {
        this.animator.SetFloat("OverworkedRatio", ratio);
        if (shiver)
        {
            this.animator.SetFloat("ShiverRatio", 1f);
            this.bodyInkRenderer.SpriteType = a3InkSpriterMkIIIRenderer.InkSpriteType.BodyShiver;
            this.headInkRenderer.SpriteType = a3InkSpriterMkIIIRenderer.InkSpriteType.HeadShiver;
        }
        else
        {
            this.animator.SetFloat("ShiverRatio", 0f);
            this.bodyInkRenderer.SpriteType = a3InkSpriterMkIIIRenderer.InkSpriteType.Body;
            this.headInkRenderer.SpriteType = a3InkSpriterMkIIIRenderer.InkSpriteType.Head;
        }
    }
}
