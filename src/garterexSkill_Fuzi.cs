/*
 * Throws the owner's weapon as a prop on one press and recalls it on the next. A throw hides the
 * weapon's renderer and collider, spawns the prefab just behind the collider moving at StartSpeed
 * along the weapon's right axis, and keeps the resulting prop in __Fuzi. A later press calls
 * Return on that prop. When the prop reports it is over, the weapon is shown again with a grow and
 * slide-in tween and the FuziBack sound.
 */
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu(fileName = "FtgSkill_Fuzi", menuName = "Skill/Fuzi")]
public class garterexSkill_Fuzi : garterexSkill
{
    public GameObject SomethingToShooot = null;

    [System.NonSerialized]
    public float StartSpeed = 12.5f;

    private garterexProp_Fuzi __Fuzi;

    public garterexProp_Fuzi Fuzi
    {
        get
        {
            return __Fuzi;
        }
    }

    protected override void OnEnter()
    {
        var weapon = Owner.Weapon;

        if (__Fuzi)
        {
            if (__Fuzi.CurrentState == garterexProp_Fuzi.State.Return)
            {
                // A press while the prop is already returning does nothing.
                return;
            }
            __Fuzi.Return();
            __Fuzi.OnOver = delegate ()
            {
                // OnOver is cleared first, so this callback runs once per recall.
                __Fuzi.OnOver = null;

                Owner.Weapon.WeaponRenderer.gameObject.SetActive(true);
                Owner.Weapon.WeaponCollider.gameObject.SetActive(true);

                // From() tweens from zero scale, and from 0.5 further along local x (relative),
                // back to the current values over 0.2 s on fixed update.
                TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, Owner.Weapon.WeaponCollider.transform, Vector3.zero, 0.2f).From().SetUpdate(UpdateType.Fixed);
                TimeScaleDOTween.DOLocalMoveX(TimeScaleTree.ScaleType.General, Owner.Weapon.WeaponCollider.transform, 0.5f, 0.2f, false).From(true).SetUpdate(UpdateType.Fixed);

                AudioController.Play("FuziBack");
            };
        }
        else
        {
            Owner.Weapon.WeaponRenderer.gameObject.SetActive(false);
            Owner.Weapon.WeaponCollider.gameObject.SetActive(false);
            Owner.Weapon.DestroyDropEffect();

            // The spawn point is 0.2 units behind the collider along the weapon's right axis, with
            // the weapon's rotation.
            var newWeapon = GameObject.Instantiate<GameObject>(
                SomethingToShooot,
                weapon.WeaponCollider.transform.position - weapon.transform.right * 0.2f,
                Owner.Weapon.transform.rotation
            );


            var prop = newWeapon.GetComponent<garterexProp>();

            Vector2 velocity = (Vector2)weapon.transform.right * StartSpeed;

            prop.Init(Owner, velocity);

            // This becomes null if the prefab's prop is not an garterexProp_Fuzi, and then the next
            // press throws again.
            __Fuzi = prop as garterexProp_Fuzi;
        }
    }
}
