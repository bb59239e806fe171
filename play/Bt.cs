// Each fighter's behaviour tree (garterexPawnConfig.Bt) from the game's own tasks: a Selector of the fighter's skill
// branches, each guarded by the checks that fit the skill, then the common fight. Summons run their owner's tree
// (garterexSkill_CreateAiPawn sets the owner's roster index), so the NPC has none.
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Cmp = CheckDistance.Compare;

namespace Play
{
    public static partial class Assets
    {
        static partial void BuildBt(garterexPawnConfig config)
        {
            if (config.IsNpc)
                return;
            config.Bt = EngineHost.NewAsset<ExternalBehaviorTree>("Bt_" + config.name);
            config.Bt.RootTask = new Selector().Add(SkillBranches(config.name)).Add(Fight());
        }

        static Task[] SkillBranches(string fighter)
        {
            switch (fighter)
            {
                case "Archer": // draw while aiming, release after a second; the advance buff as soon as it is ready
                    return new[] { Ult(), Seq(Dist(Cmp.Greater, 3), Mp(false), new Parallel().Add(Do(false, 1), new AimBody())) };
                case "Gambler": // dice for coins; spend them in the coin storm, aimed at the body
                    return new[] { Seq(new HasBuff { Buff = HasBuff.BuffType.QKYZ }, new AimBody { StayTime = 0.5f }),
                        Seq(new CheckTongQian(), Ult()), Seq(Mp(false), Do(false)) };
                case "Taiji":
                    return new[] { Ult(), Seq(Mp(false), new AimBody { StayTime = 0.3f }, Do(false)) };
                case "Jelly": // jet while the rival is at the head, in line; the aura up close
                    return new[] { Seq(new CheckJellyJet(), Mp(false), Do(false, 0.5f)), Seq(Dist(Cmp.Less, 3), Ult()) };
                case "Woodcutter": // the stab aimed at the body; the axe recalled through the rival, thrown from afar
                    return new[] { Seq(new HasBuff { Buff = HasBuff.BuffType.Stab }, new AimBody { StayTime = 0.6f }), Ult(),
                        Seq(new CheckFuzi { Type = CheckFuzi.CheckFuziType.Back }, Do(false)),
                        Seq(new CheckFuzi { Type = CheckFuzi.CheckFuziType.Out }, Dist(Cmp.Greater, 3), new AimBody { StayTime = 0.3f }, Do(false)) };
                case "Monkey": // hop toward a far rival from the ground
                    return new[] { Ult(), Seq(new CheckGround(), Dist(Cmp.Greater, 4), Mp(false), Do(false)) };
                case "Angel": // the boom on a rival below; glide while high
                    return new[] { Seq(new CheckMinoBoom(), Ult()),
                        Seq(new CheckDistanceToGod { CompareType = CheckDistanceToGod.Compare.Less, Value = 8 }, Mp(false), Do(false, 0.6f)) };
                case "Thunder": // lightning at a rival above the rod's head
                    return new[] { Ult(), Seq(new CheckLightning(), Mp(false), Do(false)) };
                default:
                    return new[] { Seq(Mp(false), new AimBody { StayTime = 0.3f }, Do(false)) };
            }
        }

        // Rest under a quarter of stamina; row toward a far rival along the ground; swing up at one too close; else knock
        // its weapon aside and strike its body.
        static Task Fight()
        {
            return Seq(new CheckSt { CompareType = CheckSt.Compare.Greater, Value01 = 0.25f }, new Selector().Add(
                Seq(Dist(Cmp.Greater, 2.5f), new CheckGround(), new RotateWeapon { Dir = RotateWeapon.RotateDir.Down, StayTime = 0.25f }),
                Seq(Dist(Cmp.Less, 1.5f), new RotateWeapon { Dir = RotateWeapon.RotateDir.Up, StayTime = 0.3f }),
                Seq(new AimWeaponHead { StayTime = 0.3f }, new AimBody { StayTime = 0.5f })));
        }

        static Task Ult()
        {
            return Seq(Mp(true), Do(true));
        }

        static Task Seq(params Task[] children)
        {
            return new Sequence().Add(children);
        }

        static Task Mp(bool ult)
        {
            return new CheckMp { IsUlt = ult };
        }

        static Task Do(bool ult, float stay = 0.1f)
        {
            return new DoAction { IsUlt = ult, StayTime = stay };
        }

        static Task Dist(Cmp compare, float value)
        {
            return new CheckDistance { CompareType = compare, Value = value };
        }
    }
}
