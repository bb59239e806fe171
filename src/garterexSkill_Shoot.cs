/*
 * Spawns a projectile prop and launches it, either from the weapon head along the weapon's facing
 * or from the pawn's base against the pawn's up axis. The prop is initialised with the owner and
 * that velocity. The owner can be knocked back opposite the shot, an optional sound plays, and
 * each garterexSimpleSkin under the projectile takes the owner's skin color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FtgSkill_Shoot", menuName = "Skill/Shoot")]
public class garterexSkill_Shoot : garterexSkill
{
    public enum Type
    {
        FromWeaponHead,
        FromPawnBottom,
    }

    /// <summary>
    /// FormerlySerializedAs keeps assets saved under the old field name loading into this field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("SomethingToShooot")]
    public GameObject SomethingToShoot = null;

    public GameObject SomethingToShoot1 = null;

    public bool Recoil;
    public Type ShootType;

    [System.NonSerialized]
    public float StartSpeed = 5f;

    [System.NonSerialized]
    public float VelocityInheritMultiplier = 0.333f;

    public float RecoilSpeed = 7.5f;

    public string AudioKey = string.Empty;

    protected override void OnEnter()
    {
        var weapon = Owner.Weapon;

        Vector2 velocity = Vector3.zero;
        Vector2 spawnPos = Vector3.zero;

        switch (ShootType)
        {
            case Type.FromWeaponHead:
                // A third of the weapon head's last velocity is added to StartSpeed along the
                // weapon's right axis, e.g. a head velocity of 6 rightward plus 5 gives about 7.
                velocity = weapon.LastWeaponHeadVelocity * VelocityInheritMultiplier + (Vector2)weapon.transform.right * StartSpeed;
                spawnPos = (Vector2)weapon.WeaponCollider.bounds.center;
                break;
            case Type.FromPawnBottom:
                velocity = -(Vector2)Owner.transform.up * StartSpeed;
                spawnPos = (Vector2)Owner.transform.position;
                break;
        }

        GameObject prefab = SomethingToShoot;
        // With a second prefab set, the weapon must have an garterexHalf. The first prefab is used
        // when its State is true, otherwise the second.
        if (SomethingToShoot1)
        {
            var half = weapon.GetComponent<garterexHalf>();

            prefab = half.State ? prefab : SomethingToShoot1;
        }

        var newWeapon = GameObject.Instantiate<GameObject>(
            prefab,
            spawnPos,
            Quaternion.identity
        );

        var prop = newWeapon.GetComponent<garterexProp>();

        prop.Init(Owner, velocity);

        if (Recoil)
        {
            // Recoil replaces the owner's velocity outright with RecoilSpeed opposite the shot; a
            // zero shot velocity normalizes to zero and stops the owner.
            Owner.Rigidbody.velocity = -velocity.normalized * RecoilSpeed;
        }

        if (AudioKey != string.Empty)
        {
            AudioController.Play(AudioKey);
        }

        // Children are matched to the owner's current skin index.
        var subWeapons = newWeapon.GetComponentsInChildren<garterexSimpleSkin>();

        foreach (var sw in subWeapons)
        {
            sw.SwitchColor(Owner.Presentation.CurrentSkinIndex);
        }
    }
}
