// The prefabs the code loads with Resources.Load, built in code with the project's real components
// and the named children and clips the code looks up; art is a blank placeholder.
using System;
using System.Linq;
using System.Reflection;
using SmoothMoves;
using UnityEngine;

namespace Launcher
{
    /// <summary>
    /// Each Register call pairs a resource path with a factory; the builders below run only when a
    /// factory is called, not during Register, so each call produces a new object tree.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Unit suffixes, combined with a country's head code. MakeUnit treats the first character
        /// of the full code as the country and the rest as this suffix, so its switch matches only
        /// when the head code is one character long.
        /// </summary>
        static readonly string[] Soldiers = { "E1", "E2", "E3", "E9", "C1", "C2" };
        static readonly string[] Armors = { "T1", "T2" };
        static readonly string[] Planes = { "F1", "F3" };

        public static void Register()
        {
            // Two countries times ten suffixes (6 soldiers, 2 armors, 2 planes) gives twenty unit
            // paths.
            foreach (Country country in new[] { Country.DE, Country.USSR })
            {
                string head = DataUtil.GetCountryHeadCode(country);
                // The folder uses the enum's name, for example "Army2D/DE/", followed by the full
                // unit code.
                string folder = "Army2D/" + country + "/";
                foreach (string code in Soldiers) Unit(folder, head + code);
                foreach (string code in Armors) Unit(folder, head + code);
                foreach (string code in Planes) Unit(folder, head + code);
            }
            EngineHost.RegisterResource("Army2D/Construction/Fort", Fort);

            EngineHost.RegisterResource("Prefab/Bullet/Bullet", () => Bullet("Bullet"));
            foreach (string name in new[] { "Cannon", "Grenade" })
            {
                // The local copy gives each lambda its own name, whatever scope the compiler gives
                // the foreach variable.
                string n = name;
                EngineHost.RegisterResource("Prefab/Bullet/" + n, () => BigBullet(n));
            }
            foreach (string name in new[] { "SuperBullet", "SuperBomb", "LittleBomb", "V2Rocket", "Missile", "SuperMedical", "SuperWeaponBox" })
            {
                string n = name;
                EngineHost.RegisterResource("Prefab/Bullet/" + n, () => SuperBullet(n));
            }
            foreach (string name in new[] { "Flame", "OnFire" })
            {
                string n = name;
                // Flame and OnFire get only a bare object with a ParticleSystem on it.
                EngineHost.RegisterResource("Prefab/Bullet/" + n, () => Make(n).AddComponent<ParticleSystem>().gameObject);
            }

            EngineHost.RegisterResource("Prefab/Explosion/Explosion", () => Make("Explosion").AddComponent<PackedSprite>().gameObject);
            EngineHost.RegisterResource("Prefab/Explosion/Hole", Hole);
            EngineHost.RegisterResource("Prefab/Explosion/MarkSmoke", MarkSmoke);
            EngineHost.RegisterResource("Prefab/Explosion/TankFireSmoke", () => Make("TankFireSmoke").AddComponent<ParticleSystem>().gameObject);
            EngineHost.RegisterResource("Prefab/Explosion/PopUnitReward", PopUnitReward);
            EngineHost.RegisterResource("Prefab/Fragment/Piece", () => Make("Piece").AddComponent<PackedSprite>().gameObject);

            EngineHost.RegisterResource("Prefab/Others/HealthBar", HealthBar);
            EngineHost.RegisterResource("Prefab/Others/Mine", Mine);
            EngineHost.RegisterResource("Prefab/Others/PointRevealer", () => Make("PointRevealer").AddComponent<PointRevealer>().gameObject);
            EngineHost.RegisterResource("Prefab/Others/targetCircle", TargetCircle);
            EngineHost.RegisterResource("Prefab/Tutorial/DrawPathLineAnim", () => Make("DrawPathLineAnim"));
            EngineHost.RegisterResource("Prefab/Audio/BattleMusic", () => Make("BattleMusic").AddComponent<AudioSource>().gameObject);
            // The name is set so that a lookup of this material by name matches its resource
            // path's last part.
            EngineHost.RegisterResource("Material/PathLine", () => new Material(Shader.Find("Particles/Additive")) { name = "PathLine" });
            EngineHost.RegisterResource("Prefab/BattleEnvironment/Environment_Country", Environment);
        }

        /// <summary>
        /// A child takes its parent's layer, so a whole unit tree shares the root's layer. An
        /// object without a parent keeps the default layer.
        /// </summary>
        static GameObject Make(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
                go.layer = parent.layer;
            }
            return go;
        }

        /// An inspector field the class keeps private ([SerializeField]), set as the editor does.
        static void SetSerialized(object target, Type owner, string field, object value)
        {
            // The field is looked up on owner, not on the target's runtime type, because GetField
            // does not return a base class's non-public fields. A name that matches no field makes
            // GetField return null, and SetValue then throws.
            owner.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static void Unit(string folder, string code)
        {
            string path = folder + code;
            // The code is captured, so every load builds that unit again through MakeUnit.
            EngineHost.RegisterResource(path, () => MakeUnit(code));
        }

        /// A unit: its class on the root (layer A, a collider for picking and triggers) and the
        /// children its class looks up.
        static GameObject MakeUnit(string code)
        {
            var root = Make(code);
            root.layer = LayerMask.NameToLayer("A");
            var box = root.AddComponent<BoxCollider>();
            // A 30×40×10 box centred at y 20 spans y 0 to 40, with its bottom at the unit's
            // origin.
            box.size = new Vector3(30, 40, 10);
            box.center = new Vector3(0, 20, 0);
            root.AddComponent<Rigidbody>();
            // Only 'G' selects the first model of each pair below. Any other first character
            // selects T34, IS3, YAK or PE2.
            bool german = code[0] == 'G';
            // Every suffix in the three arrays has a case here. Any other suffix would leave the
            // root with only its collider and rigidbody.
            switch (code.Substring(1))
            {
                case "E1": Soldier<RifleMan>(root); break;
                case "E2": Soldier<MechineGunner>(root); break;
                case "E3": Soldier<MedicMan>(root); break;
                case "E9": Aircraft<Watcher>(root); break;
                // C1 and C2 build the same stronghold.
                case "C1":
                case "C2": Stronghold(root); break;
                case "T1":
                    if (german) Tank<PanzerIV>(root); else Tank<T34>(root);
                    break;
                case "T2":
                    if (german) Tank<Tiger>(root); else Tank<IS3>(root);
                    break;
                case "F1":
                    if (german) Aircraft<ME109>(root); else Aircraft<YAK>(root);
                    break;
                case "F3":
                    if (german) Aircraft<AR234>(root); else Aircraft<PE2>(root);
                    break;
            }
            return root;
        }

        /// The bone animation with the clips the class plays and the bones it asks for.
        static BoneAnimation Bones(GameObject root, params string[] clips)
        {
            // Both the Animation and the BoneAnimation go on the "Sprs" child, with Animation
            // added first. Bone children are then made under the same object.
            var sprs = Make("Sprs", root);
            sprs.AddComponent<Animation>();
            var anim = sprs.AddComponent<BoneAnimation>();
            foreach (string clip in clips)
            {
                // "run" and every clip starting with "stand" (stand1..stand3, stand) loop. ready,
                // fire, dead1 and destroy play once. Every clip gets 30 as its third argument, and
                // only "fire" gets 0.3 instead of 1 as its second.
                bool loop = clip == "run" || clip.StartsWith("stand");
                anim.AddClip(clip, clip == "fire" ? 0.3f : 1f, 30f, loop ? WrapMode.Loop : WrapMode.Once);
            }
            Make("gun", sprs);
            Make("body", sprs);
            Make("shadow", sprs);
            return anim;
        }

        static void Soldier<T>(GameObject root) where T : General_Soldier_2D
        {
            // Soldiers get seven clips, with three standing variants.
            var anim = Bones(root, "stand1", "stand2", "stand3", "run", "ready", "fire", "dead1");
            var unit = root.AddComponent<T>();
            unit._anim = anim;
            unit.myFirePos = Make("FirePos", root).transform;
            var controller = root.AddComponent<GeneralSoldierAnimController>();
            // boneAnim is found through SoldierAnimationController and written on the added
            // GeneralSoldierAnimController instance, just as the inspector would have stored it.
            SetSerialized(controller, typeof(SoldierAnimationController), "boneAnim", anim);
            // The controller is handed to the unit only after its boneAnim is set.
            unit.animController = controller;
        }

        static void Tank<T>(GameObject root) where T : General_Tank_2D
        {
            var anim = Bones(root, "stand", "run", "fire", "destroy");
            // Tanks add the bones gun01 and pao beside gun, body and shadow, all under Sprs.
            Make("gun01", anim.gameObject);
            Make("pao", anim.gameObject);
            var unit = root.AddComponent<T>();
            unit._anim = anim;
            unit.myFirePos = Make("FirePos", root).transform;
            // The gun trail is a child of the root, while the AudioSource sits on the root itself.
            unit.gunTrail = Make("GunTrail", root).AddComponent<ParticleSystem>();
            unit.audioSource = root.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Aircraft have a single PackedSprite and no bone animation. The Watcher (E9) is built
        /// here too.
        /// </summary>
        static void Aircraft<T>(GameObject root) where T : GeneralUnit
        {
            Make("Sprite", root).AddComponent<PackedSprite>();
            var unit = root.AddComponent<T>();
            var aircraft = unit as GeneralAircraft;
            // T only has to be a GeneralUnit, so FirePos is made only when the added unit is also
            // a GeneralAircraft.
            if (aircraft != null)
            {
                aircraft.FirePos = Make("FirePos", root);
            }
        }

        /// The stronghold a capture point builds (and the fort's debris code): a flag that goes up.
        static void Stronghold(GameObject root)
        {
            // The flag manager sits on "Flag", and its sprite on the grandchild "FlagSprite". The
            // unit references the manager through sfm.
            var unit = root.AddComponent<Fort_unit>();
            unit.normalBody = Make("NormalBody", root);
            unit.destroyBody = Make("DestroyBody", root);
            var flagManager = Make("Flag", root).AddComponent<SHFlagManager>();
            flagManager.flag = Make("FlagSprite", flagManager.gameObject).AddComponent<PackedSprite>();
            unit.sfm = flagManager;
        }

        static GameObject Fort()
        {
            var root = Make("Fort");
            // Blue and red bodies each come with a dead variant. fortWindows holds a single
            // window.
            var fort = root.AddComponent<global::Fort>();
            fort.bodyBlue = Make("BodyBlue", root);
            fort.bodyBlue_dead = Make("BodyBlue_dead", root);
            fort.bodyRed = Make("BodyRed", root);
            fort.bodyRed_dead = Make("BodyRed_dead", root);
            fort.radar = Make("Radar", root);
            fort.fortWindows = new[] { Make("Window", root) };
            return root;
        }

        static GameObject Bullet(string name)
        {
            var root = Make(name);
            var bullet = root.AddComponent<Bullet2D>();
            // Only this prefab sets speed to 1500. Cannon and Grenade use BigBullet2D's pair of
            // starting speeds, and the super weapons use 800 with a 100×100 size.
            bullet.speed = 1500f;
            bullet.par = Make("Trail", root).AddComponent<ParticleSystem>();
            bullet.spr = Make("Sprite", root).AddComponent<PackedSprite>();
            return root;
        }

        static GameObject BigBullet(string name)
        {
            var root = Make(name);
            var bullet = root.AddComponent<BigBullet2D>();
            bullet.speedOri = 600f;
            bullet.speedYOri = 300f;
            bullet.par = Make("Trail", root).AddComponent<ParticleSystem>();
            return root;
        }

        static GameObject SuperBullet(string name)
        {
            var root = Make(name);
            var bullet = root.AddComponent<global::SuperBullet>();
            bullet.speed = 800f;
            bullet.w = 100f;
            bullet.h = 100f;
            bullet.par = Make("Trail", root).AddComponent<ParticleSystem>();
            bullet.spr = Make("Sprite", root).AddComponent<PackedSprite>();
            return root;
        }

        static GameObject Hole()
        {
            var root = Make("Hole");
            root.AddComponent<PackedSprite>();
            root.AddComponent<HoleScript>();
            return root;
        }

        static GameObject MarkSmoke()
        {
            var root = Make("MarkSmoke");
            var smoke = root.AddComponent<global::MarkSmoke>();
            smoke.smokeEmitter = Make("Smoke", root).AddComponent<ParticleEmitter>();
            smoke.cycle = Make("Cycle", root).AddComponent<ParticleSystem>();
            return root;
        }

        static GameObject PopUnitReward()
        {
            var root = Make("PopUnitReward");
            var pop = root.AddComponent<PopGoldAndIron>();
            pop.goldObj = Make("Gold", root);
            pop.ironObj = Make("Iron", root);
            pop.silverObj = Make("Silver", root);
            pop.goldText = Make("GoldText", pop.goldObj).AddComponent<UILabel>();
            pop.ironText = Make("IronText", pop.ironObj).AddComponent<UILabel>();
            pop.silverText = Make("SilverText", pop.silverObj).AddComponent<UILabel>();
            pop.tweenPosition = root.AddComponent<TweenPosition>();
            // The position tween is disabled so it stays idle until played. UIPlayTween targets
            // the root, where that tween sits.
            pop.tweenPosition.enabled = false;
            pop.playTween = root.AddComponent<UIPlayTween>();
            pop.playTween.tweenTarget = root;
            return root;
        }

        /// The marker at the end of a dragged path: up to three rings, one a squad member.
        static GameObject TargetCircle()
        {
            var root = Make("targetCircle");
            var circle = root.AddComponent<global::TargetCircle>();
            circle.tarSprs = new PackedSprite[3];
            // Rings are named Ring1 to Ring3 and fill indices 0 to 2.
            for (int i = 0; i < 3; i++) circle.tarSprs[i] = Make("Ring" + (i + 1), root).AddComponent<PackedSprite>();
            return root;
        }

        static GameObject HealthBar()
        {
            var root = Make("HealthBar");
            var bar = root.AddComponent<HealthBar2D>();
            bar.fill = Make("Fill", root).transform;
            // The effect icons sit under "Affects", and the bar reaches them through affectMgr.
            var affects = Make("Affects", root).AddComponent<AffectMgr>();
            affects.atkIcon = Make("AtkIcon", affects.gameObject);
            affects.defIcon = Make("DefIcon", affects.gameObject);
            affects.healIcon = Make("HealIcon", affects.gameObject);
            bar.affectMgr = affects;
            // HealthText is put on the same root as HealthBar2D, which is what its GetComponent
            // call in Describe relies on.
            root.AddComponent<HealthText>().label = Make("Text", root).AddComponent<UILabel>();
            return root;
        }

        static GameObject Mine()
        {
            var root = Make("Mine");
            root.tag = "Mine";
            // Mines use layer B and tag "Mine". They carry a trigger collider and, unlike units,
            // no Rigidbody.
            root.layer = LayerMask.NameToLayer("B");
            root.AddComponent<BoxCollider>().isTrigger = true;
            root.AddComponent<global::Mine>();
            return root;
        }

        static GameObject Environment()
        {
            var root = Make("Environment_Country");
            Make("Ground_BG", root).AddComponent<EZGUI.SimpleSprite>();
            return root;
        }
    }

    /// The placeholder art of a health bar: its owner's code, side, health, state, object name and
    /// playing clip as text.
    public class HealthText : MonoBehaviour
    {
        /// <summary>
        /// The label that LateUpdate rewrites every frame.
        /// </summary>
        public UILabel label;

        void LateUpdate()
        {
            // Side A is searched first, and side B only when A has no unit using this bar. A bar
            // that no unit owns shows an empty string.
            label.text = Describe(UnitManager2D.Instance.UnitListA, "A") ?? Describe(UnitManager2D.Instance.UnitListB, "B") ?? string.Empty;
        }

        string Describe(System.Collections.Generic.List<BasicUnit> units, string side)
        {
            // The bar is fetched again on each call, for each side searched.
            HealthBar2D bar = GetComponent<HealthBar2D>();
            foreach (BasicUnit unit in units)
            {
                // Unity's overloaded != also skips units that have been destroyed but are still in
                // the list.
                if (unit != null && unit.HealthBar == bar)
                {
                    // Health and maximum health are rounded up and x is rounded to nearest. For
                    // example, 49.2 of 100 at x 119.6 reads "hp 50/100 … x 120".
                    return unit.UnitCode + " " + side + " hp " + Mathf.CeilToInt(unit.Health) + "/" + Mathf.CeilToInt(unit.MaxHealth) + " " + unit.CurState + " x " + Mathf.RoundToInt(unit.transform.position.x) + " object " + unit.name + Playing(unit);
                }
            }
            return null;
        }

        // " playing CLIP": the bone-animation clip the unit plays.
        static string Playing(BasicUnit unit)
        {
            // Only units with a BoneAnimation below them (soldiers and tanks) can show a clip;
            // aircraft return an empty string.
            BoneAnimation anim = unit.GetComponentInChildren<BoneAnimation>();
            // The first enabled animation state is taken as the clip that is playing.
            AnimationStateSM state = anim != null ? anim.Cast<AnimationStateSM>().FirstOrDefault(s => s.enabled) : null;
            return state != null ? " playing " + state.name : string.Empty;
        }
    }
}
