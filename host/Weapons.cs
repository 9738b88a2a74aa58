/*
 * Builds the shop's turret, trap and strike prefabs in code for the level scenes. Turret reads a
 * prefab name such as "MachineGun_01" as a kind and a level, gives every kind shared base
 * properties scaled by level, then lets a switch on the kind override them and attach that kind's
 * weapon script. Guns share Gun, which wires turret control to an ammunition prefab built by
 * Bullet, Shell or LaserBeam. Each level's UpgradeManager points at the next level's prefab, which
 * recursion builds first, so a chain is made from its last level backward. The two strikes skip
 * the name parsing and are built as items bought on drop.
 */
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// A turret or trap of the shop, by its prefab name ("MachineGun_00"): its properties, its
    /// targeting, its own weapon script, and the upgrade to the next level where the pool has one.
    static Properties Turret(string name)
    {
        // The strikes carry no level suffix, so they are matched before the name is split; any
        // other name must end in an underscore and an integer, or Substring or int.Parse throws.
        if (name == "RocketStrike") return RocketStrike();
        if (name == "NukeStrike") return NukeStrike();
        string kind = name.Substring(0, name.LastIndexOf('_'));
        // For "MachineGun_01" this gives kind "MachineGun", level 1 and next "MachineGun_02"; the
        // "00" format keeps at least two digits, so level 9 leads to "_10".
        int level = int.Parse(name.Substring(name.LastIndexOf('_') + 1));
        string nextName = kind + "_" + (level + 1).ToString("00");
        // The next level is built before this one so its Properties can be captured in the prefab
        // below; the recursion stops at the first name missing from Assets.GunNames, and the level
        // before it gets a null upgrade.
        Properties next = Assets.GunNames.Contains(nextName) ? Turret(nextName) : null;
        return Engine.Prefab(() =>
        {
            GameObject t = new GameObject(name).Tagged("Defender");
            t.layer = Layer("Defenders");
            t.With<BoxCollider>(b => { b.center = new Vector3(0, 0.5f, 0); b.size = new Vector3(1.5f, 1, 1.5f); });
            t.At("move_helper").transform.localPosition = new Vector3(0, 1, 0);
            t.At("move_helper/Barrel").transform.localPosition = new Vector3(0, 0.2f, 0.8f);
            t.At("move_helper/Model").With<MeshRenderer>();
            // The clip set here is read back by the LandMine case through t.audio, so the
            // AudioSource has to be added before the switch runs.
            t.With<AudioSource>(a => a.clip = new AudioClip { name = kind });
            t.With<EventSource>(e => e.tags = new[] { "Turret", kind });
            Properties p = t.With<Properties>(x =>
            {
                // Base values for a level L are price 80 + 60L and damage 14(1 + 0.25L), so level
                // 2 costs 200 and deals 21; the cases below add to the price or replace these
                // values.
                x.price = 80 + 60 * level;
                x.range = 6;
                x.damage = 14 * (1 + 0.25f * level);
                x.reloadTime = 0.5f;
                // Turrets count toward the turret limit; the two traps flip both flags so they
                // count toward the traps limit instead.
                x.CountTowardLimit = true;
                x.CountTowardTrapsLimit = false;
                x.placingType = PlacementType.Attack;
            });
            // A kind with no case here keeps the base values and gets no weapon script, only the
            // upgrade link at the end.
            switch (kind)
            {
                case "MachineGun":
                    Gun(t, 40, Bullet(kind + "Bullet"));
                    break;
                case "GrenadeGun":
                    p.price += 40;
                    p.range = 7;
                    // A flat value that replaces the level-scaled base, so every grenade gun level
                    // deals 30.
                    p.damage = 30;
                    p.reloadTime = 1.2f;
                    Gun(t, 25, Shell());
                    break;
                case "LaserGun":
                    p.price += 60;
                    p.damage = 20;
                    p.reloadTime = 1f;
                    p.hint = "The laser burns every zombie along its beam.";
                    // The beam gets an infinite muzzle speed, where the other guns get finite
                    // ones.
                    Gun(t, float.PositiveInfinity, LaserBeam());
                    break;
                case "TeslaGun":
                    p.price += 80;
                    p.damage = 30;
                    t.At("Source").transform.localPosition = new Vector3(0, 2, 0);
                    t.With<Targeting>();
                    t.With<TeslaGunControl>(c =>
                    {
                        // Level 0 reaches 2 targets and level 3 reaches 5; the damage curve rises
                        // linearly from 1 at 0 to 2 at 2.
                        c.maxTargets = 2 + level;
                        c.sourceName = "Source";
                        c.damageCurve = AnimationCurve.Linear(0, 1, 2, 2);
                        c.lightning = Lightning();
                    });
                    break;
                case "Hammer":
                    p.range = 3;
                    p.damage = 60;
                    p.reloadTime = 1.5f;
                    p.hint = "The hammer crushes the zombies right beside it.";
                    t.At("move_helper/Model").Anim("hit");
                    t.With<Targeting>();
                    t.With<TargetClosestToGoal>();
                    t.With<HammerControl>(h => { h.hitFrame = 3; h.hitTime = 0.1f; h.reloadDelay = 0.2f; h.releaseSfx = new AudioClip(); h.loadSfx = new AudioClip(); });
                    break;
                case "SnareTrap":
                    p.price = 40;
                    p.range = 1.5f;
                    p.damage = 20;
                    p.CountTowardLimit = false;
                    p.CountTowardTrapsLimit = true;
                    // Both traps use OnPath placement and the traps limit, where turrets use
                    // Attack placement.
                    p.placingType = PlacementType.OnPath;
                    p.hint = "Set the snare trap on the path: it holds the first zombie that steps in.";
                    t.At("move_helper/Model").With<Animation>(a => { a.playAutomatically = false; a.clip = Build.Clip("snap", 0.3f); a.clips = new[] { a.clip }; });
                    t.With<Targeting>();
                    t.With<SnareTrap>(s =>
                    {
                        s.applyDamageTime = 0.2f;
                        s.holdTime = 2f;
                        // The stun stars prefab is built inline and handed over as its Recycling
                        // component, with destroyOnLoad set.
                        s.stunStars = Engine.Prefab(() => { GameObject st = new GameObject("StunStars"); st.With<AudioSource>(); return st.With<Recycling>(r => r.destroyOnLoad = true).gameObject; }).GetComponent<Recycling>();
                    });
                    break;
                case "RicochetGun":
                    p.price += 50;
                    p.hint = "The ricochet's shot bounces from one zombie to the next.";
                    // The mask sets the bits of the Attackers and Airborne layers; shift binds
                    // tighter than |, so both layers are included.
                    Gun(t, 30, Bullet("RicochetShot", b => b.With<RicochetBehaviour>(r => { r.maxTargets = 3; r.nextTargetRange = 5; r.targetLayer = 1 << Layer("Attackers") | 1 << Layer("Airborne"); })));
                    break;
                case "FreezerGun":
                    p.price += 20;
                    p.damage = 5;
                    p.reloadTime = 0.8f;
                    p.hint = "The freezer's glue slows a zombie down; its next shot picks another.";
                    t.With<TargetClosestToGoalWithoutGlue>();
                    Gun(t, 25, Bullet("Glue", b => b.With<GlueBehaviour>(g => { g.strength = 0.5; g.timeout = 3; })));
                    break;
                case "StarGun":
                    p.price += 100;
                    p.damage = 25;
                    p.reloadTime = 1f;
                    Gun(t, 30, Bullet("Star", b =>
                    {
                        b.With<Explosives>(e => { e.targetLayer = 1 << Layer("Attackers") | 1 << Layer("Airborne"); e.damageCurve = AnimationCurve.Linear(0, 1, 3, 1); });
                        b.With<ReturnToPoolOnCollision>();
                    }));
                    break;
                case "LandMine":
                    p.price = 60;
                    p.range = 1.5f;
                    p.damage = 50;
                    p.reloadTime = 1f;
                    p.CountTowardLimit = false;
                    p.CountTowardTrapsLimit = true;
                    p.placingType = PlacementType.OnPath;
                    t.With<Targeting>();
                    // The mine's only random clip is the one its AudioSource was given above,
                    // named after the kind.
                    t.With<RandomSfx>(r => r.clips = new[] { t.audio.clip });
                    t.With<FlameThrower>(f =>
                    {
                        f.explosionRange = 2.5f;
                        f.targetLayer = 1 << Layer("Attackers");
                        // The children Charge0, Charge1 and Charge2 become the three charge
                        // points, in that order.
                        f.charges = Enumerable.Range(0, 3).Select(c => t.At("Charge" + c).transform).ToArray();
                    });
                    break;
                case "Farm":
                    p.range = 0;
                    p.hint = "The farm grows coins after every wave.";
                    t.At("Source").transform.localPosition = new Vector3(0, 1.5f, 0);
                    t.At("move_helper/Model").Anim("idle", "farm_coins");
                    t.With<FarmBehaviour>(f => { f.earn = 10; f.waveBonus = 2; f.coin = CoinPrefab; });
                    break;
            }
            // For the last level of a chain next is null.
            t.With<UpgradeManager>(u => { u.nextLevel = next; u.SellFactor = 0.8f; });
            return t;
        }).GetComponent<Properties>();
    }

    /// The rocket strike: bought by a tap on the ground, where its first rocket lands; the player's
    /// taps aim the rest (GuiAirStrikeGameplay).
    static Properties RocketStrike()
    {
        return Engine.Prefab(() =>
        {
            GameObject r = new GameObject("RocketStrike");
            // The strike script is added by its type name and its amount set to 5; the same
            // component becomes hudOwner below.
            MonoBehaviour strike = ((MonoBehaviour)r.AddComponent("RocketStrike")).Set("amount", 5);
            r.With<BuyOnDropProperties>(p =>
            {
                p.price = 150;
                p.damage = 60;
                // Both strikes are set up with Ref placement and a drag icon in place of the
                // turret setup.
                p.placingType = PlacementType.Ref;
                p.DragIcon = "AirStrikeDrag";
                p.hudOwner = strike;
            });
            return r;
        }).GetComponent<Properties>();
    }

    /// The nuke: bought by a tap on the ground, it falls from the sky onto that point and then hurts
    /// every attacker on the level.
    static Properties NukeStrike()
    {
        return Engine.Prefab(() =>
        {
            GameObject n = new GameObject("NukeStrike");
            n.transform.rotation = Quaternion.Euler(-90, 0, 0);
            n.With<NukeBehaviour>(b => { b.FallTime = 2; b.Velocity = 20; });
            n.With<NukeBuyOnDrop>(p =>
            {
                p.price = 300;
                p.damage = 10000;
                p.placingType = PlacementType.Ref;
                p.DragIcon = "NukeDrag";
            });
            return n;
        }).GetComponent<Properties>();
    }

    /// A rocket of the air strike: it flies from the launch point to its target and bursts there.
    static Transform Rocket()
    {
        return Engine.Prefab(() =>
        {
            GameObject r = new GameObject("Rocket");
            r.With<RocketBehaviour>(b => b.TargetingCrosshair = Engine.Prefab(() => new GameObject("Crosshair")).transform);
            r.With<Explosives>(e => { e.targetLayer = 1 << Layer("Attackers"); e.damage = 60; });
            return r;
        }).transform;
    }

    /// A gun that turns towards its target and fires its ammunition at it.
    static void Gun(GameObject t, float muzzleSpeed, KineticBehaviour ammunition)
    {
        // Every gun gets a shot clip, which is also the default clip, and a reload clip;
        // playAutomatically is off, so neither starts on its own.
        t.At("move_helper/Model").With<Animation>(a =>
        {
            a.playAutomatically = false;
            a.clip = Build.Clip("shot", 0.2f);
            a.clips = new[] { a.clip, Build.Clip("reload", 0.3f) };
        });
        t.With<TurretControl>(c => { c.muzzleSpeed = muzzleSpeed; c.ammunition = ammunition; });
        t.With<TargetClosestToGoal>();
    }

    /// The cannon's shell: it flies in an arc and bursts where it lands, hurting every attacker near.
    static KineticBehaviour Shell()
    {
        return Engine.Prefab(() =>
        {
            GameObject b = Bullet("GrenadeShell").gameObject;
            // An acceleration of -20 on y pulls the shell down, which gives its arc.
            b.With<KineticBehaviour>(k => k.acceleration = new Vector3(0, -20, 0));
            b.With<Explosives>(e =>
            {
                e.targetLayer = 1 << Layer("Attackers") | 1 << Layer("Obstacles");
                // The damage factor falls from 1 at distance 0 to 0.5 at distance 3.
                e.damageCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(3, 0.5f));
            });
            return b;
        }).GetComponent<KineticBehaviour>();
    }

    /// The laser's beam: it burns every attacker along its length at once.
    static KineticBehaviour LaserBeam()
    {
        return Engine.Prefab(() =>
        {
            GameObject b = new GameObject("LaserBeam");
            // The beam is stretched to 8 units along z.
            b.transform.localScale = new Vector3(1, 1, 8);
            b.With<KineticBehaviour>();
            b.With<LaserBeam>(l => { l.targetLayer = 1 << Layer("Attackers"); l.blockingLayer = 1 << Layer("Obstacles"); l.rayLevel = 0.9f; });
            b.Anim("beam");
            b.With<AutoDestruct>(a => a.audioClipEnd = false);
            return b.With<Recycling>(r => r.destroyOnLoad = true).gameObject;
        }).GetComponent<KineticBehaviour>();
    }

    /// The tesla gun's arc, drawn by a line that follows its target.
    static LightningBolt Lightning()
    {
        return Engine.Prefab(() =>
        {
            GameObject l = new GameObject("Lightning");
            l.With<LineRenderer>();
            l.With<LightningBoltFXBehaviour>(f => f.SegmentsCount = 4);
            // A pale blue, fully opaque colour for the bolt.
            return l.With<LightningBolt>(b => b.color = new Color(0.6f, 0.8f, 1f, 1f)).gameObject;
        }).GetComponent<LightningBolt>();
    }
}
