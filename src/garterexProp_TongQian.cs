/*
 * Bounces a coin prop off surfaces with a damped reflection and, when it touches a weapon
 * collider, removes it and either credits coins to the weapon's pawn or plays a destroy effect.
 * The velocity used for the bounce is measured from transform movement each physics step.
 */
using System;
using UnityEngine;

public class garterexProp_TongQian : garterexProp
{
    public int AddTongQian = 1;
    [Range(0f, 1f)] [HideInInspector] public float BounceDirectionDampK01 = 0.3333f;

    [HideInInspector] [Range(0f, 1f)] public float BounceStrengthDampK01 = 0.5555f;
    private Vector3 _lastPosition;
    private Vector2 _deltaPosition;
    private Vector2 _velocity;
    private float _speed;
    private Rigidbody2D _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        _lastPosition = transform.position;
    }

    private void FixedUpdate()
    {
        if (TimeScaleTree.GeneralFixedDeltaTime <= 0.0) return;
        _deltaPosition = (Vector2) transform.position - (Vector2) _lastPosition;
        _velocity = _deltaPosition / TimeScaleTree.GeneralFixedDeltaTime;
        _speed = _velocity.magnitude;
        _lastPosition = transform.position;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var collider = collision.collider;
        var layer = collision.collider.gameObject.layer;
        // Runs before the bounce, so a coin caught by a weapon is still bounced this frame, as
        // Destroy takes effect at the end of the frame.
        HandleHit(layer, collider);
        if (collision.contacts.Length == 0)
            return;
        var contactPoint2D = collision.contacts[0];
        // Blends the incoming direction a third of the way toward the surface, reflects it and
        // scales it by 0.5555 of the speed: falling straight down at 9 onto ground with normal
        // (0,1) leaves at about (0,5). A blend shorter than one damps it further.
        var bounceDir = Vector2.Lerp(_velocity.normalized, -contactPoint2D.normal, BounceDirectionDampK01);
        _rigidbody.velocity = Vector2.Reflect(bounceDir, contactPoint2D.normal) * (_speed * BounceStrengthDampK01);
    }

    protected override void Setup(Vector2 velocity)
    {
        _rigidbody.velocity = velocity;
    }

    private void HandleHit(int layer, Collider2D other)
    {
        if (layer != SRLayers.WeaponCollider)
            return;
        Destroy(gameObject);
        // Destroy is deferred, so the position is still valid for the effect.
        a3EffectPool.Spawn("ExplosionTongQian", transform.position, Quaternion.identity);
        if (AddTongQian > 0)
        {
            var weapon = other.GetComponentInParent<garterexWeapon>();
            var connectPawn = weapon.ConnectPawn;
            // Only weapons whose name contains _Dice collect the coin; any other weapon just
            // breaks it.
            if (weapon.name.Contains("_Dice"))
            {
                connectPawn.GetTongQian(AddTongQian);
                a3EffectPool.Spawn("AddTongQianEffect", other.bounds.center, Quaternion.identity, other.transform);
                AudioController.Play("TongQianGet");
            }
            else
            {
                a3EffectPool.Spawn("DestroyTongQianEffect", transform.position, Quaternion.identity);
                AudioController.Play("TongQianDestroy");
            }
        }
    }
}
