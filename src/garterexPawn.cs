/*
 * Runs one fighter in a 2D physics brawl. It measures its own velocity from position change each
 * physics tick, swings a jointed weapon toward the joystick angle, and keeps St, Mp, Ult, Hp and
 * buffs. FixedUpdate drives the St state machine (Normal, Overworked, Down) and skill activation,
 * and Update mirrors that state into animator values and particle toggles. Hits are reported on
 * the attacker through OnHitOtherEnter/Stay and on the victim through GetDamage, which picks a
 * route (step, die, down, big, ordinary) and mostly queues a delegate with the battle event
 * control center instead of applying it at once. Awake runs first; CreateWeapon (needs
 * WeaponPrefab and Hands) and SetupSkill follow; SetInput feeds each tick's input.
 */
using a;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class garterexPawn : MonoBehaviour
{
	/// <summary>
	/// Chooses the effect and sound branch in the damage handlers. StepDown goes only to
	/// GetDamage_Step and changes no Hp; Loop only marks the looping hurt effect for the current
	/// tick.
	/// </summary>
	public enum HurtType
	{
		OneShotBig,
		OneShotSmall,
		OneShotSilent,
		Loop,
		StepDown
	}

	/// <summary>
	/// Normal becomes Overworked once CurrentSt is below 20% of MaxSt, and Overworked returns to
	/// Normal above it. Down is entered only by the queued step or knock-down events, which zero
	/// CurrentSt, and is left when CurrentSt reaches MaxSt.
	/// </summary>
	public enum StState
	{
		Normal,
		Overworked,
		Down
	}

	public enum TeamType
	{
		P1,
		P2
	}

	[Header("From config")]
	public int Id;

	public bool IsNpc;

	public float MaxHp = 100f;

	public float MaxUlt = 100f;

	public float MaxSt = 100f;

	/// <summary>
	/// Size of each Mp tier in order; their sum is the cap ChangeMp clamps CurrentMp to.
	/// </summary>
	public float[] MpTiers;

	private garterexSkill _Skill0;

	private garterexSkill _Skill1;

	[HideInInspector]
	public garterexPawn RivalPawn;

	private TeamType _Team;

	private const float MaxWeaponSpeed = 25f;

	/// <summary>
	/// Damage per second while a weapon stays in contact; at a 0.02 s tick this is 0.3 per tick.
	/// </summary>
	public const float HitStayAttackPerSecond = 15f;

	/// <summary>
	/// Enter damage is 0.99 times the relative speed, clamped to 25: a speed of 20 deals 19.8, a
	/// speed of 30 deals 25.
	/// </summary>
	public const float HitEnterAttackMultiplier = 0.99f;

	private const float RecoveryMp = 10f;

	private const float RecoveryUlt = 8f;

	private const float RecoveryStPerSeconds = 15f;

	/// <summary>
	/// St drained per second while swinging more than 15 degrees from the joystick angle.
	/// </summary>
	private const float CostStPerSeconds = 20f;

	private const float RecoveryInvincibleSeconds = 0.333333f;

	private const float NoInputSeconds = 0.333333f;

	/// <summary>
	/// Fraction of MaxSt that separates Normal from Overworked.
	/// </summary>
	private const float OverworkThreshold = 0.2f;

	private const float DownMinSpeedToFall = 1.25f;

	/// <summary>
	/// Static, so one value is shared by every pawn; enter hits at or below this relative speed do
	/// nothing.
	/// </summary>
	public static float HitVelocityThreshold = 10f;

	/// <summary>
	/// At or below this measured speed a collision gives no bounce, no step, no effect and no
	/// sound.
	/// </summary>
	private readonly float _QBounceMinVelocity = 2f;

	/// <summary>
	/// Bounce Ult gain is speed times this: a landing at 5 units/s adds 0.6 Ult.
	/// </summary>
	private readonly float _UltMultiplier = 0.12f;

	[Header("Current")]
	public float CurrentHp;

	public Action<float, float> OnHpChanged;

	public Action<int, int> OnTongQianChanged;

	public int CurrentTongQian;

	public float CurrentMp;

	public Action<int> OnMpChanged;

	public bool PauseMpRecovery;

	public float CurrentUlt;

	public Action<float, float> OnUltChanged;

	public float CurrentSt;

	/// <summary>
	/// St only recovers after 0.333333 s have passed since this time.
	/// </summary>
	private float _LastStLossTime;

	public Action OnStDownToNormal;

	private StState _CurrentStState;

	private bool _WeaponRotating;

	private a3EffectObject _ParticleOverworked_SweatEffect;

	private bool _ParticleOverworked;

	private a3EffectObject _ParticleUltFireEffect;

	private bool _ParticleUltParticle;

	private a3EffectObject _ParticleHurtEffectLoopObject;

	/// <summary>
	/// Cleared at the start of every FixedUpdate and set again only by a Loop hurt event, so the
	/// loop effect plays only while such damage keeps arriving each tick.
	/// </summary>
	private bool _ParticleHurtEffectLoopObject_IsPlaying;

	private Vector2 _ParticleHurtEffectLoopObject_Normal;

	private Vector2 _ParticleHurtEffectLoopObject_Point;

	public Action<garterexPawn> OnDie;

	[Header("Child Reference")]
	public Transform Mouth;

	public Transform Hands;

	public Transform HeadIconSocket;

	public Transform Hat;

	public Transform Head;

	public Transform Body;

	private Rigidbody2D _Rigidbody2D;

	private a3Collider[] _A3Collider;

	private a3PawnPresentation _Presentation;

	[NonSerialized]
	public GameObject WeaponPrefab;

	private garterexWeapon _Weapon;

	public Action<garterexPawn> OnSkill0Activated;

	public Action<garterexPawn> OnSkill1Activated;

	private bool _Alive;

	[Header("Input")]
	private int _PendingWeaponRotateDir;

	private Vector2 _PendingWeaponJoystick;

	private bool _PendingAction0Down;

	private bool _PendingAction0Stay;

	private bool _PendingAction1Down;

	private bool _PendingAction1Stay;

	/// <summary>
	/// Baseline for the velocity measured in FixedUpdate; Warp and SetResult reset it so teleports
	/// give no velocity spike.
	/// </summary>
	private Vector3 _Position_LastFrame;

	private Vector2 _Offset;

	private Vector2 _LastVelocity;

	private Vector2 _LastAcceleration;

	private float _LastVelocityMagnitude;

	private bool _NoHurt;

	private bool _NoHit;

	private bool _ReceiveInput;

	[HideInInspector]
	[Range(0f, 1f)]
	public float WeaponInertiaK01 = 0.666f;

	[HideInInspector]
	public float WeaponGravityK = 1f;

	[HideInInspector]
	[Range(0f, 1f)]
	public float BounceDampK01 = 0.33333f;

	[NonSerialized]
	public float WeaponSpeed = 720f;

	/// <summary>
	/// Holds at most one buff per type, except where a buff of type IgnoreOld adds a second one.
	/// </summary>
	private List<garterexBuff> _CachedBuffs = new List<garterexBuff>();

	private List<garterexProp> _CachedPropList = new List<garterexProp>();

	private List<garterexPawn> _CachedSummonPawn = new List<garterexPawn>();

	/// <summary>
	/// Rebuilt every Update with the names of the active buffs.
	/// </summary>
	private List<string> _DebugBuff = new List<string>();

	public garterexSkill Skill0
	{
		get
		{
			return _Skill0;
		}
		set
		{
			_Skill0 = value;
		}
	}

	public garterexSkill Skill1
	{
		get
		{
			return _Skill1;
		}
		set
		{
			_Skill1 = value;
		}
	}

	public TeamType Team
	{
		get
		{
			return _Team;
		}
		set
		{
			_Team = value;
		}
	}

	public float CurrentHp01
	{
		get
		{
			return CurrentHp / MaxHp;
		}
	}

	/// <summary>
	/// Walks the tiers subtracting each full one. With tiers {30,30,40} and CurrentMp 45: tier 0
	/// fits, leaving 15, level 0; tier 1 does not, so ratio is 15/30 = 0.5. With 100 Mp, level is 2
	/// and ratio 0. Below the first tier, level is -1 and ratio is CurrentMp / MpTiers[0].
	/// </summary>
	public void GetCurrentMpInfo(out int level, out float ratio)
	{
		float remaining = CurrentMp;
		level = -1;
		for (int i = 0; i < MpTiers.Length && remaining - MpTiers[i] >= 0f; i++)
		{
			remaining -= MpTiers[i];
			level = i;
		}
		ratio = 0f;
		int nextLevel = level + 1;
		if (MpTiers.Length != nextLevel)
		{
			ratio = remaining / MpTiers[nextLevel];
		}
	}

	public float CurrentUlt01
	{
		get
		{
			return CurrentUlt / MaxUlt;
		}
	}

	public float CurrentSt01
	{
		get
		{
			return Mathf.Clamp01(CurrentSt / MaxSt);
		}
	}

	public StState CurrentStState
	{
		get
		{
			return _CurrentStState;
		}
	}

	/// <summary>
	/// 0 at or above 20% of MaxSt, rising to 1 at zero St. With MaxSt 100 and CurrentSt 10: 1 -
	/// 10/20 = 0.5.
	/// </summary>
	private float StOverworkedRatio
	{
		get
		{
			return 1f - Mathf.Clamp01(CurrentSt / (OverworkThreshold * MaxSt));
		}
	}

	public a3EffectObject UltFireEffect
	{
		get
		{
			return _ParticleUltFireEffect;
		}
	}

	public Rigidbody2D Rigidbody
	{
		get
		{
			return _Rigidbody2D;
		}
	}

	public a3Collider[] AllCollider
	{
		get
		{
			return _A3Collider;
		}
	}

	public a3PawnPresentation Presentation
	{
		get
		{
			return _Presentation;
		}
	}

	public garterexWeapon Weapon
	{
		get
		{
			return _Weapon;
		}
	}

	public List<garterexProp> CachedPropList
	{
		get
		{
			return _CachedPropList;
		}
	}

	public List<garterexPawn> CachedSummonPawn
	{
		get
		{
			return _CachedSummonPawn;
		}
	}

	/// <summary>
	/// The is-test also matches subclasses of T.
	/// </summary>
	public bool HasBuff<T>() where T : garterexBuff
	{
		for (int i = 0; i < _CachedBuffs.Count; i++)
		{
			if (_CachedBuffs[i] is T)
			{
				return true;
			}
		}
		return false;
	}

	public void TryRemoveBuff<T>() where T : garterexBuff
	{
		// Walks backward so RemoveAt does not skip the next entry.
		for (int i = _CachedBuffs.Count - 1; i >= 0; i--)
		{
			if (_CachedBuffs[i] is T)
			{
				_CachedBuffs[i].DestroyBuff();
				_CachedBuffs.RemoveAt(i);
			}
		}
	}

	public bool Alive
	{
		get
		{
			return _Alive;
		}
	}

	public int PendingWeaponRotateDir
	{
		get
		{
			return _PendingWeaponRotateDir;
		}
	}

	public Vector2 PendingWeaponJoystick
	{
		get
		{
			return _PendingWeaponJoystick;
		}
	}

	public bool PendingAction0Down
	{
		get
		{
			return _PendingAction0Down;
		}
	}

	public bool PendingAction0Stay
	{
		get
		{
			return _PendingAction0Stay;
		}
	}

	public bool PendingAction1Down
	{
		get
		{
			return _PendingAction1Down;
		}
	}

	public bool PendingAction1Stay
	{
		get
		{
			return _PendingAction1Stay;
		}
	}

	public float LastVelocityMagnitude
	{
		get
		{
			return _LastVelocityMagnitude;
		}
	}

	public Vector2 LastVelocity
	{
		get
		{
			return _LastVelocity;
		}
	}

	public bool NoHurt
	{
		get
		{
			return _NoHurt;
		}
		set
		{
			_NoHurt = value;
		}
	}

	public bool NoHit
	{
		get
		{
			return _NoHit;
		}
		set
		{
			_NoHit = value;
		}
	}

	public bool ReceiveInput
	{
		get
		{
			return _ReceiveInput;
		}
		set
		{
			_ReceiveInput = value;
		}
	}

	[ContextMenu("SetupInEditor")]
	public void SetupInEditor()
	{
		Mouth = base.transform.Find("SortingGroup/Presentation/Pawn/Head/Mouth");
		Hands = base.transform.Find("SortingGroup/WeaponSocket");
		HeadIconSocket = base.transform.Find("HeadIconSocket");
		Hat = base.transform.Find("SortingGroup/Presentation/Pawn/Hat");
		Head = base.transform.Find("SortingGroup/Presentation/Pawn/Head");
		Body = base.transform.Find("SortingGroup/Presentation/Pawn/Body");
	}

	private void Awake()
	{
		// Each collider's Root is set to this transform so a collision with any part can be traced
		// back to this pawn, as OnCollisionEnter2D does.
		_Rigidbody2D = GetComponent<Rigidbody2D>();
		_Presentation = GetComponentInChildren<a3PawnPresentation>();
		_A3Collider = GetComponentsInChildren<a3Collider>();
		foreach (a3Collider a3Collider in _A3Collider)
		{
			a3Collider.Root = base.transform;
		}
		_Alive = true;
	}

	private void Start()
	{
	}

	private void FixedUpdate()
	{
		// With a zero step (a pause) the whole tick is skipped, which also avoids dividing by zero
		// below.
		if (!(TimeScaleTree.GeneralFixedDeltaTime <= 0f))
		{
			_ParticleHurtEffectLoopObject_IsPlaying = false;
			_ParticleOverworked = false;
			_ParticleUltParticle = false;
			// Velocity and acceleration come from the transform's movement since the previous
			// tick, not from the Rigidbody, which is why externally set positions must reset
			// _Position_LastFrame.
			_Offset = base.transform.position - _Position_LastFrame;
			Vector2 velocity = _Offset / TimeScaleTree.GeneralFixedDeltaTime;
			_LastAcceleration = (velocity - _LastVelocity) / TimeScaleTree.GeneralFixedDeltaTime;
			_LastVelocity = velocity;
			_LastVelocityMagnitude = _LastVelocity.magnitude;
			_Position_LastFrame = base.transform.position;
			_WeaponRotating = false;
			if (_Weapon)
			{
				if (_Alive)
				{
					if (!PauseMpRecovery)
					{
						ChangeMp(RecoveryMp * TimeScaleTree.GeneralFixedDeltaTime);
					}
					// A swing needs input accepted, a joystick longer than 0.1 (squared 0.01), a
					// nonzero turn direction and a state other than Down.
					_WeaponRotating = ReceiveInput && _PendingWeaponJoystick.sqrMagnitude > 0.01f && _PendingWeaponRotateDir != 0 && _CurrentStState != StState.Down;
					float stDelta = 0f;
					if (_WeaponRotating)
					{
						// Vector2.Angle gives 0 to 180; below the x axis it is mirrored to 0 to
						// 360, so a joystick of (0,-1) gives 270.
						float targetAngle = Vector2.Angle(Vector2.right, _PendingWeaponJoystick);
						if (_PendingWeaponJoystick.y < 0f)
						{
							targetAngle = 360f - targetAngle;
						}
						// speedRatio ramps with the gap: a 30 degree gap turns at half
						// WeaponSpeed, 60 or more at full speed.
						float angleGap = 0f - Mathf.DeltaAngle(targetAngle, _Weapon.Rigidbody.rotation);
						float absAngleGap = Mathf.Abs(angleGap);
						float speedRatio = Mathf.Clamp01(absAngleGap / 60f);
						float turnDir;
						// Within 15 degrees the weapon turns by the shortest sign toward the
						// target at the lower cost; farther away it turns in the requested
						// direction.
						if (absAngleGap < 15f)
						{
							turnDir = Mathf.Sign(angleGap);
							// stDelta is the stamina change this tick, negative while swinging: 15 or
							// 20 per second.
							stDelta = -15f * TimeScaleTree.GeneralFixedDeltaTime;
						}
						else
						{
							turnDir = _PendingWeaponRotateDir;
							stDelta = -CostStPerSeconds * TimeScaleTree.GeneralFixedDeltaTime;
						}
						if (garterexGame.Instance.TenosynovitisMode)
						{
							// Cuts the St cost of the swing to about a third.
							stDelta *= 0.3333f;
						}
						if (CurrentSt > 0.1f)
						{
							// Ult gained is 8 times the St spent over MaxSt: at 20/s and a 0.02 s
							// tick, stDelta is -0.4, so with MaxSt 100 Ult rises by 0.032.
							ChangeUlt(RecoveryUlt * (0f - stDelta) / MaxSt);
						}
						_Weapon.Rigidbody.angularVelocity = turnDir * WeaponSpeed * speedRatio;
						if (_CurrentStState == StState.Overworked)
						{
							// Overworked swings slow down: ratio 0 keeps 90% of the speed, ratio 1
							// keeps 70%.
							_Weapon.Rigidbody.angularVelocity *= Utility.Remap(StOverworkedRatio, 0f, 1f, 0.9f, 0.7f);
						}
						_LastStLossTime = TimeScaleTree.GeneralTimeSinceLoad;
					}
					else
					{
						_Weapon.Rigidbody.angularVelocity *= WeaponInertiaK01;
						if (TimeScaleTree.GeneralTimeSinceLoad - _LastStLossTime > 0.333333f)
						{
							// Recovery per second is 1.25 MaxSt normally and a third of MaxSt in
							// Down, so refilling from 0 in Down takes about 3 s.
							stDelta = ((_CurrentStState == StState.Down) ? (0.333333f * MaxSt) : (1.25f * MaxSt));
							stDelta *= TimeScaleTree.GeneralFixedDeltaTime;
						}
						else
						{
							stDelta = 0f;
						}
					}
					// Normal caps CurrentSt at MaxSt; Overworked only floors it at 0 and becomes
					// Normal above 20%; Down has no cap and returns to Normal once CurrentSt
					// reaches MaxSt.
					switch (_CurrentStState)
					{
					case StState.Normal:
						CurrentSt += stDelta;
						CurrentSt = Mathf.Min(CurrentSt, MaxSt);
						Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.None);
						if (CurrentSt < MaxSt * OverworkThreshold)
						{
							_CurrentStState = StState.Overworked;
						}
						{
							// In Normal the colliders are set upright; Overworked leaves their
							// rotation as it is.
							foreach (a3Collider a3Collider in _A3Collider)
							{
								a3Collider.transform.eulerAngles = Vector3.zero;
							}
							break;
						}
					case StState.Overworked:
					{
						CurrentSt += stDelta;
						Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Sad);
						if (CurrentSt < 0f)
						{
							CurrentSt = 0f;
						}
						else if (CurrentSt > MaxSt * OverworkThreshold)
						{
							_CurrentStState = StState.Normal;
							Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.None);
						}
						_ParticleOverworked = StOverworkedRatio > 0f && _WeaponRotating;
						break;
					}
					case StState.Down:
					{
						CurrentSt += stDelta;
						Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Bland);
						if (CurrentSt >= MaxSt)
						{
							Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.None);
							_CurrentStState = StState.Normal;
							if (OnStDownToNormal != null)
							{
								OnStDownToNormal();
							}
						}
						{
							// In Down the colliders are laid on their side, 90 degrees one way or
							// the other depending on facing.
							foreach (a3Collider a3Collider in _A3Collider)
							{
								a3Collider.transform.eulerAngles = Vector3.forward * 90f * (Presentation.FaceLeftOrRight ? (-1) : 1);
							}
							break;
						}
					}
					}
					if (Skill1)
					{
						// The ult particles show whenever enough Ult is stored for Skill1.
						_ParticleUltParticle = CurrentUlt >= Skill1.UltCost;
					}
				}
				else
				{
					// A dead pawn with a weapon is held in Normal, so Update shows the Normal
					// animator state.
					_CurrentStState = StState.Normal;
				}
			}
			if (_Alive)
			{
				// Walks backward so expired buffs can be removed in place; UpdateBuff returning
				// true marks expiry.
				for (int i = _CachedBuffs.Count - 1; i >= 0; i--)
				{
					if (_CachedBuffs[i].UpdateBuff(TimeScaleTree.GeneralFixedDeltaTime))
					{
						_CachedBuffs[i].DestroyBuff();
						_CachedBuffs.RemoveAt(i);
					}
				}
			}
			else if (_CachedBuffs.Count != 0)
			{
				for (int j = 0; j < _CachedBuffs.Count; j++)
				{
					_CachedBuffs[j].DestroyBuff();
				}
				_CachedBuffs.Clear();
			}
			if (_Alive)
			{
				if (Skill0)
				{
					// A CurrentCostType of 0 fires on the press flag; any other type fires while
					// the button is held. The order is Check, then Cost, then Activate.
					bool skill0Pressed = ((Skill0.CurrentCostType != 0) ? _PendingAction0Stay : _PendingAction0Down);
					if (skill0Pressed && ReceiveInput)
					{
						if (Skill0.Check())
						{
							Skill0.Cost();
							Skill0.Activate();
							if (OnSkill0Activated != null)
							{
								OnSkill0Activated(this);
							}
						}
					}
				}
				if (Skill1 && _PendingAction1Down && ReceiveInput)
				{
					if (Skill1.Check())
					{
						// Check runs now, but Cost runs only when the control center releases the
						// Ult event, and Activate only in the callback after PlayUlt.
						Action action = delegate
						{
							Skill1.Cost();
							garterexMomentEffectController.Instance.PlayUlt(this, delegate
							{
								Skill1.Activate();
								if (OnSkill1Activated != null)
								{
									OnSkill1Activated(this);
								}
							});
						};
						garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.Ult, action);
					}
				}
			}
			// Cooldowns tick even while dead.
			if (Skill0)
			{
				Skill0.UpdateCd(TimeScaleTree.GeneralFixedDeltaTime);
			}
			if (Skill1)
			{
				Skill1.UpdateCd(TimeScaleTree.GeneralFixedDeltaTime);
			}
		}
	}

	private void Update()
	{
		if (_Alive && _CurrentStState != StState.Down && RivalPawn)
		{
			Transform transform = RivalPawn.Presentation.HeadRenderer.transform;
			Vector3 toRival = transform.position - base.transform.position;
			Presentation.SetFaceDirection(toRival.x < 0f, false);
			if (_Weapon)
			{
				_Weapon.SetFace(toRival.x < 0f);
			}
			// The sign of towardRival is positive when accelerating toward the rival. RunSpeed
			// moves toward |acceleration x| / 3 with that sign at 2.5 per second: an acceleration
			// of 6 toward the rival aims at 2.
			float towardRival = toRival.x * _LastAcceleration.x;
			float targetRunSpeed = Mathf.Abs(_LastAcceleration.x) / 3f;
			float runSpeed = Presentation.Animator.GetFloat("RunSpeed");
			runSpeed = Mathf.MoveTowards(runSpeed, targetRunSpeed * Mathf.Sign(towardRival), 2.5f * TimeScaleTree.GeneralDeltaTime);
			Presentation.Animator.SetFloat("RunSpeed", runSpeed);
		}
		// The flags set in FixedUpdate decide here whether each effect plays.
		if (_ParticleHurtEffectLoopObject)
		{
			if (_ParticleHurtEffectLoopObject_IsPlaying)
			{
				_ParticleHurtEffectLoopObject.transform.position = _ParticleHurtEffectLoopObject_Point;
				_ParticleHurtEffectLoopObject.transform.rotation = Quaternion.LookRotation(_ParticleHurtEffectLoopObject_Normal);
			}
			ParticleToggle(_ParticleHurtEffectLoopObject.ParticleSystem, _ParticleHurtEffectLoopObject_IsPlaying);
		}
		if (_ParticleOverworked_SweatEffect)
		{
			ParticleToggle(_ParticleOverworked_SweatEffect.ParticleSystem, _ParticleOverworked);
		}
		if (_ParticleUltFireEffect)
		{
			ParticleToggle(_ParticleUltFireEffect.ParticleSystem, _ParticleUltParticle);
		}
		_DebugBuff.Clear();
		foreach (garterexBuff cachedBuff in _CachedBuffs)
		{
			_DebugBuff.Add(cachedBuff.Name);
		}
		// Without a weapon the Down and overworked animator values are not updated.
		if (!_Weapon)
		{
			return;
		}
		switch (_CurrentStState)
		{
		case StState.Normal:
			Presentation.Animator.SetBool("Down", false);
			Presentation.SetOverworked(0f, false);
			Weapon.SetShiver(false);
			break;
		case StState.Overworked:
		{
			Presentation.Animator.SetBool("Down", false);
			float stOverworkedRatio = StOverworkedRatio;
			Presentation.SetOverworked(stOverworkedRatio, _WeaponRotating);
			Weapon.SetShiver(_WeaponRotating);
			break;
		}
		case StState.Down:
			Presentation.Animator.SetBool("Down", true);
			Presentation.SetOverworked(0f, false);
			Weapon.SetShiver(false);
			break;
		}
	}

	/// <summary>
	/// Called on the attacker. The target gets a sad face even when it is a teammate; damage needs
	/// an enemy and a summed speed of weapon head and target above HitVelocityThreshold.
	/// </summary>
	public void OnHitOtherEnter(garterexPawn other, Vector2 point, Vector2 normal)
	{
		if (_NoHit)
		{
			return;
		}
		if (_Alive)
		{
			other.Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Sad, 1.2f);
		}
		if (_Team == other.Team)
		{
			return;
		}
		Vector2 relativeVelocity = Weapon.LastWeaponHeadVelocity + other.LastVelocity;
		float magnitude = relativeVelocity.magnitude;
		if (magnitude > HitVelocityThreshold)
		{
			float damage = HitEnterAttackMultiplier * magnitude;
			damage = Mathf.Clamp(damage, 0f, 25f);
			other.GetDamage(damage, HurtType.OneShotBig, normal, point);
			Weapon.CreateDropEffect();
			Presentation.FacePresentation.SetLayer0(a3FacePresentation.PawnFaceTypeLayer0.Angry, 0.2f);
		}
	}

	/// <summary>
	/// Applies 15 damage per second as Loop hurt each tick while the contact lasts, and makes no
	/// speed check.
	/// </summary>
	public void OnHitOtherStay(garterexPawn other, Vector2 point, Vector2 normal)
	{
		if (!_NoHit)
		{
			if (_Alive)
			{
				other.Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Sad, 1.2f);
			}
			if (_Team != other.Team)
			{
				float damage = HitStayAttackPerSecond * TimeScaleTree.GeneralFixedDeltaTime;
				other.GetDamage(damage, HurtType.Loop, normal, point);
				Presentation.FacePresentation.SetLayer0(a3FacePresentation.PawnFaceTypeLayer0.Angry, 0.1f);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		int layer = other.collider.gameObject.layer;
		// Only these layers make bounces, steps or landing sounds.
		bool bounceLayer = layer == (int)SRLayers.Ground || layer == (int)SRLayers.WeaponCollider || layer == (int)SRLayers.WeaponGrip || layer == (int)SRLayers.PawnCollider || layer == (int)SRLayers.PawnDeadCollider;
		if (!bounceLayer)
		{
			return;
		}
		if (_LastVelocityMagnitude > _QBounceMinVelocity)
		{
			if (other.contacts.Length == 0)
			{
				return;
			}
			ContactPoint2D contactPoint2D = other.contacts[0];
			a3EffectPool.Spawn("GetGround", contactPoint2D.point, Quaternion.LookRotation(contactPoint2D.normal));
			// The angle between world up and the contact normal: 60 degrees or less counts as a
			// floor to bounce on, 89 or less also as landing on whatever was hit.
			float surfaceAngle = Vector2.Angle(Vector2.up, contactPoint2D.normal);
			if (surfaceAngle <= 60f)
			{
				// The direction is blended a third of the way toward the surface and then
				// reflected, and the old speed is kept, so the bounce keeps its full speed except
				// when Overworked.
				Vector3 bounceDir = Vector2.Lerp(_LastVelocity.normalized, -contactPoint2D.normal, BounceDampK01);
				_Rigidbody2D.velocity = Vector2.Reflect(bounceDir, contactPoint2D.normal) * _LastVelocityMagnitude;
				if (_CurrentStState == StState.Overworked)
				{
					_Rigidbody2D.velocity *= Utility.Remap(StOverworkedRatio, 0f, 1f, 0.9f, 0.7f);
				}
				Presentation.Animator.SetTrigger("QBounce");
				Presentation.FacePresentation.SetLayer0(a3FacePresentation.PawnFaceTypeLayer0.Angry, 0.7f);
				ChangeUlt(_LastVelocityMagnitude * _UltMultiplier);
			}
			if (surfaceAngle <= 89f)
			{
				a3Collider hitCollider = other.collider.GetComponent<a3Collider>();
				if (hitCollider)
				{
					garterexPawn hitPawn = hitCollider.Root.GetComponent<garterexPawn>();
					// A living pawn does not step on teammates; a dead one still does.
					if (hitPawn && _Alive && _Team == hitPawn.Team)
					{
						return;
					}
					if (hitPawn)
					{
						// Stepping on a pawn deals no Hp damage; it only asks the target to go
						// Down.
						hitPawn.GetDamage(0f, HurtType.StepDown, Vector2.up, contactPoint2D.point);
					}
				}
			}
		}
		// Sound is picked by speed band: above 2 to 4, 4 to 6, 6 to 8, 8 to 10, and 10 or more.
		if (_LastVelocityMagnitude > _QBounceMinVelocity)
		{
			if (_LastVelocityMagnitude < 4f)
			{
				AudioController.Play("Pawn_Ground_1");
			}
			else if (_LastVelocityMagnitude < 6f)
			{
				AudioController.Play("Pawn_Ground_2");
			}
			else if (_LastVelocityMagnitude < 8f)
			{
				AudioController.Play("Pawn_Ground_3");
			}
			else if (_LastVelocityMagnitude < 10f)
			{
				AudioController.Play("Pawn_Ground_4");
			}
			else
			{
				AudioController.Play("Pawn_Ground_5");
			}
		}
	}

	public void CreateWeapon(bool isLeftHandWeapon)
	{
		// The weapon starts at 45 degrees in the left hand and at 135 in the right.
		float initialAngle = (isLeftHandWeapon ? 45 : 135);
		_Weapon = UnityEngine.Object.Instantiate(WeaponPrefab).GetComponent<garterexWeapon>();
		_Weapon.ConnectPawn = this;
		SetWeapon(initialAngle);
		_Weapon.Joint.connectedBody = _Rigidbody2D;
		// The joint is anchored at the Hands offset in the pawn's local space.
		_Weapon.Joint.connectedAnchor = new Vector2(Hands.localPosition.x, Hands.localPosition.y);
		_Weapon.RefreshSkin();
	}

	private void SetWeapon(float initialWepaonAngle)
	{
		_Weapon.transform.position = Hands.transform.position;
		_Weapon.transform.rotation = Quaternion.Euler(0f, 0f, initialWepaonAngle);
	}

	public void SetupSkill()
	{
		if (Skill0)
		{
			Skill0.Setup(this);
		}
		if (Skill1)
		{
			Skill1.Setup(this);
		}
	}

	public void PrepareForBattle()
	{
		// The effects are parented to the pawn, kept alive by turning off AutoDestroy, and
		// stopped; Update starts and stops them from then on.
		_ParticleUltFireEffect = a3EffectPool.Spawn("UltFire", base.transform.position + _Presentation.BodyRenderer.bounds.extents.y * Vector3.up, Quaternion.identity, base.transform);
		_ParticleUltFireEffect.AutoDestroy = false;
		_ParticleUltFireEffect.ParticleSystem.Stop(withChildren: true);
		_ParticleOverworked_SweatEffect = a3EffectPool.Spawn("Sweat", base.transform.position + _Presentation.BodyRenderer.bounds.size.y * Vector3.up, Quaternion.identity, base.transform);
		_ParticleOverworked_SweatEffect.AutoDestroy = false;
		_ParticleOverworked_SweatEffect.ParticleSystem.Stop(withChildren: true);
		_ParticleHurtEffectLoopObject = a3EffectPool.Spawn("HurtEffectLoop", Vector3.zero, Quaternion.identity, base.transform);
		_ParticleHurtEffectLoopObject.AutoDestroy = false;
		_ParticleHurtEffectLoopObject.ParticleSystem.Stop(withChildren: true);
	}

	/// <summary>
	/// Needs the weapon to exist; resetting the last position keeps the jump out of the next
	/// measured velocity.
	/// </summary>
	public void Warp(Vector3 position)
	{
		base.transform.position = position;
		_Weapon.transform.position = position;
		_Position_LastFrame = base.transform.position;
	}

	/// <summary>
	/// Object.Destroy is deferred to the end of the frame, so the weapon, buffs, props and skills
	/// below are still reachable after the pawn's own object is destroyed.
	/// </summary>
	public void Destroy()
	{
		a3EffectObject[] effects = GetComponentsInChildren<a3EffectObject>(includeInactive: true);
		foreach (a3EffectObject a3EffectObject in effects)
		{
			a3EffectObject.Despawn();
		}
		if (this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (_Weapon)
		{
			a3EffectObject[] weaponEffects = _Weapon.GetComponentsInChildren<a3EffectObject>(includeInactive: true);
			foreach (a3EffectObject a3EffectObject in weaponEffects)
			{
				a3EffectObject.Despawn();
			}
			UnityEngine.Object.Destroy(_Weapon.gameObject);
		}
		for (int i = _CachedBuffs.Count - 1; i >= 0; i--)
		{
			_CachedBuffs[i].DestroyBuff();
			_CachedBuffs.RemoveAt(i);
		}
		foreach (garterexProp cachedProp in _CachedPropList)
		{
			if (cachedProp)
			{
				UnityEngine.Object.Destroy(cachedProp.gameObject);
			}
		}
		_CachedPropList.Clear();
		if (Skill0)
		{
			UnityEngine.Object.Destroy(Skill0);
		}
		if (Skill1)
		{
			UnityEngine.Object.Destroy(Skill1);
		}
		OnStDownToNormal = null;
	}

	public void GetTongQian(int value)
	{
		if (_Alive)
		{
			int currentTongQian = CurrentTongQian;
			CurrentTongQian += value;
			// Clamped to 0 through 100; the callback gets the old and new values.
			CurrentTongQian = Mathf.Clamp(CurrentTongQian, 0, 100);
			if (OnTongQianChanged != null)
			{
				OnTongQianChanged(currentTongQian, CurrentTongQian);
			}
		}
	}

	public void GetHeal(float value)
	{
		if (_Alive)
		{
			a3EffectPool.Spawn("HealEffect", _Presentation.BodyRenderer.bounds.center, Quaternion.identity, base.transform);
			float currentHp = CurrentHp;
			CurrentHp += value;
			CurrentHp = Mathf.Clamp(CurrentHp, 0f, MaxHp);
			if (OnHpChanged != null)
			{
				OnHpChanged(currentHp, CurrentHp);
			}
		}
	}

	/// <summary>
	/// Applied at once, not queued. It can drop St under the Overworked line, but the state itself
	/// changes only in FixedUpdate, and recovery restarts its delay.
	/// </summary>
	public void GetStDamage(float damage)
	{
		if (!_NoHurt && _Alive)
		{
			CurrentSt -= damage;
			CurrentSt = Mathf.Clamp(CurrentSt, 0f, MaxSt);
			_LastStLossTime = TimeScaleTree.GeneralTimeSinceLoad;
		}
	}

	public void GetDamage(float damage, HurtType type, Vector2 normal, Vector2 point)
	{
		// Ignored during a moment effect, while NoHurt is set, or when dead.
		if (!garterexMomentEffectController.Instance.IsInMomentState() && !_NoHurt && _Alive)
		{
			if (type == HurtType.StepDown)
			{
				if (_CurrentStState != StState.Down)
				{
					GetDamage_Step(point);
				}
				return;
			}
			// Lethality is judged on the Hp at call time, but the Hp itself changes only when the
			// queued event runs.
			if (CurrentHp - damage <= 0f)
			{
				GetDamage_Die(damage, type, point, normal, IsNpc);
				return;
			}
			bool knockDown = false;
			if (_CurrentStState == StState.Overworked)
			{
				// Knock-down threshold falls from 30 at ratio 0 to 0 at ratio 1 and is halved
				// while swinging: at ratio 0.5 it is 15, or 7.5 while swinging, so a 9.9 hit then
				// knocks down.
				float knockDownDamage = Utility.Remap(StOverworkedRatio, 0f, 1f, 30f, 0f);
				knockDownDamage *= ((!_WeaponRotating) ? 1f : 0.5f);
				knockDown = damage > knockDownDamage;
			}
			if (knockDown)
			{
				GetDamage_Down(damage, type, point, normal);
			}
			else if (type == HurtType.OneShotBig && !IsNpc)
			{
				GetDamage_Big(damage, point, normal);
			}
			else
			{
				GetDamage_NotDie(damage, type, point, normal);
			}
		}
	}

	private void GetDamage_Step(Vector2 hitPos)
	{
		Action action = delegate
		{
			// St is zeroed here, so leaving Down needs a full refill.
			_CurrentStState = StState.Down;
			CurrentSt = 0f;
			Presentation.Animator.SetTrigger("QBounceHead");
			a3EffectPool.Spawn("ToDownStep", hitPos, Quaternion.identity, base.transform);
			AudioController.Play("Down");
			garterexMomentEffectController.Instance.PlayDown(this);
		};
		garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.ToDown, action);
	}

	private void GetDamage_Down(float damage, HurtType hurtType, Vector2 hitPos, Vector3 hitNormal)
	{
		Action action = delegate
		{
			_CurrentStState = StState.Down;
			CurrentSt = 0f;
			float currentHp = CurrentHp;
			CurrentHp -= damage;
			CurrentHp = Mathf.Clamp(CurrentHp, 0f, MaxHp);
			if (OnHpChanged != null)
			{
				OnHpChanged(currentHp, CurrentHp);
			}
			// Ult rises by the damage taken.
			ChangeUlt(damage);
			Presentation.Animator.SetTrigger("QBounceHead");
			a3EffectPool.Spawn("ToDownAttack", hitPos, Quaternion.identity, base.transform);
			AudioController.Play("Down");
			switch (hurtType)
			{
			case HurtType.OneShotBig:
				a3EffectPool.Spawn("HurtEffectOneShot", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				AudioController.Play("Hit");
				AudioController.Play("OneShotBig");
				break;
			case HurtType.OneShotSmall:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				AudioController.Play("OneShotBig");
				break;
			case HurtType.OneShotSilent:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				break;
			}
			garterexMomentEffectController.Instance.PlayDown(this);
		};
		garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.ToDown, action);
	}

	private void GetDamage_Die(float damage, HurtType hurtType, Vector2 hitPos, Vector3 hitNormal, bool npcDirect)
	{
		Action dieEvent = delegate
		{
			float currentHp = CurrentHp;
			CurrentHp -= damage;
			CurrentHp = Mathf.Clamp(CurrentHp, 0f, MaxHp);
			if (OnHpChanged != null)
			{
				OnHpChanged(currentHp, CurrentHp);
			}
			a3EffectPool.Spawn("HurtEffectDie", Presentation.HeadRenderer.transform.position, Quaternion.LookRotation(Vector2.up), base.transform);
			AudioController.Play("OneShotBig");
			switch (hurtType)
			{
			case HurtType.OneShotBig:
				a3EffectPool.Spawn("HurtEffectOneShot", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				AudioController.Play("Hit");
				break;
			case HurtType.OneShotSmall:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				break;
			case HurtType.OneShotSilent:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				break;
			}
			Die();
		};
		// An NPC dies at once, with no queued event and no PlayDie moment.
		if (npcDirect)
		{
			dieEvent();
			return;
		}
		garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.Die, delegate
		{
			dieEvent();
			garterexMomentEffectController.Instance.PlayDie(this);
		});
	}

	private void GetDamage_Big(float damage, Vector2 hitPos, Vector3 hitNormal)
	{
		Action action = delegate
		{
			float currentHp = CurrentHp;
			CurrentHp -= damage;
			CurrentHp = Mathf.Clamp(CurrentHp, 0f, MaxHp);
			if (OnHpChanged != null)
			{
				OnHpChanged(currentHp, CurrentHp);
			}
			ChangeUlt(damage);
			// Adds a garterexBuff_IgnoreBigHurt obtained with 0.25 through GetBuff, so its replace
			// rule applies.
			garterexBuff_IgnoreBigHurt buff = garterexBuffManager.GetBuff<garterexBuff_IgnoreBigHurt>(0.25f);
			GetBuff(buff);
			Presentation.Animator.SetTrigger("QBounceHead");
			a3EffectPool.Spawn("HurtEffectOneShot", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
			AudioController.Play("Hit");
			AudioController.Play("OneShotBig");
			// Moment strength maps damage 10 to 0 and 25 to 1: 17.5 gives 0.5.
			float value = Utility.Remap(damage, 10f, 25f, 0f, 1f);
			value = Mathf.Clamp01(value);
			garterexMomentEffectController.Instance.PlayBigHurt(this, value);
		};
		garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.BigHurt, action);
	}

	private void GetDamage_NotDie(float damage, HurtType hurtType, Vector2 hitPos, Vector3 hitNormal)
	{
		Action action = delegate
		{
			float currentHp = CurrentHp;
			CurrentHp -= damage;
			CurrentHp = Mathf.Clamp(CurrentHp, 0f, MaxHp);
			if (OnHpChanged != null)
			{
				OnHpChanged(currentHp, CurrentHp);
			}
			ChangeUlt(damage);
			switch (hurtType)
			{
			case HurtType.OneShotBig:
				a3EffectPool.Spawn("HurtEffectOneShot", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				AudioController.Play("Hit");
				AudioController.Play("OneShotBig");
				Presentation.Animator.SetTrigger("QBounceHead");
				break;
			case HurtType.OneShotSmall:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				AudioController.Play("OneShotBig");
				Presentation.Animator.SetTrigger("QBounceHead");
				break;
			case HurtType.OneShotSilent:
				a3EffectPool.Spawn("HurtEffectOneShotSmall", hitPos, Quaternion.LookRotation(hitNormal), base.transform);
				break;
			case HurtType.Loop:
				// Only records where the loop effect should sit; it shows for this tick because
				// FixedUpdate clears the flag again.
				_ParticleHurtEffectLoopObject_Point = hitPos;
				_ParticleHurtEffectLoopObject_Normal = hitNormal;
				_ParticleHurtEffectLoopObject_IsPlaying = true;
				break;
			default:
				Debug.LogError("错误的 hurt type");
				break;
			}
		};
		garterexBattleEventControlCenter.Instance.HoldPendingEvent(garterexBattleEventControlCenter.BattleEventType.HpValueChange, action);
	}

	public void GetBuff<T>(T injector) where T : garterexBuff, new()
	{
		// Returning here does not give the injector back to the pool.
		if (!injector.CanJoinIn(this))
		{
			return;
		}
		// The existing buff is found by type T with an is-test, and the injector's BuffType
		// decides: replace it, extend it and pool the injector, add alongside it, or pool the
		// injector.
		garterexBuff buff_On = _CachedBuffs.FirstOrDefault((garterexBuff i) => i is T);
		if (buff_On == null)
		{
			_CachedBuffs.Add(injector);
			injector.AwakeBuff(this);
		}
		else
		{
			switch (injector.GetBuffType())
			{
			case garterexBuff.BuffType.ReplaceOld:
				buff_On.DestroyBuff();
				_CachedBuffs.Remove(buff_On);
				_CachedBuffs.Add(injector);
				injector.AwakeBuff(this);
				break;
			case garterexBuff.BuffType.AddLifeTime2Old:
				buff_On.SetLifeTime(injector.Timer);
				injector.ReturnToPool();
				break;
			case garterexBuff.BuffType.IgnoreOld:
				_CachedBuffs.Add(injector);
				injector.AwakeBuff(this);
				break;
			case garterexBuff.BuffType.DiscardSelf:
				injector.ReturnToPool();
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}

	public void ChangeMp(float value, int level = -1)
	{
		CurrentMp += value;
		// The cap is the sum of all tiers; the callback fires only when a level is passed, so the
		// tick recovery in FixedUpdate raises none.
		CurrentMp = Mathf.Clamp(CurrentMp, 0f, MpTiers.Sum());
		if (OnMpChanged != null && level != -1)
		{
			OnMpChanged(level);
		}
	}

	public void ChangeUlt(float value)
	{
		float currentUlt = CurrentUlt;
		CurrentUlt += value;
		// The callback fires even when the clamp leaves the value unchanged.
		CurrentUlt = Mathf.Clamp(CurrentUlt, 0f, MaxUlt);
		if (OnUltChanged != null)
		{
			OnUltChanged(currentUlt, CurrentUlt);
		}
	}

	[ContextMenu("Die")]
	public void Die()
	{
		Presentation.Die();
		// Stops physics and disables every collider; the weapon joint is released so the weapon is
		// no longer held by the pawn.
		_Rigidbody2D.simulated = false;
		foreach (a3Collider a3Collider in _A3Collider)
		{
			a3Collider.Collider.enabled = false;
		}
		if (_Weapon)
		{
			_Weapon.Joint.enabled = false;
			_Weapon.SetShiver(false);
		}
		// _Alive is cleared before OnDie runs, so handlers already see the pawn as dead.
		_Alive = false;
		if (OnDie != null)
		{
			OnDie(this);
		}
	}

	public void ShowBornEffect(float startBlockingTime, bool hitBack = true, float duration = 0.45f)
	{
		// Both buffs are created with the same total of blocking time plus tween duration.
		garterexBuff_BornEffect buff = garterexBuffManager.GetBuff<garterexBuff_BornEffect>(startBlockingTime + duration);
		buff.TweenDuration = duration;
		buff.HitBack = hitBack;
		GetBuff(buff);
		garterexBuff_IgnoreInput buff2 = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(startBlockingTime + duration);
		GetBuff(buff2);
	}

	private static void ParticleToggle(ParticleSystem ps, bool play)
	{
		// Play and Stop are called only on a change, so a playing system is not restarted every
		// frame.
		if (play)
		{
			if (!ps.isPlaying)
			{
				ps.Play(withChildren: true);
			}
		}
		else if (ps.isPlaying)
		{
			ps.Stop(withChildren: true);
		}
	}

	public void SetInput(int weaponRotateDir, Vector2 weaponJoystick, bool action0Down, bool action0Stay, bool action1Down, bool action1Stay)
	{
		// The values stay as set until the next call; FixedUpdate reads them and never clears
		// them, so a press flag stays true until SetInput changes it.
		_PendingWeaponRotateDir = weaponRotateDir;
		_PendingWeaponJoystick = weaponJoystick;
		_PendingAction0Down = action0Down;
		_PendingAction0Stay = action0Stay;
		_PendingAction1Down = action1Down;
		_PendingAction1Stay = action1Stay;
	}

	public void SetResult(Vector2 newPosition, Quaternion newWeaponRotation)
	{
		// As in Warp, the last position is reset, so this move does not count toward the next
		// measured velocity.
		base.transform.position = newPosition;
		Weapon.transform.rotation = newWeaponRotation;
		_Position_LastFrame = base.transform.position;
	}
}
