// The effect prefabs of the pool "Effect": a blank particle system and its effect object on each root, one for every
// name the code spawns (the looping ones are those the code keeps and stops itself); the jellyfish effects hit pawns
// with their particles.
using System.Linq;
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class Assets
    {
        public static GameObject[] Effects { get; private set; }

        const string OneShot = "AddTongQianEffect DestroyTongQianEffect DiceGacha ExplosionBlack ExplosionTongQian GetGround " +
            "GetGroundSmall HealEffect HurtEffectDie HurtEffectOneShot HurtEffectOneShotSmall ToDownAttack ToDownStep " +
            "WeaponChargeOver WeaponDrop Explosion ExplosionIce";
        const string Looping = "DeadPawnPart HurtEffectLoop JellyFishAura JellyFishJet PoisonGreen PoisonRed Shock StabHead Sweat " +
            "UltFire WeaponCharging";

        static partial void BuildEffects()
        {
            Effects = OneShot.Split(' ').Select(n => Effect(n, false)).Concat(Looping.Split(' ').Select(n => Effect(n, true))).ToArray();
        }

        static GameObject Effect(string name, bool loop)
        {
            var go = Ps(null, name, true, loop).gameObject;
            go.Add<a3EffectObject>();
            if (name.StartsWith("JellyFish"))
                go.Add<garterexParticleCollision>();
            return go;
        }
    }
}
