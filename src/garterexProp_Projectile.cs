/*
 * Flies under physics from the velocity Setup gives it and ends on its first qualifying hit or
 * when it leaves the play box. HandleHit routes both trigger and collision hits by layer, applies
 * damage and optional shock buffs to pawns, and calls Finish when that layer's flag allows. Finish
 * sticks the visible part to what was hit, stops physics and particles, plays the over effect and
 * sound, destroys the object at once or after a fade, then calls OnOver.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class garterexProp_Projectile : garterexProp
{
    public bool LightningBuff;
    public bool FadeOutToDestroy;
    public Action OnOver;
    public float Damage = 10f;
    public string OverEffectName = "Explosion";
    public string OverAudioName = "Explosion";
    public bool HitPawnOver = true;
    public bool HitWeaponHeadOver = true;
    public bool HitOtherOver = true;

    [Range(0f, 1f)] [HideInInspector] public float BounceDirectionDampK01 = 0.5f;

    [Range(0f, 1f)] [HideInInspector] public float BounceStrengthDampK01 = 0.5f;
    private Rigidbody2D _rigidbody;
    private SpriteRenderer _spriteRenderer;
    private Transform _animatedPart;
    private Vector3 _lastPosition;
    private Vector2 _deltaPosition;
    private Vector2 _velocity;
    private Vector2 _acceleration;
    private float _speed;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _animatedPart = transform.Find("AnimatedPart");
    }

    public void SetRendererOrder(int order)
    {
        _spriteRenderer.sortingOrder = order;
    }

    private void Update()
    {
        // The negated test also finishes when the height is NaN; the box is x from -15 to 15 and y
        // from -15 to 30.
        if (!(transform.position.y <= 30f))
            Finish(null);
        else if (transform.position.y < -15f)
            Finish(null);
        else if (transform.position.x < -15f)
            Finish(null);
        else if (transform.position.x > 15f)
            Finish(null);
    }

    private void FixedUpdate()
    {
        // Velocity and acceleration are differences over the general fixed step, and a zero step
        // is skipped to avoid dividing by zero.
        if (TimeScaleTree.GeneralFixedDeltaTime <= 0.0) return;
        _deltaPosition = (Vector2) transform.position - (Vector2) _lastPosition;
        var velocity = _deltaPosition / TimeScaleTree.GeneralFixedDeltaTime;
        _acceleration = (velocity - _velocity) / TimeScaleTree.GeneralFixedDeltaTime;
        _velocity = velocity;
        _speed = _velocity.magnitude;
        _lastPosition = transform.position;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
    }

    private void OnTriggerExit2D(Collider2D other)
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var layer = other.gameObject.layer;
        HandleHit(layer, other);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var collider = collision.collider;
        var layer = collision.collider.gameObject.layer;
        HandleHit(layer, collider);
    }

    private void HandleHit(int layer, Collider2D other)
    {
        // Contacts of the step that finished it still call in; a finished projectile ignores them.
        if (!enabled) return;
        // Pawns take damage and buffs first and end the projectile only if HitPawnOver is set, so
        // with it off one projectile can hit several pawns.
        if (layer == SRLayers.PawnCollider)
        {
            var pawnCollider = other.GetComponent<a3Collider>();
            var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
            if (pawn)
            {
                // A Damage of 0 skips the hurt call and leaves a buff-only hit.
                if (Damage > 0f)
                    pawn.GetDamage(Damage, garterexPawn.HurtType.OneShotSmall,
                            transform.position - pawn.transform.position,
                            pawn.Presentation.BodyRenderer.bounds.center);
                if (LightningBuff)
                {
                    // Three 0.5 second buffs: shock, ignored input, and frozen speed and weapon.
                    var shock = garterexBuffManager.GetBuff<garterexBuff_Shock>(0.5f);
                    pawn.GetBuff(shock);
                    var ignoreInput = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(0.5f);
                    pawn.GetBuff(ignoreInput);
                    var fixSpeed = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(0.5f);
                    fixSpeed.FixSpeed = 0f;
                    fixSpeed.FixWeapon = true;
                    pawn.GetBuff(fixSpeed);
                }

                if (HitPawnOver)
                    Finish(other.transform);
            }
        }
        else if (layer == SRLayers.WeaponCollider)
        {
            // Weapon hits stick the remains to that weapon's transform.
            if (HitWeaponHeadOver)
                Finish(other.transform);
        }
        else if (layer == SRLayers.WeaponGrip || layer == SRLayers.Hud)
        {
            if (HitOtherOver)
                Finish(other.transform);
        }
        else if (layer == SRLayers.Ground || layer == SRLayers.Default)
        {
            // Ground and default hits leave the remains in the scene with no parent.
            if (HitOtherOver)
                Finish(null);
        }
        else if (layer == SRLayers.Prop && !other.isTrigger && HitOtherOver)
        {
            // Only solid props end it; trigger props are passed through.
            Finish(other.transform);
        }
    }

    private void Finish(Transform parent)
    {
        // Once reparented, the visible part is no longer a child, which is why it is destroyed
        // separately below.
        _animatedPart.parent = parent;
        _rigidbody.simulated = false;
        var componentsInChildren = GetComponentsInChildren<ParticleSystem>();
        foreach (var particleSystem in componentsInChildren) particleSystem.Stop(true);
        // Disabling stops Update and HandleHit, so Finish cannot run a second time.
        enabled = false;
        // An empty name skips the effect or the sound.
        if (OverEffectName != string.Empty)
            a3EffectPool.Spawn(OverEffectName, transform.position, Quaternion.identity);
        if (OverAudioName != string.Empty) AudioController.Play(OverAudioName);
        if (FadeOutToDestroy)
        {
            var inkRenderer = _animatedPart.GetComponentInChildren<a3InkSpriterMkIIIRenderer>();
            // Alpha fades from 1 to 0 over one second after a two second delay, refreshing the
            // renderer each tick, so the fade ends just as both objects are destroyed at three
            // seconds.
            TimeScaleDOTween.Float(TimeScaleTree.ScaleType.General, 1f, 0f, 1f, delegate(float value)
            {
                inkRenderer.Multiplier.a = value;
            }).SetDelay(2f).OnUpdate(inkRenderer.RefreshColor);
            Destroy(_animatedPart.gameObject, 3f);
            Destroy(gameObject, 3f);
        }
        else
        {
            Destroy(_animatedPart.gameObject);
            Destroy(gameObject);
        }

        // OnOver runs after destruction is scheduled, while the objects still exist until the
        // frame ends.
        if (OnOver != null)
            OnOver();
    }

    protected override void Setup(Vector2 velocity)
    {
        _rigidbody.velocity = velocity;
    }
}
