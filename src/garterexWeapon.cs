/*
 * Runs one physics-driven weapon. Awake finds its parts by child name, and FixedUpdate tracks how
 * fast the blade collider's center moves, turns the sprite trail on above
 * garterexPawn.HitVelocityThreshold, and pushes the body downward. The collision callbacks pass
 * blade-on-pawn contacts to ConnectPawn, and each entering collision also triggers effects and
 * sounds through CommonEffect and CommonAudio, which choose a response from the two layers and
 * that speed. Start relies on Awake's lookups to seed the first position measurement.
 */
using UnityEngine;
using a;
using JulienFoucher;

public class garterexWeapon:MonoBehaviour
{
    #region Public Properties

    /// <summary>
    /// The collision callbacks do nothing while this is unset, and RefreshSkin reads its
    /// Presentation.
    /// </summary>
    public garterexPawn ConnectPawn;

    public Transform HeadSocket
    {
        get { return mHeadSocket; }
    }

    public Rigidbody2D Rigidbody
    {
        get { return mRigidbody2D; }
    }

    public HingeJoint2D Joint
    {
        get { return mHingeJoint2D; }
    }

    public Collider2D WeaponCollider
    {
        get { return mWeaponCollider; }
    }

    public SpriteRenderer WeaponRenderer
    {
        get { return mWeaponRenderer; }
    }

    public Collider2D GripCollider
    {
        get { return mGripCollider; }
    }

    public Collider2D[] AllCollider
    {
        get { return mAllCollider; }
    }

    public Animator Animator
    {
        get { return mAnimator; }
    }

    /// <summary>
    /// Blade speed in world units per second, measured over the most recent FixedUpdate from the
    /// collider's movement rather than taken from the physics body.
    /// </summary>
    public Vector2 LastWeaponHeadVelocity
    {
        get { return mLastWeaponHeadVelocity; }
    }

    public float LastWeaponHeadVelocityMagnitude
    {
        get { return mLastWeaponHeadVelocityMagnitude; }
    }


    #endregion


    #region Private Fields

    private Transform mHeadSocket;

    private Rigidbody2D mRigidbody2D;

    private HingeJoint2D mHingeJoint2D;

    private Collider2D mWeaponCollider;

    private SpriteRenderer mWeaponRenderer;

    private SpriteRenderer mGripRootRenderer;

    private Collider2D mGripCollider;

    private Collider2D[] mAllCollider;

    private Animator mAnimator;

    private Transform mAnimatedPart;

    /// <summary>
    /// Scales captured at Awake, so that SetFace flips from a fixed base rather than from the
    /// current, possibly already flipped, value.
    /// </summary>
    private Vector3 mAnimatedPartInitScale;

    private Transform mColliderPart;

    private Vector3 mColliderPartInitScale;

    /// <summary>
    /// The blade collider's center at the previous fixed step, used to turn movement into a
    /// velocity.
    /// </summary>
    private Vector3 mLastWeaponPosition;

    private Vector2 mCurrWeaponHeadDelta;

    private Vector2 mLastWeaponHeadVelocity;

    private float mLastWeaponHeadVelocityMagnitude;

    private a3EffectObject mDropEffect;

    private SpriteTrail mSpriteTrail;

    /// <summary>
    /// Reused contact buffer: GetContacts fills at most five points without allocating, and only
    /// the first point is read.
    /// </summary>
    private ContactPoint2D[] mResultArr =new ContactPoint2D[5];
    #endregion








    #region Public Method
    private void Awake()
    {
        mRigidbody2D = GetComponent<Rigidbody2D>();

        mHingeJoint2D = GetComponent<HingeJoint2D>();

        mAnimator = GetComponent<Animator>();

        // Parts are found by exact child names; a renamed or missing child leaves a null that the
        // following lines fail on.
        mAnimatedPart = transform.Find("AnimatedPart");
        mColliderPart = transform.Find("ColliderPart");

        mAnimatedPartInitScale = mAnimatedPart.localScale;
        mColliderPartInitScale = mColliderPart.localScale;

        mWeaponCollider = mColliderPart.Find("WeaponCollider").GetComponent<Collider2D>();
        mGripCollider = mColliderPart.Find("GripCollider").GetComponent<Collider2D>();

        mWeaponRenderer = mAnimatedPart.Find("Weapon").GetComponent<SpriteRenderer>();
        mGripRootRenderer = mAnimatedPart.Find("Grip/GripRoot").GetComponent<SpriteRenderer>();
        mSpriteTrail = mAnimatedPart.Find("Weapon").GetComponent<JulienFoucher.SpriteTrail>();

        mAllCollider = mColliderPart.GetComponentsInChildren<Collider2D>();


        mHeadSocket = transform.Find("HeadSocket");
    }

    private void Start()
    {
        // Seeding from the real blade position keeps the first FixedUpdate from measuring a jump
        // from the origin.
        mLastWeaponPosition = mWeaponCollider.bounds.center; 
    }

    void Update()
    {
    }


    private void FixedUpdate()
    {
        // Skipped while time is stopped, which also avoids dividing by zero below; the trail keeps
        // its state and no downward force is added.
        if (TimeScaleTree.GeneralFixedDeltaTime <= 0)
        {
            return;
        }

        mCurrWeaponHeadDelta = mWeaponCollider.bounds.center - mLastWeaponPosition;
        // For example, a move of 0.1 units over a 0.02 fixed step gives a speed of 5 units per
        // second.
        mLastWeaponHeadVelocity =mCurrWeaponHeadDelta / TimeScaleTree.GeneralFixedDeltaTime;
        mLastWeaponHeadVelocityMagnitude = mLastWeaponHeadVelocity.magnitude;

        mLastWeaponPosition = mWeaponCollider.bounds.center;

        if (mLastWeaponHeadVelocityMagnitude > garterexPawn.HitVelocityThreshold)
        {
            // The trail is switched only when its state changes, not on every step.
            if (!mSpriteTrail.IsEffectEnabled())
            {
                mSpriteTrail.EnableTrail();
            }
        }
        else
        {
            if (mSpriteTrail.IsEffectEnabled())
            {
                mSpriteTrail.DisableTrail();
            }
        }


        // Adds a constant push of one unit downward on every unpaused fixed step, on top of
        // whatever gravity the body has.
        mRigidbody2D.AddForce(Vector2.down);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!ConnectPawn)
        {
            return;
        }

        // Fills the shared buffer; when no contacts are reported, the point and normal fall back
        // to transform positions below.
        int contactCount = collision.GetContacts(mResultArr);

        Vector2 worldPoint;
        Vector2 worldNormal;

        if (contactCount > 0)
        {
            worldPoint = mResultArr[0].point;
            worldNormal = mResultArr[0].normal;
        }
        else
        {
            worldPoint = collision.collider.transform.position;
            // collider is the other object's collider and otherCollider is this weapon's own, so
            // the fallback normal points from the other object toward this weapon, and the point
            // is the other object's origin.
            worldNormal = (collision.otherCollider.transform.position -
                        collision.collider.transform.position).normalized;
        }



        // Only this weapon's blade touching a pawn's collider counts as a hit; the pawn is reached
        // through the a3Collider's Root, so the collider that was hit must carry that component.
        if (collision.otherCollider.gameObject.layer == (int)SRLayers.WeaponCollider &&
            collision.collider.gameObject.layer == (int)SRLayers.PawnCollider)
        {
            var a3Collider = collision.collider.gameObject.GetComponent<a3Collider>();

            var otherPawn = a3Collider.Root.GetComponent<garterexPawn>();
            ConnectPawn.OnHitOtherEnter(otherPawn, worldPoint, worldNormal);
        }


        int otherLayer = collision.otherCollider.gameObject.layer;
        int layer = collision.collider.gameObject.layer;

        // Effects and sounds are attempted for every entering contact, whatever the layers, using
        // the speed from the last fixed step; the static methods decide whether anything plays.
        CommonEffect(otherLayer, layer, mLastWeaponHeadVelocityMagnitude, worldPoint, worldNormal);
        CommonAudio(otherLayer, layer, mLastWeaponHeadVelocityMagnitude);
    }



    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!ConnectPawn)
        {
            return;
        }

        int contactCount = collision.GetContacts(mResultArr);


        // Unlike the enter case, a stay without contact points reports nothing instead of using a
        // fallback.
        if (collision.otherCollider.gameObject.layer == (int)SRLayers.WeaponCollider &&
            collision.collider.gameObject.layer == (int)SRLayers.PawnCollider &&
            contactCount > 0
            )
        {
            var a3Collider = collision.collider.gameObject.GetComponent<a3Collider>();

            var otherPawn = a3Collider.Root.GetComponent<garterexPawn>();
            ConnectPawn.OnHitOtherStay(otherPawn, mResultArr[0].point, mResultArr[0].normal);
        }
    }

   
    public void CreateDropEffect()
    {
        // Only one drop effect is tracked, so any earlier one is stopped before the new one is
        // spawned under this weapon.
        DestroyDropEffect();

        mDropEffect = a3EffectPool.Spawn("WeaponDrop", mWeaponCollider.bounds.center,mWeaponCollider.transform.rotation, transform);
    }




    public void DestroyDropEffect()
    {
        if (mDropEffect)
        {
            // Stops emission instead of despawning, so particles already emitted can finish; the
            // reference is cleared so this runs once per effect.
            mDropEffect.ParticleSystem.Stop();
            mDropEffect = null;
        }
    }




    public float GetWeaponLength()
    {
        // Straight-line distance in world units from the weapon's pivot to the head socket.
        return (mHeadSocket.position - transform.position).magnitude;
    }




    public bool CheckGround()
    {
        // Layer mask 1 limits the line cast to the Default layer, and a hit counts only if the
        // collider's object is named exactly Ground.
        RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, mHeadSocket.position, 1);

        Debug.DrawLine(transform.position, mHeadSocket.position, Color.yellow, 3f);

        foreach (var t in hits)
        {
            if (t.collider.name == "Ground")
            {
                return true;
            }
        }

        return false;
    }




    public void SetFace(bool faceRight)
    {
        // Facing is set by negating the y scale of both the visual part and the collider part,
        // which keeps the two in step.
        mAnimatedPart.localScale = new Vector3(mAnimatedPartInitScale.x, mAnimatedPartInitScale.y*(faceRight ? 1 : -1),
            mAnimatedPartInitScale.z);

        mColliderPart.localScale = new Vector3(mColliderPartInitScale.x,mColliderPartInitScale.y*(faceRight ? 1 : -1) , mColliderPartInitScale.z);
    }




    public void SetColor(bool p1OrP2)
    {
        Color color = p1OrP2 ? a3GlobalSetting.Instance.P1Color : a3GlobalSetting.Instance.P2Color;

        var inkSpriterColorSetter = mGripRootRenderer.GetComponent<a3InkSpriterMkIIIRenderer>();

        inkSpriterColorSetter.SetColorMultiplier(color);
    }

    public void Disppear()
    {

    }
    #endregion











    #region Private Method (Editor)

    [ContextMenu("Apply HeadSocket")]
    private void ApplyHeadSocket()
    {
        mHeadSocket = transform.Find("HeadSocket");

        mAnimatedPart = transform.Find("AnimatedPart");

        mWeaponCollider = transform.Find("ColliderPart/WeaponCollider").GetComponent<Collider2D>();

        // Places the socket 0.2 units along the weapon's local right, measured from the center of
        // the blade collider's bounds.
        mHeadSocket.position = mWeaponCollider.bounds.center + transform.right * .2f;
    }

    [ContextMenu("Apply Collider")]
    private void ApplyColliderMrg()
    {
        mAnimatedPart = transform.Find("AnimatedPart");

        // Each run creates a new ColliderPart that copies AnimatedPart's local placement, so the
        // collider layout matches the visuals.
        mColliderPart = new GameObject("ColliderPart").transform;
        mColliderPart.parent = transform;
        mColliderPart.localPosition = mAnimatedPart.localPosition;
        mColliderPart.localRotation = mAnimatedPart.localRotation;
        mColliderPart.localScale = mAnimatedPart.localScale;

        Transform weapon = mAnimatedPart.Find("Weapon");

        Transform weaponCollider = transform.Find("WeaponCollider");

        // A collider object is created under the new ColliderPart only when no child named
        // WeaponCollider sits directly under this transform. It takes the Weapon object's
        // placement and polygon points, and the Weapon's own collider is then deleted.
        if (!weaponCollider)
        {
            weaponCollider = new GameObject("WeaponCollider").transform;
            weaponCollider.parent = mColliderPart;
            weaponCollider.localPosition = weapon.localPosition;
            weaponCollider.localRotation = weapon.localRotation;
            weaponCollider.localScale = weapon.localScale;

            var polygonCollider2D = weaponCollider.gameObject.AddComponent<PolygonCollider2D>();
            var oldCollider2D = weapon.GetComponent<PolygonCollider2D>();
            polygonCollider2D.points = oldCollider2D.points;
            DestroyImmediate(oldCollider2D);
        }



        Transform grip = mAnimatedPart.Find("Grip");

        Transform gripCollider = transform.Find("GripCollider");

        if (!gripCollider)
        {
            gripCollider = new GameObject("GripCollider").transform;
            gripCollider.parent = mColliderPart;
            gripCollider.localPosition = grip.localPosition;
            gripCollider.localRotation = grip.localRotation;
            gripCollider.localScale = grip.localScale;

            // The grip's capsule shape is copied field by field before the old capsule on Grip is
            // removed.
            var capsuleCollider2D = gripCollider.gameObject.AddComponent<CapsuleCollider2D>();
            var oldCollider2D = grip.GetComponent<CapsuleCollider2D>();
            capsuleCollider2D.direction = oldCollider2D.direction;
            capsuleCollider2D.offset = oldCollider2D.offset;
            capsuleCollider2D.size = oldCollider2D.size;
            DestroyImmediate(oldCollider2D);

        }



    }

    [ContextMenu("Create Grip Root")]
    private void CreateGripRoot()
    {
        mAnimatedPart = transform.Find("AnimatedPart");
        var grip = mAnimatedPart.Find("Grip");
        // The copy includes Grip's children and becomes Grip/GripRoot, the path Awake reads the
        // grip root renderer from.
        var gripRoot=Instantiate(grip.gameObject);
        gripRoot.name = "GripRoot";
        gripRoot.transform.parent = grip;
    }

    #endregion

    #region Public Method (Skin Use)
    public void RefreshSkin()
    {
        var skins = GetComponentsInChildren<garterexSimpleSkin>();
        foreach (var t in skins)
        {
            t.SwitchColor(ConnectPawn.Presentation.CurrentSkinIndex);
        }
    }

    public void SetShiver(bool en)
    {
        mAnimator.SetFloat("ShiverRatio", en ? 1 : 0);
    }
    #endregion


    #region Static Method

    /// <summary>
    /// Chooses a sound from this weapon's layer and the other layer, and plays it only above a
    /// fraction of HitVelocityThreshold. With a threshold of 10, blade on ground needs 4, blade on
    /// blade or on grip needs 2, and a grip hitting anything needs 3.5 and uses the ground sound; a
    /// blade touching any other layer is silent. Utility.Remap turns the speed, between that
    /// minimum and four times the threshold, into a volume from 0.5 to 1.
    /// </summary>
    public static void CommonAudio(int otherLayer, int layer, float velocity )
    {
        if (otherLayer == (int)SRLayers.WeaponCollider)
        {
            if (layer == (int)SRLayers.Ground)
            {
                if (velocity >= garterexPawn.HitVelocityThreshold * .4f)
                {
                    float volume = Utility.Remap(velocity, garterexPawn.HitVelocityThreshold * .4f,
                        garterexPawn.HitVelocityThreshold * 4f, .5f, 1f);

                    AudioController.Play("Weapon_Ground", volume);
                }
            }
            else if (layer == (int)SRLayers.WeaponCollider)
            {
                if (velocity >= garterexPawn.HitVelocityThreshold * .2f)
                {
                    float volume = Utility.Remap(velocity, garterexPawn.HitVelocityThreshold * .2f,
                        garterexPawn.HitVelocityThreshold * 4f, .5f, 1f);

                    AudioController.Play("Weapon_Weapon", volume);
                }
            }
            else if (layer == (int)SRLayers.WeaponGrip)
            {
                if (velocity >= garterexPawn.HitVelocityThreshold * .2f)
                {
                    float volume = Utility.Remap(velocity, garterexPawn.HitVelocityThreshold * .2f,
                        garterexPawn.HitVelocityThreshold * 4f, .5f, 1f);

                    AudioController.Play("Weapon_Grip", volume);
                }
            }
        }
        else if (otherLayer == (int)SRLayers.WeaponGrip)
        {
            if (velocity >= garterexPawn.HitVelocityThreshold * .35f)
            {
                float volume = Utility.Remap(velocity, garterexPawn.HitVelocityThreshold * .35f,
                    garterexPawn.HitVelocityThreshold * 4f, .5f, 1f);

                AudioController.Play("Weapon_Ground", volume);
            }
        }
    }

    /// <summary>
    /// Spawns an impact effect turned toward the contact normal. A blade hit at or above
    /// HitVelocityThreshold gets GetGround, and a blade hit from a fifth of the threshold gets
    /// GetGroundSmall, as does a grip hit from a fifth. Slower contacts and other layers spawn
    /// nothing.
    /// </summary>
    public static void CommonEffect(int otherLayer, int layer, float velocity, Vector2 worldPoint, Vector2 worldNormal)
    {
        if (otherLayer == (int)SRLayers.WeaponCollider)
        {
            if (velocity >= garterexPawn.HitVelocityThreshold)
            {
                a3EffectPool.Spawn("GetGround", worldPoint, Quaternion.LookRotation(worldNormal));
            }
            else if (velocity >= garterexPawn.HitVelocityThreshold * .2f)
            {
                a3EffectPool.Spawn("GetGroundSmall", worldPoint, Quaternion.LookRotation(worldNormal));
            }

        }
        else if (otherLayer == (int)SRLayers.WeaponGrip)
        {
            if (velocity >= garterexPawn.HitVelocityThreshold * .2f)
            {
                a3EffectPool.Spawn("GetGroundSmall", worldPoint, Quaternion.LookRotation(worldNormal));
            }
        }
    }
    #endregion
}
