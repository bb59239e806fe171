/*
 * Fires an arrow with the velocity given to Init and makes it stick to what it hits. When it hits
 * a pawn, it can deal damage scaled by distance travelled and apply half-second buffs, then
 * attaches to the pawn's body or head renderer. Against anything else, it attaches to the hit
 * collider. Once stuck, Update pins it to the parent's moving transform, its renderer fades, and
 * the object is destroyed after four seconds.
 */
using UnityEngine;

public class garterexProp_Arrow:garterexProp
{
    public float Damage = 10f;

    public bool NewBornDamageDamp;

    public bool LightningBuff;

    public a3InkSpriterMkIIIRenderer _arrowRenderer;

    Rigidbody2D rigi;

    Collider2D col;

    Transform lockParent;

    Vector3 lockLocalPosition;

    Vector3 lockLocalRight;

    Vector2 initPosition;

    void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();

        col = GetComponentInChildren<Collider2D>();
    }

    void Update()
    {
        // The stored local position and direction are turned back into world space each frame, so
        // the arrow follows the limb through its animation.
        if (lockParent)
        {
            transform.position = lockParent.TransformPoint(lockLocalPosition);

            var dir = lockParent.TransformDirection(lockLocalRight);
            transform.rotation = a.Utility.XLookRotation2D(dir);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Trigger colliders are ignored, so only solid colliders make the arrow stick.
        if (other.isTrigger)
        {
            return;
        }

        var layer = other.gameObject.layer;

        OnCollide(layer, other);

        // The impact sound is picked as if a weapon collider had struck the other layer, and the
        // arrow's current speed is passed along with it.
        garterexWeapon.CommonAudio((int)SRLayers.WeaponCollider, other.gameObject.layer, rigi.velocity.magnitude);
    }

    protected override void Setup(Vector2 v)
    {
        rigi.velocity = v;

        initPosition = transform.position;
    }

    void OnCollide(int layer, Collider2D c)
    {
        // Arrows pass through other arrows.
        var ignore = c.attachedRigidbody && c.attachedRigidbody.GetComponent<garterexProp_Arrow>();

        if (ignore)
        {
            return;
        }

        if (layer == (int)SRLayers.PawnCollider)
        {
            var aCollider = c.GetComponent<a3Collider>();
            // The hit collider's a3Collider leads to the root object that carries the pawn.
            var pawn = aCollider.Root.GetComponent<garterexPawn>();

            if (pawn)
            {
                if (Damage > 0)
                {
                    var damage = Damage;

                    var dis = Vector2.Distance(transform.position, initPosition);

                    if (NewBornDamageDamp)
                    {
                        // Distance from the launch point is remapped from the 0–2 unit range to a
                        // 0.4–1 damage multiplier.
                        var k = a.Utility.Remap(dis, 0, 2f, .4f, 1f);

                        damage *= k;
                    }

                    // The hit direction points from the pawn towards the arrow, and the hit point
                    // used is the center of the body renderer's bounds.
                    pawn.GetDamage(damage, garterexPawn.HurtType.OneShotSmall,
                                  (Vector2)(transform.position - pawn.transform.position),
                                  pawn.Presentation.BodyRenderer.bounds.center);
                }

                if (LightningBuff)
                {
                    // All three buffs last 0.5 s, and the FixSpeed buff is given FixSpeed 0 with
                    // FixWeapon set.
                    var shock = garterexBuffManager.GetBuff<garterexBuff_Shock>(.5f);
                    pawn.GetBuff(shock);

                    var input = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(.5f);
                    pawn.GetBuff(input);

                    var fix = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(.5f);
                    fix.FixSpeed = 0;
                    fix.FixWeapon = true;
                    pawn.GetBuff(fix);
                }
            }
            else
            {
                // No pawn at the root: the arrow sticks to the collider, as to any other.
                Lock(c.transform);
                return;
            }

            // The arrow collider's position picks the limb. Below the body renderer's local origin
            // the arrow goes to the body, and above the head's origin it goes to the head;
            // otherwise it goes to whichever origin is nearer vertically. For example, with a body
            // y of 0.3 and a head y of -0.1, it picks the head.
            var pos = (Vector2)this.col.transform.position;

            var body = pawn.Presentation.BodyRenderer.transform;
            var head = pawn.Presentation.HeadRenderer.transform;

            var localPosInBody = (Vector2)body.InverseTransformPoint(pos);
            var localPosInHead = (Vector2)head.InverseTransformPoint(pos);

            if(localPosInBody.y < 0)
            {
                Lock(pawn.Presentation.BodyRenderer.transform);
            }
            else if(localPosInHead.y > 0)
            {
                Lock(pawn.Presentation.HeadRenderer.transform);
            }
            else if(Mathf.Abs(localPosInBody.y) < Mathf.Abs(localPosInHead.y))
            {
                Lock(pawn.Presentation.BodyRenderer.transform);
            }
            else
            {
                Lock(pawn.Presentation.HeadRenderer.transform);
            }
        }
        else
        {
            Lock(c.transform);
        }
    }

    void Lock(Transform lockParent)
    {
        this.lockParent = lockParent;
        // Storing the pose in the parent's local space lets Update keep the arrow on the same spot
        // as the parent moves.
        this.lockLocalPosition = this.lockParent.InverseTransformPoint(transform.position);
        this.lockLocalRight = this.lockParent.InverseTransformDirection(transform.right);

        // Turning off physics and the collider stops the stuck arrow from falling or raising
        // further triggers, so OnCollide does not run again.
        rigi.simulated = false;
        this.col.enabled = false;

        var allPS = GetComponentsInChildren<ParticleSystem>();

        foreach (var ps in allPS)
        {
            // Passing true also stops any child particle systems.
            ps.Stop(true);
        }

        _arrowRenderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General,0,1,3);

        Destroy(gameObject,4);
    }
}
