// The roster assets: for each fighter a pawn prefab, a weapon prefab with the parts its skills need, a config with
// its skill assets, name boards and skill text; the NPC the summon skill creates; the select icon, confirm mark and
// spawn explosion. Prefabs are laid out as the code finds them, set up by the game's own editor helpers.
using System;
using System.Linq;
using JulienFoucher;
using UnityEngine;
using UnityEngine.Rendering;
using static Play.Kit;
using Cost = garterexSkill.CostType;
using InkType = a3InkSpriterMkIIIRenderer.InkSpriteType;
using Pack = garterexPawnManager.PawnPack;

namespace Play
{
    public static partial class Assets
    {
        /// <summary>
        /// Filled by BuildRoster in grid order: nine fighters, then the locked slot last. The
        /// select view in SelectBuilder.cs lays its sockets out by this index.
        /// </summary>
        public static Pack[] PlayerPawns { get; private set; }
        public static Pack[] NpcPawns { get; private set; }
        public static GameObject PawnIcon { get; private set; }
        public static GameObject ConfirmMark { get; private set; }
        public static GameObject SpawnEffect { get; private set; }

        // Bt.cs fills config.Bt here (by config name); the NPC's stays null.
        static partial void BuildBt(garterexPawnConfig config);

        /// <summary>
        /// The tint for a pawn's body and head, taken in creation order by Fighter. With ten
        /// colours and eleven Fighter calls (ten players and one NPC), the NPC wraps round to index
        /// 0 and shares the archer's colour.
        /// </summary>
        static readonly Color[] Palette =
        {
            new Color(0.9f, 0.8f, 0.5f), new Color(0.8f, 0.3f, 0.3f), new Color(0.9f, 0.9f, 0.9f), new Color(0.6f, 0.5f, 0.9f),
            new Color(0.5f, 0.7f, 0.4f), new Color(0.8f, 0.6f, 0.3f), new Color(0.7f, 0.9f, 1f), new Color(0.4f, 0.4f, 0.8f),
            new Color(0.5f, 0.5f, 0.5f), new Color(0.7f, 0.5f, 0.3f),
        };

        /// <summary>
        /// Counts Fighter calls since BuildRoster started and picks each pawn's Palette entry.
        /// </summary>
        static int s_Fighters;

        static partial void BuildRoster()
        {
            // Reset first so that running BuildRoster again gives every fighter the same colour as
            // before.
            s_Fighters = 0;
            // Built once and reused: the arrow goes to both the archer's Bow skill and the Taiji's
            // BoyHelp skill. The jump skill asset below is shared by the Monkey and the locked
            // slot.
            var arrow = Arrow();
            // The dropped coin is named "TongQian", the one name Coin moves to the Default layer.
            // The QKYZ ultimate builds its own "TongQianShot" coin, which stays on the Prop layer.
            var coin = Coin("TongQian");
            var jump = Skill<garterexSkill_Jump>("Jump", Cost.Once);
            // Array order sets both the grid position and the palette colour, so inserting a
            // fighter shifts the colours of every fighter after it.
            PlayerPawns = new[]
            {
                Fighter("Archer", Bow(), Skill<garterexSkill_Bow>("Bow", Cost.Once, s => s.ArrowPrefab = arrow),
                    Skill<garterexSkill_BowAdvance>("BowAdvance", Cost.Ult)),
                Fighter("Gambler", Dice(), Skill<garterexSkill_DiceGacha>("DiceGacha", Cost.Once, s => s.SomethingToShoot = coin),
                    Skill<garterexSkill_QKYZ>("QKYZ", Cost.Ult, s => s.SomethingToShoot = Coin("TongQianShot"))),
                Fighter("Taiji", Half(), Skill<garterexSkill_Shoot>("ShootHalf", Cost.Once, s =>
                {
                    // The first orb is built with attack on and the second with heal on; HalfOrb
                    // sets UseAttack and UseHeal from that one flag.
                    s.SomethingToShoot = HalfOrb("HalfYang", true);
                    s.SomethingToShoot1 = HalfOrb("HalfYin", false);
                }), Skill<garterexSkill_BoyHelp>("BoyHelp", Cost.Ult, s => s.ArrowPrefab = arrow)),
                Fighter("Jelly", Weapon("Weapon_Jelly", 1.2f), Skill<garterexSkill_JellyFishSkill>("JellyFishJet", Cost.KeepWithThreshold,
                    s => s.JetOrBlow = true), Skill<garterexSkill_JellyFishSkill>("JellyFishAura", Cost.Ult)),
                Fighter("Woodcutter", Weapon("Weapon_Axe", 1.4f), Skill<garterexSkill_Fuzi>("Fuzi", Cost.Once,
                    s => s.SomethingToShooot = Axe()), Skill<garterexSkill_Stab>("Stab", Cost.Ult)),
                Fighter("Monkey", Weapon("Weapon_Staff", 1.8f), jump,
                    Skill<garterexSkill_CreateAiPawn>("CreateAiPawn", Cost.Ult)),
                Fighter("Angel", Weapon("Weapon_Feather", 1.2f), Skill<garterexSkill_Rising>("Rising", Cost.KeepWithThreshold,
                    s => s.WingsPrefab = Wings()), Skill<garterexSkill_Shoot>("ShootMinoBoom", Cost.Ult, s =>
                    {
                        // This skill has no rigidbody prop: MinoBoom is a particle-only prop,
                        // fired from the pawn's bottom rather than the default point.
                        s.SomethingToShoot = MinoBoom();
                        s.ShootType = garterexSkill_Shoot.Type.FromPawnBottom;
                    })),
                Fighter("Thunder", Weapon("Weapon_Rod", 1.5f), Skill<garterexSkill_Shoot>("ShootLightning", Cost.Once,
                    s => s.SomethingToShoot = Lightning()), Skill<garterexSkill_BarBoom>("BarBoom", Cost.Ult)),
                Fighter("Gunner", Weapon("Weapon_Gun", 1f), Skill<garterexSkill_Shoot>("ShootBall", Cost.Once, s =>
                {
                    // The ball floats with zero gravity and hits through a trigger collider.
                    // Recoil and the audio key are set only on this shoot skill.
                    s.SomethingToShoot = Projectile();
                    s.Recoil = true;
                    s.AudioKey = "Qiang";
                }), null),
                // The locked slot: shown in the grid, never picked, so it carries only the monkey's jump (a pawn needs a Skill0).
                Fighter("Locked", Weapon("Weapon_Locked", 1f), jump, null, locked: true),
            };
            // The npc flag scales the pawn to 0.7 and sets config.IsNpc. Its weapon is the
            // shortest (0.6), and its palette index works out to 11 - 1 = 10, which is 0 modulo
            // 10.
            NpcPawns = new[] { Fighter("MonkeyKid", Weapon("Weapon_Kid", 0.6f), Skill<garterexSkill_Jump>("KidJump", Cost.Once), null, npc: true) };
            // These three are single shared prefabs that the pawn manager and the selectors pick
            // up from these properties.
            PawnIcon = Icon();
            ConfirmMark = Go("ConfirmMark");
            ConfirmMark.Ink(1.4f, 1.4f, InkType.Select);
            SpawnEffect = Go("BattlePawnSpawnEffect");
            SpawnEffect.Add<garterexHitBackExplosion>(e =>
            {
                // The charging effect loops and waits to be played; the change-over effect runs
                // once when played. Neither starts on awake.
                e.ChargingEffect = Ps(e.transform, "Charging", false, true);
                e.ChangeOverEffect = Ps(e.transform, "ChangeOver", false, false);
            });
        }

        /// <summary>
        /// Builds the config asset, the vertical (0.8 by 3) and horizontal (3 by 0.8) name boards,
        /// and a skill text object with one child per present skill. It then lets BuildBt fill the
        /// config and pairs it with a freshly built pawn.
        /// </summary>
        static Pack Fighter(string name, GameObject weapon, garterexSkill skill0, garterexSkill skill1, bool locked = false, bool npc = false)
        {
            var config = EngineHost.NewAsset<garterexPawnConfig>(name);
            config.WeaponPrefab = weapon;
            config.Skill0 = skill0;
            config.Skill1 = skill1;
            config.NameBoardSprite = EngineHost.NewSprite(name + " Name", 0.8f, 3f);
            config.NameBoardSpriteHori = EngineHost.NewSprite(name + " NameHori", 3f, 0.8f);
            config.SkillTextPrefab = Go("SkillText " + name);
            config.SkillTextPrefab.Add<garterexVerticalTextSprite>();
            // The Where relies on UnityEngine.Object's bool conversion, so a null Skill1 (the
            // Gunner, the locked slot, the NPC) adds no line. Each child goes below the ones
            // already there: the first at 0, the second at 0.7.
            foreach (var skill in new[] { skill0, skill1 }.Where(s => s))
                Go(skill.name, config.SkillTextPrefab.transform, config.SkillTextPrefab.transform.childCount * 0.7f).Sprite(0.6f, 3f);
            config.IsNpc = npc;
            // Called after every other config field is set, so BuildBt can read them.
            BuildBt(config);
            // The palette index is read, then the counter advances. Example: for the fourth call
            // s_Fighters is 3, so Jelly gets Palette[3].
            return new Pack { Pawn = Pawn(name, Palette[s_Fighters++ % Palette.Length], npc ? 0.7f : 1f), Config = config, Lock = locked };
        }

        /// <summary>
        /// The init callback runs after the cost type is set and before the asset is returned. A
        /// skill without extra fields passes no callback.
        /// </summary>
        static T Skill<T>(string name, Cost cost, Action<T> init = null) where T : garterexSkill
        {
            var skill = EngineHost.NewAsset<T>("FtgSkill_" + name);
            skill.CurrentCostType = cost;
            init?.Invoke(skill);
            return skill;
        }

        // SortingGroup/Presentation/Pawn/{Body,Head,Hat} as garterexPawn's and a3PawnPresentation's SetupInEditor find them.
        static garterexPawn Pawn(string name, Color color, float scale)
        {
            // The root holds the physics body, the colliders and the head icon socket. Everything
            // under it, colliders included, takes the 0.7 or 1 scale.
            var root = Go(name);
            root.transform.localScale = Vector3.one * scale;
            // Rotation is frozen so the body stays upright however it is pushed.
            root.Add<Rigidbody2D>(b => b.constraints = RigidbodyConstraints2D.FreezeRotation);
            var group = Go("SortingGroup", root.transform);
            group.Add<SortingGroup>();
            group.Add<a3PawnSortingGroup>();
            Go("WeaponSocket", group.transform, 0.45f, 0.05f);
            var look = Go("Presentation", group.transform).Add<a3PawnPresentation>();
            var parts = Go("Pawn", look.transform);
            parts.Add<Animator>();
            parts.Add<TimeScaleAnimator>();
            // Parts stack up from the root: body at 0, head centred at 0.85, hat at 1.35. The hat
            // stays white while body and head take the palette tint.
            look.BodyRenderer = Part(parts.transform, "Body", 0f, 1f, 1f, InkType.Body, color);
            look.HeadRenderer = Part(parts.transform, "Head", 0.85f, 0.8f, 0.7f, InkType.Head, color);
            look.HatRenderer = Part(parts.transform, "Hat", 1.35f, 0.9f, 0.3f, InkType.Hat, Color.white);
            var head = look.HeadRenderer.transform;
            Go("Mouth", head, 0.2f, -0.15f);
            var face = Go("Face", head).Add<a3FacePresentation>();
            var faces = new[] { "FaceFine", "FaceSad", "FaceAngry", "FaceBland" }.Select(f =>
            {
                // Only FaceFine starts active; the other three are made inactive.
                var go = Go(f, face.transform, 0.1f, 0, f == "FaceFine");
                go.Sprite(0.5f, 0.3f, new Color(0.1f, 0.1f, 0.1f));
                return go;
            }).ToArray();
            // These assignments follow the order of the name array above.
            face.FaceFine = faces[0];
            face.FaceSad = faces[1];
            face.FaceAngry = faces[2];
            face.FaceBland = faces[3];
            // The shadow at the feet, under the sorting group (the presentation turns with the facing), behind the parts.
            var shadow = Go("Shadow", group.transform, 0, -0.5f);
            // Alpha 0.4 keeps the shadow translucent, and sortingOrder -1 draws it under the
            // parts, which keep the default order 0.
            var shade = shadow.Ink(1f, 0.2f, InkType.Shadow).GetComponent<SpriteRenderer>();
            shade.color = new Color(0f, 0f, 0f, 0.4f);
            shade.sortingOrder = -1;
            shadow.Add<a3PawnShadow>(s =>
            {
                s.HatInkRenderer = look.HatRenderer.GetComponent<a3InkSpriterMkIIIRenderer>();
                s.HeadInkRenderer = look.HeadRenderer.GetComponent<a3InkSpriterMkIIIRenderer>();
                s.BodyInkRenderer = look.BodyRenderer.GetComponent<a3InkSpriterMkIIIRenderer>();
            });
            // Sits above the hat (top near 1.5) at 2.2 on the root, so it does not turn with the
            // presentation.
            Go("HeadIconSocket", root.transform, 0, 2.2f);
            // The live hit colliders copy the body (1 by 1) and head (0.8 by 0.7) sizes at the
            // same heights. They sit on the root on the PawnCollider layer, since the parts' own
            // colliders stay disabled until death.
            foreach (var r in new[] { look.BodyRenderer, look.HeadRenderer })
            {
                var c = Go(r.name + "Collider", root.transform, 0, r.transform.localPosition.y);
                c.layer = (int)SRLayers.PawnCollider;
                c.Add<BoxCollider2D>(b => b.size = r.GetComponent<BoxCollider2D>().size);
                c.Add<a3Collider>();
            }
            // The presentation is set up before the skins are read, because Skin copies colours
            // from it.
            Menu(look, "SetupInEditor");
            // Skin0 keeps the original colours; Skin1 darkens them to 55%.
            look.Skin0 = Skin(look, 1f);
            look.Skin1 = Skin(look, 0.55f);
            // The pawn component is added and set up last, once the whole hierarchy it looks for
            // exists.
            var pawn = root.Add<garterexPawn>();
            Menu(pawn, "SetupInEditor");
            return pawn;
        }

        // A body part: ink sprite, and the body and collider it falls apart with at death (off until then).
        static SpriteRenderer Part(Transform parent, string name, float y, float w, float h, InkType type, Color color)
        {
            var go = Go(name, parent, 0, y);
            go.Ink(w, h, type);
            go.GetComponent<SpriteRenderer>().color = color;
            go.Add<Rigidbody2D>(b => b.simulated = false);
            go.Add<BoxCollider2D>(c =>
            {
                c.size = new Vector2(w, h);
                c.enabled = false;
            });
            return go.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Multiplies each colour by (shade, shade, shade, 1), so alpha is kept. Example: a body of
        /// (0.9, 0.8, 0.5) at shade 0.55 becomes (0.495, 0.44, 0.275).
        /// </summary>
        static a3PawnPresentation.Skin Skin(a3PawnPresentation look, float shade)
        {
            var skin = new a3PawnPresentation.Skin();
            skin.ReadFrom(look);
            var k = new Color(shade, shade, shade, 1f);
            skin.HatColor *= k;
            skin.HeadColor *= k;
            skin.BodyColor *= k;
            return skin;
        }

        // AnimatedPart/{Weapon,Grip} with their colliders, then "Apply Collider" moves them to ColliderPart and
        // "Create Grip Root" adds Grip/GripRoot. The weapon points along +x from the hinge at its origin.
        static GameObject Weapon(string name, float length, bool skin = true)
        {
            var root = Go(name);
            root.Add<Rigidbody2D>();
            root.Add<HingeJoint2D>();
            root.Add<Animator>();
            var part = Go("AnimatedPart", root.transform);
            // The grip spans x 0 to 0.6 (centre 0.3, width 0.6), so the blade starts where it
            // ends. For a length of 1.2, the centre is 1.2 and the blade spans 0.6 to 1.8.
            var blade = Go("Weapon", part.transform, 0.6f + length / 2, 0);
            blade.Ink(length, 0.3f, InkType.Weapon);
            blade.Add<SpriteTrail>();
            // The polygon is the blade's length by 0.3 rectangle, in the blade's own space.
            blade.Add<PolygonCollider2D>(c => c.points = new[]
            {
                new Vector2(-length / 2, -0.15f), new Vector2(length / 2, -0.15f), new Vector2(length / 2, 0.15f), new Vector2(-length / 2, 0.15f),
            });
            // Only Half passes false and gets no simple skin.
            if (skin)
                blade.Add<garterexSimpleSkin>();
            var grip = Go("Grip", part.transform, 0.3f, 0);
            grip.Ink(0.6f, 0.15f, InkType.Weapon);
            grip.Add<CapsuleCollider2D>(c =>
            {
                c.size = new Vector2(0.6f, 0.15f);
                c.direction = CapsuleDirection2D.Horizontal;
            });
            var weapon = root.Add<garterexWeapon>();
            // Must run before the Find calls below. Find returns null if the ColliderPart names
            // differ, and the .gameObject access then throws.
            Menu(weapon, "Apply Collider");
            Menu(weapon, "Create Grip Root");
            root.transform.Find("ColliderPart/WeaponCollider").gameObject.layer = (int)SRLayers.WeaponCollider;
            root.transform.Find("ColliderPart/GripCollider").gameObject.layer = (int)SRLayers.WeaponGrip;
            // HeadSocket has to exist before "Apply HeadSocket" runs.
            Go("HeadSocket", root.transform);
            Menu(weapon, "Apply HeadSocket");
            return root;
        }

        static GameObject Bow()
        {
            var weapon = Weapon("Weapon_Bow", 1.2f);
            // Placed at x 1.8 on the animated part, which is the far end of this 1.2 blade (0.6 +
            // 1.2).
            var bow = Go("Bow", weapon.transform.Find("AnimatedPart"), 1.8f, 0).Add<garterexBow>();
            bow.Center = Go("Center", bow.transform).transform;
            // Each string is 0.8 tall and centred 0.4 from the middle, so the two meet at the
            // centre.
            bow.String0 = Go("String0", bow.transform, 0, 0.4f).Sprite(0.05f, 0.8f).transform;
            bow.String1 = Go("String1", bow.transform, 0, -0.4f).Sprite(0.05f, 0.8f).transform;
            bow.Bow = Go("Limb", bow.transform, 0.2f, 0).Sprite(0.3f, 1.6f).transform;
            bow.FakeArrow = Go("FakeArrow", bow.transform).Sprite(0.1f, 1f).transform;
            // Two inactive advance sprites at y 0.5 and -0.5, one for each index of AdvanceObjArr.
            bow.AdvanceObjArr = new[] { 0.5f, -0.5f }.Select(y => Go("Advance", bow.transform, 0.1f, y, false).Sprite(1f, 0.1f).transform).ToArray();
            bow.UltFire = Ps(bow.transform, "UltFire", false, true);
            return weapon;
        }

        static GameObject Dice()
        {
            var weapon = Weapon("Weapon_Dice", 1f);
            var dice = Go("Dice", weapon.transform.Find("AnimatedPart"), 1.9f, 0).Add<garterexDiceHead>();
            dice.Cube = Go("Cube", dice.transform).transform;
            // Number1 to Number6 land at indices 0 to 5, all under the cube. The "Cube" menu runs
            // after they exist.
            dice.Number = Enumerable.Range(1, 6).Select(i => Go("Number" + i, dice.Cube).Sprite(0.5f, 0.5f).transform).ToArray();
            dice.DiceFire = Ps(dice.transform, "DiceFire", false, true);
            Menu(dice, "Cube");
            return weapon;
        }

        static GameObject Half()
        {
            // The only weapon built without a simple skin; garterexHalf goes on the weapon root.
            var weapon = Weapon("Weapon_Half", 1.4f, false);
            weapon.Add<garterexHalf>();
            return weapon;
        }

        /// <summary>
        /// Every prop is on the Prop layer. MinoBoom alone passes body false and gets no rigidbody.
        /// </summary>
        static GameObject Prop(string name, bool body = true)
        {
            var go = Go(name);
            go.layer = (int)SRLayers.Prop;
            if (body)
                go.Add<Rigidbody2D>();
            return go;
        }

        static GameObject Arrow()
        {
            var arrow = Prop("Arrow");
            var shaft = Go("Shaft", arrow.transform);
            // The shaft's layer is set here as well, on its own object, where the trigger collider
            // sits.
            shaft.layer = (int)SRLayers.Prop;
            shaft.Add<BoxCollider2D>(c =>
            {
                c.size = new Vector2(0.8f, 0.1f);
                c.isTrigger = true;
            });
            arrow.Add<garterexProp_Arrow>(a => a._arrowRenderer = shaft.Ink(0.8f, 0.1f));
            return arrow;
        }

        // Dropped coins lie on the Default layer, where weapons hit them; shot coins fly on the Prop layer, through weapons.
        static GameObject Coin(string name)
        {
            var coin = Prop(name);
            // The layer is changed after Prop has set Prop, so only the exact name "TongQian" ends
            // up on layer 0.
            if (name == "TongQian")
                coin.layer = 0;
            coin.Sprite(0.4f, 0.4f, new Color(1f, 0.85f, 0.3f));
            coin.Add<BoxCollider2D>(c => c.size = new Vector2(0.4f, 0.4f));
            coin.Add<garterexProp_TongQian>();
            return coin;
        }

        // The thrown axe spins clear of the ground when thrown level from a standing woodcutter (its centre starts about 0.55 up).
        static GameObject Axe()
        {
            var axe = Prop("Fuzi");
            var spin = Go("Rotate", axe.transform);
            // -1080 degrees a second about z is three clockwise turns a second.
            spin.Add<Rotate>(r => r.m_RotationSpeed = new Vector3(0, 0, -1080));
            spin.Ink(0.8f, 0.4f, InkType.Weapon);
            spin.Add<SpriteTrail>();
            spin.Add<BoxCollider2D>(c => c.size = new Vector2(0.8f, 0.4f));
            axe.Add<garterexProp_Fuzi>();
            return axe;
        }

        static GameObject HalfOrb(string name, bool attack)
        {
            var orb = Prop(name);
            // Zero gravity keeps the orb floating where it is shot.
            orb.GetComponent<Rigidbody2D>().gravityScale = 0;
            Go("AnimatedPart", orb.transform).Ink(0.8f, 0.8f);
            orb.Add<garterexProp_Half>(h =>
            {
                // The attack flag picks which radius effect plays on awake; both chains and both
                // one-shot "over" effects are built in either mode.
                h.UseAttack = attack;
                h.UseHeal = !attack;
                h.AttackOverEffect = Ps(orb.transform, "AttackOver", false, false);
                h.HealOverEffect = Ps(orb.transform, "HealOver", false, false);
                h.AttackRadiusEffect = Ps(orb.transform, "AttackRadius", attack, true);
                h.HealRadiusEffect = Ps(orb.transform, "HealRadius", !attack, true);
                h.AttackChain = Go("AttackChain", orb.transform).Add<HealChain>();
                h.HealChain = Go("HealChain", orb.transform).Add<HealChain>();
            });
            return orb;
        }

        static GameObject Lightning()
        {
            var bolt = Prop("Lightning");
            // Kinematic, so gravity and collisions do not move the bolt.
            bolt.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            bolt.Add<garterexProp_Lightning>(l =>
            {
                // The bolt's head hits through a 2 by 0.8 trigger on its own child.
                l.WeaponHeadCollider = Child<BoxCollider2D>(bolt.transform, "WeaponHeadCollider", 0, 0, c =>
                {
                    c.size = new Vector2(2f, 0.8f);
                    c.isTrigger = true;
                });
                l.Ps = Ps(bolt.transform, "Ps", true, true);
            });
            return bolt;
        }

        static GameObject MinoBoom()
        {
            var boom = Prop("MinoBoom", false);
            boom.Add<garterexProp_MinoBoom>(m =>
            {
                // Plays once on awake; the particle collision handler goes on the particle object
                // itself.
                m.Ps = Ps(boom.transform, "Ps", true, false);
                m.Ps.gameObject.Add<garterexParticleCollision>();
            });
            return boom;
        }

        static GameObject Projectile()
        {
            var ball = Prop("Projectile");
            // Like the half orbs, the ball ignores gravity, and its 0.4 by 0.4 trigger matches its
            // sprite.
            ball.GetComponent<Rigidbody2D>().gravityScale = 0;
            ball.Add<BoxCollider2D>(c =>
            {
                c.size = new Vector2(0.4f, 0.4f);
                c.isTrigger = true;
            });
            Go("AnimatedPart", ball.transform).Ink(0.4f, 0.4f);
            ball.Add<garterexProp_Projectile>();
            return ball;
        }

        static GameObject Wings()
        {
            var wings = Go("Wings");
            wings.Sprite(2f, 0.8f);
            wings.Add<garterexSimpleSkin>();
            return wings;
        }

        static GameObject Icon()
        {
            var go = Go("PawnIcon");
            go.Add<garterexPawnIcon>(icon =>
            {
                icon.IconRenderer = Go("Icon", go.transform).Add<MeshRenderer>();
                // The border is the icon object's own ink sprite; the icon image is a mesh
                // renderer on a child.
                icon.BorderRenderer = go.Ink(1.4f, 1.4f, InkType.Select);
                icon.IconColor = Colors(Color.white, new Color(0.45f, 0.45f, 0.45f), new Color(0.1f, 0.1f, 0.1f));
                icon.BorderColor = Colors(Color.white, new Color(0.6f, 0.6f, 0.6f), new Color(0.3f, 0.3f, 0.3f));
                // The mask is clear in every state.
                icon.MaskColor = Colors(Color.clear, Color.clear, Color.clear);
            });
            return go;
        }

        static garterexPawnIcon.ColorPack Colors(Color on, Color off, Color locked)
        {
            // The locked colour fills the Hide slot, and the icon starts showing the disabled
            // colour.
            return new garterexPawnIcon.ColorPack { Enable = on, Disable = off, Hide = locked, Current = off };
        }

        // A particle system the code plays and stops itself (or that plays on its own when the object wakes).
        static ParticleSystem Ps(Transform parent, string name, bool playOnAwake, bool loop)
        {
            var ps = Go(name, parent).Add<ParticleSystem>();
            // main is a struct, but setting its properties writes through to the particle system,
            // so no assignment back is needed.
            var main = ps.main;
            main.playOnAwake = playOnAwake;
            main.loop = loop;
            return ps;
        }
    }
}
