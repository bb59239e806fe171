/*
 * Drifts a slowing field for LifeTime seconds after Setup, pulsing damage at the owner's rival and
 * healing at the owner whenever that body is within Radius. Each pulse links the prop to its
 * target with a chain effect and restarts a 1.8 second timer. When time runs out, Finish swaps the
 * looping radius effects for closing ones, hides the visible part and destroys the object a second
 * later.
 */
using System;
using UnityEngine;

public class garterexProp_Half : garterexProp
{
    public bool UseAttack;
    public bool UseHeal;
    public ParticleSystem AttackOverEffect;
    public ParticleSystem HealOverEffect;
    public ParticleSystem AttackRadiusEffect;
    public ParticleSystem HealRadiusEffect;
    public HealChain AttackChain;
    public HealChain HealChain;
    private Rigidbody2D _rigidbody;
    [NonSerialized] public float LifeTime = 6f;
    [NonSerialized] public float Damage = 3f;
    [NonSerialized] public float Heal = 3f;
    [NonSerialized] public float Radius = 4f;
    private SpriteRenderer _spriteRenderer;
    private Transform _animatedPart;
    private float _startTime;
    /// <summary>
    /// False until Setup, so Update does nothing before launch; Update clears it before calling
    /// Finish, so Finish runs once.
    /// </summary>
    private bool _active;
    private float _attackTimer;
    private float _healTimer;
    private readonly float _interval = 1.8f;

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

    private void Start()
    {
    }

    private void Update()
    {
        if (!_active)
            return;
        // Multiplying each frame damps the drift; after ten frames the speed is about 0.46 of its
        // start.
        _rigidbody.velocity *= 0.925f;
        // Lifetime is measured on the same general clock that Setup stamps into the start time.
        if (TimeScaleTree.GeneralTimeSinceLoad - _startTime > LifeTime)
        {
            _active = false;
            Finish();
        }
        else
        {
            if (UseAttack)
                UpdateAttack(TimeScaleTree.GeneralDeltaTime);
            if (UseHeal)
                UpdateHeal(TimeScaleTree.GeneralDeltaTime);
        }
    }

    private void UpdateAttack(float deltaTime)
    {
        var rivalPawn = Owner.RivalPawn;
        var distance = Vector2.Distance(rivalPawn.Presentation.BodyRenderer.bounds.center, transform.position);
        // Range runs from the center of the rival body's bounds to the prop's position.
        var inRange = distance <= Radius;
        // The timer counts down whenever it does not fire, so a ready timer out of range keeps
        // falling below zero and fires on the first frame the rival comes within range.
        if (_attackTimer <= 0.0 && inRange)
        {
            _attackTimer = _interval;
            AttackChain.Follow0 = transform;
            AttackChain.Follow1 = rivalPawn.Presentation.BodyRenderer.transform;
            AttackChain.PlayOneShot(0.33f);
            rivalPawn.GetDamage(Damage, garterexPawn.HurtType.OneShotSilent, Vector2.up,
                    rivalPawn.Presentation.BodyRenderer.transform.position);
            AudioController.Play("HalfAttack");
        }
        else
        {
            _attackTimer -= deltaTime;
        }
    }

    /// <summary>
    /// Follows the same pulse rule as the attack, with its own timer, targeting the owner.
    /// </summary>
    private void UpdateHeal(float deltaTime)
    {
        var owner = Owner;
        var distance = Vector2.Distance(owner.Presentation.BodyRenderer.bounds.center, transform.position);
        var inRange = distance <= Radius;
        if (_healTimer <= 0.0 && inRange)
        {
            _healTimer = _interval;
            HealChain.Follow0 = transform;
            HealChain.Follow1 = owner.Presentation.BodyRenderer.transform;
            HealChain.PlayOneShot(0.33f);
            owner.GetHeal(Heal);
            AudioController.Play("HalfHeal");
        }
        else
        {
            _healTimer -= deltaTime;
        }
    }

    private void Finish()
    {
        if (UseAttack)
        {
            AttackRadiusEffect.Stop(true);
            AttackOverEffect.Play(true);
        }

        if (UseHeal)
        {
            HealRadiusEffect.Stop(true);
            HealOverEffect.Play(true);
        }

        _animatedPart.gameObject.SetActive(false);
        // The one second delay leaves time for the over effects that just started.
        Destroy(gameObject, 1f);
    }

    protected override void Setup(Vector2 velocity)
    {
        _rigidbody.velocity = velocity;
        _startTime = TimeScaleTree.GeneralTimeSinceLoad;
        _active = true;
        // Each side's over effect plays only when that side is used, as in Finish.
        if (UseAttack)
            AttackOverEffect.Play(true);
        if (UseHeal && HealOverEffect)
            HealOverEffect.Play(true);
    }

    private void OnDrawGizmos()
    {
        // Shows the pulse radius in the editor.
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
