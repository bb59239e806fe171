/*
 * Runs a thrown prop through three states: Go after Setup launches it without gravity, Idle once
 * it hits something that is not its owner's weapon, and Return after Return() is called, when it
 * flies back to the owner's weapon collider and destroys itself. Damage depends on the state: a
 * fixed hit in Go, a hit scaled by combined speed plus a per-step contact drain in Idle, and a
 * trigger hit in Return. FixedUpdate measures velocity from transform movement, and the collision
 * handlers read that value. Setup must run before Return, since Return moves at the speed Setup
 * stores.
 */
using System;
using JulienFoucher;
using UnityEngine;

public class garterexProp_Fuzi : garterexProp
{
    public enum State
    {
        Go,
        Idle,
        Return
    }

    /// <summary>
    /// Defaults to Go, the enum's first value, even before Setup runs.
    /// </summary>
    private State _state;
    public float Damage = 10f;
    public string OverEffectName = "ExplosionIce";
    private Rigidbody2D _rigidbody;
    private const float SoundInterval = 0.125f;
    /// <summary>
    /// Setup and Return preset this to SoundInterval, and the test below needs strictly greater, so
    /// the first sound plays on the second Update after either call.
    /// </summary>
    private float _soundTimer;

    private Rotate _rotate;
    private SpriteTrail _trail;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider;

    public State CurrentState => _state;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _rotate = GetComponentInChildren<Rotate>();
        _trail = GetComponentInChildren<SpriteTrail>();
        _collider = GetComponentInChildren<Collider2D>();
        _renderer = GetComponentInChildren<a3InkSpriterMkIIIRenderer>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        // Seeds the last position so the first FixedUpdate measures movement from here rather than
        // from the origin.
        _lastPosition = transform.position;
    }

    private void Update()
    {
        if (_state == State.Return)
        {
            // In Return the body is kinematic, so the prop is moved by its transform at the throw
            // speed toward the weapon collider.
            transform.position =
                    Vector3.MoveTowards(transform.position, Owner.Weapon.WeaponCollider.transform.position,
                            _returnSpeed * TimeScaleTree.GeneralDeltaTime);
            // A squared distance below 0.01 means the prop is within 0.1 units of the target.
            if ((Owner.Weapon.WeaponCollider.transform.position - transform.position).sqrMagnitude < 0.01f) Finish();
        }

        // The fly sound loops only in Go and Return; Idle is silent.
        if (_state != State.Return && _state != State.Go) return;
        // After a reset to zero the timer must climb past 0.125 again, so sounds are spaced by the
        // interval plus about one frame.
        if (_soundTimer > SoundInterval)
        {
            _soundTimer = 0.0f;
            AudioController.Play("Fuzi");
        }
        else
        {
            _soundTimer += TimeScaleTree.GeneralDeltaTime;
        }
    }

    private void FixedUpdate()
    {
        // Skips the step when the general fixed step is zero or less, which would otherwise divide
        // by zero below.
        if (TimeScaleTree.GeneralFixedDeltaTime <= 0.0) return;
        _deltaPosition = transform.position - _lastPosition;
        // Velocity comes from transform movement rather than the rigidbody, so it also reflects
        // moves made by setting the position in Return.
        _velocity = _deltaPosition / TimeScaleTree.GeneralFixedDeltaTime;
        _speed = _velocity.magnitude;
        _lastPosition = transform.position;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var collider = collision.collider;
        var gameObject = collider.gameObject;
        var layer = gameObject.layer;
        Vector2 position;
        Vector2 normal;
        // Contacts can be empty, so the hit and effect position and normal fall back to the two
        // transforms.
        if (collision.contacts.Length > 0)
        {
            position = collision.contacts[0].point;
            normal = collision.contacts[0].normal;
        }
        else
        {
            position = collision.collider.transform.position;
            normal = (collision.otherCollider.transform.position - collision.collider.transform.position).normalized;
        }

        if (_state == State.Go)
        {
            // A pawn hit in Go deals the fixed Damage and then still falls through to EnterIdle.
            if (layer == SRLayers.PawnCollider)
            {
                var pawnCollider = gameObject.GetComponent<a3Collider>();
                var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
                if (pawn)
                    pawn.GetDamage(Damage, garterexPawn.HurtType.OneShotSmall, normal, position);
            }
            else
            {
                // Touching any of the owner's own weapon colliders keeps the prop in Go and skips
                // the shared audio and effect below; any other surface stops it.
                foreach (var collider2d in Owner.Weapon.AllCollider)
                    if (collider2d == collider)
                        return;
            }

            EnterIdle();
        }
        else if (_state == State.Idle && layer == SRLayers.PawnCollider)
        {
            var pawnCollider = gameObject.GetComponent<a3Collider>();
            var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
            // Damage scales with the magnitude of the prop's measured velocity plus the pawn's
            // last velocity; for example (3,0) and (1,0) give 4, which must exceed the pawn
            // threshold before the multiplier applies.
            var closingVelocity = _velocity + pawn.LastVelocity;
            var magnitude = closingVelocity.magnitude;
            if (magnitude > garterexPawn.HitVelocityThreshold)
                pawn.GetDamage(garterexPawn.HitEnterAttackMultiplier * magnitude, garterexPawn.HurtType.OneShotSmall, normal, position);
        }

        // The shared impact sound and effect are scaled by the measured speed and play for every
        // collision that reaches this point, in any state.
        garterexWeapon.CommonAudio(SRLayers.WeaponCollider, collision.collider.gameObject.layer, _speed);
        garterexWeapon.CommonEffect(SRLayers.WeaponCollider, collision.collider.gameObject.layer, _speed, position, normal);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        var collider = collision.collider;
        var gameObject = collider.gameObject;
        var layer = gameObject.layer;
        // Contact damage applies only while Idle; Go has its own enter hit, and in Return the
        // collider is a trigger.
        if (_state == State.Go)
            return;
        if (_state == State.Idle && layer == SRLayers.PawnCollider && collision.contacts.Length > 0)
        {
            var pawnCollider = gameObject.GetComponent<a3Collider>();
            var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
            // Each call deals the per-second rate times the fixed step, so damage accrues at that
            // rate for as long as contact lasts.
            pawn.GetDamage(garterexPawn.HitStayAttackPerSecond * TimeScaleTree.GeneralFixedDeltaTime, garterexPawn.HurtType.Loop,
                    collision.contacts[0].normal, collision.contacts[0].point);
        }
    }

    /// <summary>
    /// Drops the prop: stops its motion, restores gravity and free rotation, stops the spinning
    /// child and resets its rotation, and re-enables the grip collision that Setup turned off.
    /// </summary>
    private void EnterIdle()
    {
        _state = State.Idle;
        _rigidbody.velocity = Vector2.zero;
        _rotate.enabled = false;
        _rotate.transform.localRotation = Quaternion.identity;
        _rigidbody.gravityScale = 1f;
        _rigidbody.freezeRotation = false;
        _trail.DisableTrail();
        a3EffectPool.Spawn(OverEffectName, _collider.bounds.center, Quaternion.identity);
        Physics2D.IgnoreCollision(_collider, Owner.Weapon.GripCollider, false);
        _renderer.SetColorMultiplier(new Color(1f, 1f, 1f, 1f));
    }

    /// <summary>
    /// Launches in Go with zero gravity and frozen rotation so it flies straight, at 0.75 alpha,
    /// and with the owner's grip collider ignored so the launch does not collide with it.
    /// </summary>
    protected override void Setup(Vector2 velocity)
    {
        _rigidbody.velocity = velocity;
        _rigidbody.gravityScale = 0f;
        _rigidbody.freezeRotation = true;
        _state = State.Go;
        _trail.EnableTrail();
        // The throw speed becomes the return speed; a launch at (6,8) returns at 10 units per
        // second.
        _returnSpeed = velocity.magnitude;
        Physics2D.IgnoreCollision(_collider, Owner.Weapon.GripCollider);
        _renderer.SetColorMultiplier(new Color(1f, 1f, 1f, 0.75f));
        _soundTimer = SoundInterval;
    }

    public void Return()
    {
        // A call while still in Go first runs EnterIdle for its effect and grip collision reset;
        // the alpha is then set back to 0.75.
        if (_state == State.Go) EnterIdle();
        _renderer.SetColorMultiplier(new Color(1f, 1f, 1f, 0.75f));
        _state = State.Return;
        // Kinematic plus trigger lets the prop pass through everything on the way back; pawn hits
        // then arrive through OnTriggerEnter2D.
        _rigidbody.isKinematic = true;
        _collider.isTrigger = true;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0f;
        _rotate.enabled = true;
        _trail.EnableTrail();
        _soundTimer = SoundInterval;
    }

    private void Finish()
    {
        // Destroy takes effect at the end of the frame, so OnOver still runs on a live object
        // after it.
        _trail.DisableTrail();
        a3EffectPool.Spawn(OverEffectName, transform.position, Quaternion.identity);
        _collider.enabled = false;
        Destroy(gameObject);
        OnOver();
    }

    public Action OnOver;
    /// <summary>
    /// Position at the previous FixedUpdate, used to measure velocity.
    /// </summary>
    private Vector3 _lastPosition;
    private Vector2 _deltaPosition;
    private Vector2 _velocity;
    private float _speed;
    private a3InkSpriterMkIIIRenderer _renderer;
    /// <summary>
    /// Set from the launch speed in Setup; it stays zero before Setup, which would leave a
    /// returning prop in place.
    /// </summary>
    private float _returnSpeed;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only a returning prop deals trigger damage; in the code shown the collider becomes a
        // trigger only in Return.
        if (_state != State.Return)
            return;
        var layer = other.gameObject.layer;
        if (layer != SRLayers.PawnCollider)
            return;
        var pawnCollider = other.GetComponent<a3Collider>();
        var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
        if (pawn)
        {
            // Pawns on the owner's team take half damage; with Damage 10 that is 5.
            var damage = Damage * (pawn.Team == Owner.Team ? 0.5f : 1f);
            // The hit direction points from the pawn to the prop, and the hit point is the center
            // of the pawn body's bounds.
            pawn.GetDamage(damage, garterexPawn.HurtType.OneShotSmall,
                    transform.position - pawn.transform.position,
                    pawn.Presentation.BodyRenderer.bounds.center);
            a3EffectPool.Spawn(OverEffectName, transform.position, Quaternion.identity);
        }
    }
}
