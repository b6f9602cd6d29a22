// The battle scene, build indexes 1-25: two castles 200 units apart on the ground, each side's magician's
// catapult, gunner's catapult and cannon, the UI, the managers and the background battle. In 1-20 the right side
// is the computer's (layer 15); in 21-25 two players share the screen. Levels 1 and 2 also hold the instruction.
using System;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;  // the scene helpers (this class's own Build hides their name)

/// <summary>
/// Builds one battle level into the current scene by creating every object directly in code; the
/// static fields below carry the shared prefabs from SharedPrefabs to the per-side builders during
/// a single Build call.
/// </summary>
public static class BattleScene
{
    // Prefabs that both sides use, built first.
    static GameObject[] marks, marks2;
    /// <summary>
    /// Filled by SharedPrefabs. GunnerCatapult, Cannon, Asteroid and Spots read them, so they must
    /// be set before any side is built; being static, each Build call overwrites them.
    /// </summary>
    static GameObject magikAsteroid, magikPuff, shell, fireShell, cannonShell, blowShell;

    public static void Build(int level)
    {
        // Level 20 still gives a computer opponent; levels 21 to 25 give two human players.
        bool twoPlayers = level > 20;
        Host.ground = -10;
        // Must run before the side loop and before Asteroid, which hand these prefabs to their
        // scripts.
        SharedPrefabs();

        GameObject back = Make.Obj("BackSoundManager", null, 0, 0, typeof(AudioSource));
        back.GetComponent<AudioSource>().clip = Make.Clip("battle theme");
        back.GetComponent<AudioSource>().loop = true;
        // The BackSoundManager is given the AudioSource on its own object, the one that holds the
        // looping battle theme.
        back.AddComponent<BackSoundManager>().myAudio = back.GetComponent<AudioSource>();

        GameObject cam = Make.Obj("Main Camera", null, -75, 30, typeof(Camera), typeof(FollowCam), typeof(DrawRenderer));
        cam.tag = "MainCamera";
        // Obj places objects at z = 0, so the camera is moved back to z = -10 to sit in front of
        // the sprites and see them.
        cam.transform.position = new Vector3(-75, 30, -10);
        // An orthographic size of 50 shows 100 world units from top to bottom, centred on the left
        // magic catapult at x = -75.
        cam.GetComponent<Camera>().orthographicSize = 50;
        // The Bottom point sits 5 units below the ground height of -10 set above.
        cam.GetComponent<FollowCam>().Bottom = Make.Obj("Bottom", null, 0, -15).transform;

        BackgroundBattle();
        for (int i = 0; i < 2; i++)
        {
            // For i = 0 the left side is always human. For i = 1, level 5 gives ai = true and
            // level 22 gives ai = false.
            bool left = i == 0, ai = !left && !twoPlayers;
            Castle(left);
            MagicCatapult(left, ai);
            GunnerCatapult(left, ai);
            Cannon(left, ai);
        }

        // Only the left asteroid is placed in the scene, at the left magic catapult's centre (-75,
        // -1). Both kinds also go to the Resetter as prefabs, along with AstPos and AstPos2 at the
        // two catapult centres.
        Asteroid("Asteroid", true, -75, -1);
        // The second argument is true only on levels 1 and 2, which also get the instruction.
        Ui(twoPlayers, level <= 2);

        // This object is not played itself; it becomes a prefab template that SoundManager
        // receives as AudioSourse.
        GameObject source = Make.Prefab(Make.Obj("AudioSourse", null, 0, 0, typeof(AudioSource)));
        SoundManager sound = Make.Obj("SoundManager", null, 0, 0).AddComponent<SoundManager>();
        sound.AudioSourse = source;
        // Builds one single-clip list per SoundType name, each clip named after that name.
        // Enum.GetNames sorts the names by their underlying values, so list i belongs to the
        // constant with the i-th smallest value.
        sound.clipsByTypeAS = Array.ConvertAll(Enum.GetNames(typeof(SoundType)),
            n => new MyAudioList { list = { new MyAudioClip { audioClip = Make.Clip(n) } } });

        // Placed at (40, 40) with a 400 by 300 box, so the trigger spans x from -160 to 240 and y
        // from -110 to 190. Both castles (±100) and the background corners fall inside it.
        GameObject resetter = Make.Obj("Resetter", null, 40, 40, typeof(BoxCollider2D));
        resetter.GetComponent<BoxCollider2D>().isTrigger = true;  // the arena: what leaves it is destroyed
        resetter.GetComponent<BoxCollider2D>().size = new Vector2(400, 300);
        // The AI manager shares the arena object with the Resetter, with both its catapult and
        // cannon switches on.
        AIShootingManager brain = resetter.AddComponent<AIShootingManager>();
        brain.Cata = true;
        brain.Cannon = true;
        Resetter reset = resetter.AddComponent<Resetter>();
        // Asteroid builds scene objects at the origin; Prefab turns them into assets, so these two
        // are templates and not the playable asteroid placed earlier.
        reset.asteroidPerfab = Make.Prefab(Asteroid("Asteroid", true, 0, 0));
        reset.asteroidPerfab2 = Make.Prefab(Asteroid("Asteroid", false, 0, 0));
        reset.astPos = Make.Obj("AstPos", null, -75, -1);
        reset.astPos2 = Make.Obj("AstPos2", null, 75, -1);
        // The cannon scripts read CataReeseter.Instance and Resetter.Instance in Start, so both
        // objects are created here in Build, before those Start calls run.
        Make.Obj("CataReeseter", null, 0, 0, typeof(CataReeseter));

        // Scripts awake in creation order: Instruct's Awake needs Singleton.instance.
        GameObject score = Make.Obj("Score", null, 0, 0, typeof(RectTransform), typeof(Text), typeof(SceneScore));
        // The Score object becomes a prefab and is given to the Singleton, which is created before
        // Instruction so that Instruct can find Singleton.instance.
        Make.Obj("Singleton", null, 0, 0).AddComponent<Singleton>().scoreViev = Make.Prefab(score);

        // Runs last because Instruction looks up the left cataFront by name, and that object
        // exists only after MagicCatapult has run.
        if (level <= 2) Instruction(level);
    }

    /// <summary>
    /// Builds the objects both sides share. Each one is finished with all its children and
    /// components before it is turned into a prefab.
    /// </summary>
    static void SharedPrefabs()
    {
        // Two mark prefabs per side: tagged mark for the left and mark2 for the right.
        marks = new[] { Mark("Mark", "mark"), Mark("Mark (1)", "mark") };
        marks2 = new[] { Mark("Mark2", "mark2"), Mark("Mark2 (1)", "mark2") };
        magikAsteroid = Make.Prefab(Projectile("MagikAsteroid", 1f, 20));
        magikPuff = Make.Prefab(Art("MagikPuff", null, 0, 0, typeof(Animator)));

        shell = Projectile("Shell", 0.8f, 30);
        // Spots reads marks and marks2, so it has to run after the two lines above.
        Spots(shell);
        fireShell = Projectile("FireShell", 0.8f, 30);
        Spots(fireShell);
        Birning birning = fireShell.AddComponent<Birning>();
        birning.FlyFire = Art("FlyFire", fireShell, 0, 0, typeof(Animator));
        birning.GroundFire = Art("GroundFire", fireShell, 0, 0, typeof(Animator));
        // The shell starts with its flying fire shown and its ground fire hidden.
        birning.GroundFire.SetActive(false);
        cannonShell = Projectile("CannonShell", 0.6f, 40);
        cannonShell.AddComponent<Puffer>().PuffHit = Make.Prefab(Art("PuffHit", null, 0, 0, typeof(SelfDestract)));  // a puff where it hits fast
        blowShell = Projectile("BlowShell", 0.7f, 40, typeof(AudioSource));
        Art("Explosion", blowShell, 0, 0, typeof(Animator));  // child 0: Blow's animation
        blowShell.AddComponent<Blow>().clip = Make.Clip("explosion");
        // The four shells stay scene objects until all their parts are added, and only then become
        // prefabs.
        foreach (GameObject p in new[] { shell, fireShell, cannonShell, blowShell }) Make.Prefab(p);
    }

    // ---- the two sides ----

    static void Castle(bool left)
    {
        // The castles stand at x = ±100, 200 units apart. front is +1 on the left and -1 on the
        // right, pointing toward the enemy, so cx + 13 * front is -87 on the left and 87 on the
        // right.
        float cx = left ? -100 : 100, front = left ? 1 : -1;
        GameObject castle = Make.Obj(left ? "Castle1" : "Castle2", null, cx, 0);
        castle.tag = left ? "fortress1" : "fortress2";

        // The ground slab is 30 by 1, centred at y = -9.5, so its top is at -9 and it spans cx ±
        // 15. It is kinematic and shares layer 8 or 9 with its castle's blocks.
        GameObject ground = Art("Ground", castle, cx, -9.5f);
        ground.layer = left ? 8 : 9;
        Body(ground, 50, true);
        Box(ground, 30, 1);
        NoOneLiveForever floor = ground.AddComponent<NoOneLiveForever>();
        floor.helth = 40;
        floor.particles = Particles(ground);

        // Two towers at cx ± 8. Each has three 4 by 4 rocks centred at y = -7, -3 and 1; the
        // bottom rock spans -9 to -5 and rests on the slab's top. A 4 by 2 rock at y = 6 caps each
        // tower.
        foreach (float dx in new[] { -8f, 8f })
        {
            // Block takes x, y, width, height, hitPoints and mass in that order, so each of these
            // rocks has 8 hit points and mass 4.
            for (int row = 0; row < 3; row++) Block("Rock", castle, left, cx + dx, -7 + 4 * row, 4, 4, 8, 4).Rock = true;
            Block("Rock", castle, left, cx + dx, 6, 4, 2, 6, 3).Rock = true;
        }
        // A beam 20 units wide spans cx - 10 to cx + 10, resting across both towers, whose rocks
        // reach out to ±10.
        Block("Wood", castle, left, cx, 3.5f, 20, 1, 4, 2);
        // A short plank toward the back of the castle: x = -103 on the left, 103 on the right. It
        // spans y from -4.5 to -3.5.
        Block("Wood", castle, left, cx - 3 * front, -4, 6, 1, 3, 1.5f);
        // Three 2 by 2 items on the floor at y = -8, spanning -9 to -7. Staff marks each one and
        // passes it back so its own flag can be set.
        Staff(Block("Chest", castle, left, cx - 4, -8, 2, 2, 2, 1)).Chest = true;
        Staff(Block("Box", castle, left, cx + 4, -8, 2, 2, 2, 1)).Box = true;
        Staff(Block("Borrow", castle, left, cx + 1, -8, 2, 2, 2, 1)).Borrow = true;
        // The powder barrel stands at the castle's front edge and is the only block given canBlow.
        TargetDamage barrel = Block("PowderBarrel", castle, left, cx + 13 * front, -8, 2, 2, 2, 1);
        barrel.canBlow = true;
        barrel.gameObject.AddComponent<Animator>();

        // The soldier's 1.5 by 3 box, centred at y = -2, spans -3.5 to -0.5, just on top of the
        // rear plank at the same x.
        GameObject bot = Art("Bot", castle, cx - 3 * front, -2);
        bot.tag = "Bot";
        bot.layer = left ? 8 : 9;
        Body(bot, 1, false);
        Box(bot, 1.5f, 3);
        Parts(bot, 6);  // child 5: the sprite that shows the damage
        TargetDamage soldier = bot.AddComponent<TargetDamage>();
        soldier.hitPoints = 2;
        soldier.damagedSprite = Make.Sprites("Bot hurt");
        // Each soldier carries a doll prefab (tag crushedForGood or crushedForGood2, layer 16, 3
        // hit points) rather than a doll in the scene.
        soldier.doll = Make.Prefab(Doll("BotDoll", null, 0, 0, left ? "crushedForGood" : "crushedForGood2", 16, 3));

        // The king is a doll in the scene at y = 6, between the capping rocks, on layer 19 or 20
        // with 6 hit points.
        GameObject king = Doll(left ? "King" : "King2", castle, cx, 6, left ? "royalCrushed" : "royalCrushed2", left ? 19 : 20, 6);
        king.AddComponent<AudioSource>();
        king.AddComponent<KingFightingSound>().clips = Make.Clips("king fights", "king fights again");

        // Only the right castle gets the walking target.
        if (left) return;
        GameObject target = Art("Target", castle, cx + 4, 7, typeof(Animator));  // walks to and fro on the roof
        target.layer = 9;
        Body(target, 1, false);
        // Parts returns the six children in creation order, so parts[0] and parts[5] are the first
        // and last; parts[5] is 1.5 units above the target.
        GameObject[] parts = Parts(target, 6);
        parts[0].layer = parts[5].layer = 9;  // its colliders, on the castle's layer
        Box(parts[0], 1, 2);
        Circle(parts[5], 0.8f);
        TargetDamage walker = target.AddComponent<TargetDamage>();
        walker.hitPoints = 3;
        walker.damagedSprite = Make.Sprites("Target hurt");
        Walking walking = target.AddComponent<Walking>();
        // For the right castle the target walks between x = 94 and 106 at roof height.
        walking.leftMark = Make.Obj("LeftMark", castle, cx - 6, 7);
        walking.rightMark = Make.Obj("RightMark", castle, cx + 6, 7);
    }

    static void MagicCatapult(bool left, bool ai)
    {
        // The magic catapults stand at x = ±75. front plays the same role as in Castle.
        float x = left ? -75 : 75, front = left ? 1 : -1;
        GameObject centre = Make.Obj(left ? "CatapultTransform1" : "CatapultTransform2", null, x, -1);
        Body(centre, 1, true);
        GameObject strings = Make.Obj(left ? "cataFront" : "cataFront2", centre, x, -1, typeof(LineRenderer));
        strings.tag = strings.name;
        // cataFront carries its own name as its tag. The left one is named "cataFront", which
        // Instruction looks up.
        Body(strings, 1, true);  // the right asteroid's spring holds on to it
        Make.Obj("StringFront", strings, x + front, -1, typeof(LineRenderer));

        GameObject frame = Art(left ? "CatapultFrontSprite" : "CatapultFrontSprite2", null, x + front, -5);
        // The left frame gets Mana and the right gets Mana2; only the right one takes aim
        // settings.
        if (left) frame.AddComponent<Mana>();
        else
        {
            frame.AddComponent<Mana2>();
            // Layer 15 is set only when the computer plays the right side; in two-player levels
            // the frame stays on layer 0.
            frame.layer = ai ? 15 : 0;
            RandomFire aim = frame.AddComponent<RandomFire>();  // pull points whose shots land on the left castle
            // Pull points run from x = 75.6 to 76, just behind the right centre at 75. They are
            // 0.5 to 0.9 units below its y of -1.
            aim.minX = x + 0.6f;
            aim.maxX = x + 1f;
            aim.minY = -1.9f;
            aim.maxY = -1.5f;
        }
        // The magician stands 5 units behind the frame's centre: -80 on the left, 80 on the right.
        // Its crystal is a child 4 units higher.
        GameObject magician = Art(left ? "Magician" : "Magician2", null, x - 5 * front, -6, typeof(Animator));
        Art(left ? "Crystal" : "Crystal2", magician, x - 5 * front, -2, typeof(ColorScript));
    }

    static GameObject Asteroid(string name, bool left, float x, float y)
    {
        // Builds one asteroid with a spring, sound and a 1.5-radius circle. The bool picks the
        // left or right dragging script and the mark set.
        GameObject asteroid = Art(name, null, x, y, typeof(SpringJoint2D), typeof(AudioSource));
        asteroid.tag = "Damager";
        Body(asteroid, 40, true);  // heavy: damage is momentum / 500
        Circle(asteroid, 1.5f);
        AudioClip[] clips = Make.Clips("magic stretch", "magic launch", "magic split");
        // The three sprites are handed out in order: tool[0] to Onsp, tool[1] to Offsp and tool[2]
        // to OffSimpleSp.
        Sprite[] tool = Make.Sprites("spell on", "spell off", "spell none");
        if (left)
        {
            ProjectileDragging drag = asteroid.AddComponent<ProjectileDragging>();
            drag.magikPuff = magikPuff;
            drag.astClone = magikAsteroid;
            drag.point = marks;
            drag.clips = clips;
            drag.Onsp = tool[0];
            drag.Offsp = tool[1];
            drag.OffSimpleSp = tool[2];
        }
        else
        {
            // The right script's puff field is MagicPuff, where the left one's is magikPuff; both
            // receive the same shared puff prefab.
            ProjectileDragging2 drag = asteroid.AddComponent<ProjectileDragging2>();
            drag.MagicPuff = magikPuff;
            drag.astClone = magikAsteroid;
            drag.point = marks2;
            drag.clips = clips;
            drag.Onsp = tool[0];
            drag.Offsp = tool[1];
            drag.OffSimpleSp = tool[2];
        }
        return asteroid;
    }

    static void GunnerCatapult(bool left, bool ai)
    {
        // At x = ±84 the gunner's catapult stands just in front of the castle slab, which ends at
        // ±85.
        float x = left ? -84 : 84, y = -7, front = left ? 1 : -1;
        GameObject cata = Art(left ? "Catapult_SU1" : "Catapult_SU2_2", null, x, y, typeof(AudioSource));
        // As with the other weapons, layer 15 marks the computer's piece, and 0 a human's.
        cata.layer = ai ? 15 : 0;
        Circle(cata, 3);
        // Units.right is true for the right side's piece.
        cata.AddComponent<Units>().right = !left;
        Make.Obj("LaunchPoint2", cata, x - 4 * front, y - 4);  // shots leave opposite to it
        GameObject basket = Art("Basket", cata, x, y + 2);
        GameObject model = Art("Model", basket, x, y + 3);
        GameObject fire = Art("Fire", basket, x, y + 3, typeof(Animator));
        fire.SetActive(false);
        GameObject ammo = Make.Obj("SlingShotAmmo", cata, x - 3 * front, y - 2);
        SlingShotAmmo shells = ammo.AddComponent<SlingShotAmmo>();
        // Bullets holds Birn first and Normal second. Holder puts row 0 (2 burning shells) on top
        // and row 1 (4 normal shells) one unit lower.
        shells.Bullets = new[] { Holder("Birn", ammo, 2, 0), Holder("Normal", ammo, 4, 1) };
        GameObject gunner = Art(left ? "Gunner" : "EnGunner", null, x - 3 * front, y, typeof(Animator));
        AudioClip[] clips = Make.Clips("stretch", "loading", "fire on", "throw");
        Sprite[] tool = Make.Sprites("fire on", "fire off", "fire none");
        if (left)
        {
            SlingShot sling = cata.AddComponent<SlingShot>();
            sling.prefabProgectaile = shell;
            sling.fireAmmo = fireShell;
            // Only the left sling is given the gunner object; the right one gets the same parts
            // minus that.
            sling.gunner1 = gunner;
            sling.baket = basket;
            sling.model = model;
            sling.Fire = fire;
            sling.ammoManager = shells;
            sling.clips = clips;
            sling.Onsp = tool[0];
            sling.Offsp = tool[1];
            sling.OffSimpleSp = tool[2];
        }
        else
        {
            SlingShot2 sling = cata.AddComponent<SlingShot2>();
            sling.prefabProgectaile = shell;
            sling.fireAmmo = fireShell;
            sling.baket = basket;
            sling.model = model;
            sling.Fire = fire;
            sling.ammoManager = shells;
            sling.clips = clips;
            sling.Onsp = tool[0];
            sling.Offsp = tool[1];
            sling.OffSimpleSp = tool[2];
            sling.min = 28;  // the computer's angles: shots of 140 to 210 units
            sling.max = 40;
        }
    }

    static void Cannon(bool left, bool ai)
    {
        // The cannons stand at x = ±66, the weapon nearest the middle. The left one uses the
        // sprite Cannon2 and the Cannon2Shooting script.
        float x = left ? -66 : 66, y = -8, front = left ? 1 : -1;
        GameObject cannon = Art(left ? "Cannon2" : "Cannon", null, x, y);
        cannon.layer = ai ? 15 : 0;
        Circle(cannon, 2.5f);
        cannon.AddComponent<Units>().right = !left;
        GameObject barrel = Art("Barrel", cannon, x, y + 1);
        // The barrel starts at 45 degrees (up and right) on the left and 135 degrees (up and left)
        // on the right. Its right vector is the firing direction.
        barrel.transform.rotation = Quaternion.Euler(0, 0, left ? 45 : 135);
        // The muzzle sits at (2 * front, 2) from the barrel, along its starting angle. As the
        // barrel's child it swings with the barrel when it turns.
        Transform muzzle = Make.Obj("Muzzle", barrel, x + 2 * front, y + 3).transform;
        GameObject ammo = Make.Obj("Canno2Ammo", cannon, x - 3 * front, y - 1);
        Canno2Ammo shells = ammo.AddComponent<Canno2Ammo>();
        // Two explosive shells in row 0 and three normal shells in row 1, five shots in all.
        shells.Bullets = new[] { Holder("Blow", ammo, 2, 0), Holder("Normal", ammo, 3, 1) };
        if (left)
        {
            Cannon2Shooting gun = cannon.AddComponent<Cannon2Shooting>();
            gun.barrel = barrel;
            gun.muzzle = muzzle;
            gun.shellPrefab = cannonShell;
            gun.blowShellPrefab = blowShell;
            gun.ammoManager = shells;
            gun.shellSpeed = 42;  // 45 degrees: 180 units
        }
        else
        {
            CannonShooting gun = cannon.AddComponent<CannonShooting>();
            gun.barrel = barrel;
            gun.muzzle = muzzle;
            gun.shellPrefab = cannonShell;
            gun.blowShellPrefab = blowShell;
            gun.ammoManager = shells;
            gun.shellSpeed = 42;  // 120-160 degrees: 115 to 180 units
        }
    }

    // ---- the background battle ----

    static void BackgroundBattle()
    {
        // The fight manager, the pool and the parallax controller share one object, and the pool
        // is handed to the fight manager at the end.
        GameObject battle = Make.Obj("CombatManager", null, 0, 0);
        CombatManager combat = battle.AddComponent<CombatManager>();
        CombatPoolManager pool = battle.AddComponent<CombatPoolManager>();
        BackgroundCameraController parallax = battle.AddComponent<BackgroundCameraController>();
        parallax.cameraSize = 160;
        pool.RightUnitsPerfabs = new[] { Infantry("Swordsman2"), Infantry("Spearman2") };
        pool.LeftUnitsPerfabs = new[] { Infantry("Swordsman"), Infantry("Spearman") };
        pool.RightUnitsStorage = Make.Obj("RightUnits", battle, 0, 0).transform;
        pool.LeftUnitsStorage = Make.Obj("LeftUnits", battle, 0, 0).transform;

        // These arrays and the ones below have one entry per background layer, indexed the same
        // way: i = 0 is the front layer.
        combat.BackgroundLayers = new Transform[2];
        combat.LeftCorner = new Transform[2];
        combat.RightCorner = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // Both layers are centred at x = 32.5. Layer 0 at y = 12 has corners at -92.5 and
            // 157.5; layer 1 at y = 18 has corners at -67.5 and 132.5.
            float y = 12 + 6 * i, half = 125 - 25 * i;
            GameObject layer = Art("BackgroundLayer" + i, battle, 32.5f, y);
            combat.BackgroundLayers[i] = layer.transform;
            combat.LeftCorner[i] = Make.Obj("LeftCorner", layer, 32.5f - half, y).transform;
            combat.RightCorner[i] = Make.Obj("RightCorner", layer, 32.5f + half, y).transform;
        }
        // The game corners at -115 and 180 also centre on x = 32.5.
        combat.GameLeftCornerTransform = Make.Obj("GameLeftCorner", battle, -115, 0).transform;
        combat.GameRightCornerTransform = Make.Obj("GameRightCorner", battle, 180, 0).transform;
        // The front layer's units are drawn at 0.6 and the back layer's at 0.4.
        combat.Scales = new[] { 0.6f, 0.4f };
        combat.OffsetBetweenPlanesY = new[] { 0f, 3f };
        combat.CombatDistribution = new[] { 0, 1 };
        combat.asd = new[] { 0.5f, 0f };
        combat.spawnEvery = 4;
        combat.fightCheckerUpdateTime = 0.02f;  // often enough that no pair walks through the other
        combat.cornerUpdateTime = 1;
        combat.PoolManager = pool;
    }

    /// <summary>
    /// Each unit is built as an Animator sprite, set up, then turned into a prefab. Its Infantry
    /// script drives the Animator on its own object.
    /// </summary>
    static GameObject Infantry(string name)
    {
        GameObject man = Art(name, null, 0, 0, typeof(Animator));
        Infantry unit = man.AddComponent<Infantry>();
        unit.CombatAnimator = man.GetComponent<Animator>();
        unit.NormalMovingSpeed = 20;
        unit.MaxHealthPoints = 10;
        unit.AttackDamage = 3;
        unit.AttackCooldown = 1.2f;
        unit.AttackCooldownOffset = 0.3f;
        unit.AttackTypesNumber = 2;
        return Make.Prefab(man);
    }

    // ---- the UI ----

    static void Ui(bool twoPlayers, bool instruction)
    {
        // UI positions are pixels on a 1280-wide layout, as WeaponButton's x / 1280 shows; the
        // canvas centre is (640, 360).
        GameObject canvas = Make.Obj("Canvas", null, 640, 360, typeof(RectTransform));
        GameObject pauseMenu = Img("PauseMenu", canvas, 160, 360);
        ((RectTransform)pauseMenu.transform).anchorMax = new Vector2(0.25f, 1);  // the left quarter of the screen
        Img("Mute", pauseMenu, 160, 460);
        Img("Mute (1)", pauseMenu, 160, 360);
        Img("Pause", canvas, 1240, 680);
        if (instruction) Img("Button (2)", canvas, 1180, 60);  // skips the instruction
        GameObject shadow = Img("Shadow", canvas, 640, 360);
        // The shadow starts hidden and is handed to Gui below.
        shadow.SetActive(false);

        Gui gui = Make.Obj("Gui", null, 0, 0).AddComponent<Gui>();
        gui.secondPlayer = twoPlayers;
        gui.style = new GUIStyle();
        // The star thresholds are 10000, 20000 and 30000.
        gui.FirstStarCost = 10000;
        gui.SecondStarCost = 20000;
        gui.ThirdStarCost = 30000;
        gui.pauseMenu = pauseMenu;
        gui.shadow = shadow;
        gui.bonusButton = Img("BonusButton", canvas, 40, 620);
        gui.bonusButton2 = Img("BonusButton (1)", canvas, 1240, 620);
        // Each side's three weapon buttons share one spot: x = 40 on the left and x = 1240 on the
        // right. The left cannon's button is cannon2Button, matching Cannon2Shooting.
        gui.cata1Button = WeaponButton("Button", canvas, 40);
        gui.slingShot1Button = WeaponButton("Cata1Fire", canvas, 40);
        gui.cannon2Button = WeaponButton("Cannon2Fire", canvas, 40);
        gui.cata2Button = WeaponButton("Button (1)", canvas, 1240);
        gui.slingShot2Button = WeaponButton("Cata2Fire", canvas, 1240);
        gui.cannon1Button = WeaponButton("CannonFire", canvas, 1240);

        gui.endGameImg = Img("EndGame", canvas, 640, 360);
        // The three stars sit at x = 500, 640 and 780, and each shine above its star.
        gui.leftStar = Star("LeftStar", gui.endGameImg, 500);
        gui.centerStar = Star("CenterStar", gui.endGameImg, 640);
        gui.RightStar = Star("RightStar", gui.endGameImg, 780);
        gui.ShineLeft = Img("ShineLeft", gui.endGameImg, 500, 500);
        gui.CenterShine = Img("CenterShine", gui.endGameImg, 640, 520);
        gui.RightShine = Img("RightShine", gui.endGameImg, 780, 500);
        foreach (GameObject shine in new[] { gui.ShineLeft, gui.CenterShine, gui.RightShine }) shine.SetActive(false);
        Img("nextLevel", gui.endGameImg, 800, 200);
        gui.lostImg = Img("Lost", canvas, 640, 360);
        Img("nextLevel", gui.lostImg, 800, 200);
        gui.MultyEnd = Img("MultyEnd", canvas, 640, 360);
        Img("Winner", gui.MultyEnd, 500, 360);
        Img("Loser", gui.MultyEnd, 780, 360);
        GameObject results = twoPlayers ? gui.MultyEnd : gui.endGameImg;  // the panel that counts the score
        // The score texts are children of the chosen panel, 60 pixels apart, so they hide and show
        // with it.
        gui.MissionScore = Make.Obj("MissionScore", results, 640, 360, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        gui.OldRecord = Make.Obj("OldRecord", results, 640, 300, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        // All three end panels start hidden, along with the score texts just placed under them.
        foreach (GameObject panel in new[] { gui.endGameImg, gui.lostImg, gui.MultyEnd }) panel.SetActive(false);

        gui.LoadImg = Art("Loading", null, 0, 0);
        gui.LoadImg.SetActive(false);
        gui.LostAnimation = Make.Prefab(Art("LostAnimation", null, 0, 0, typeof(Animator)));
        gui.SoundOn = Make.Sprite("sound on");
        gui.SoundOff = Make.Sprite("sound off");
        gui.GraffOn = Make.Sprite("graphics on");
        gui.GraffOff = Make.Sprite("graphics off");
        gui.PauseOn = Make.Sprite("pause on");
        gui.PauseOff = Make.Sprite("pause off");
        gui.Castel = Make.Sprite("castle");
        gui.Swords = Make.Sprite("swords");
        gui.LeftBigStar = Make.Sprite("big star left");
        gui.CenterBigStar = Make.Sprite("big star center");
        gui.RightBigStar = Make.Sprite("big star right");
    }

    /// <summary>
    /// Places a button on the 1280-wide layout and anchors it to the screen. Anchoring by fractions
    /// keeps the button's place when the screen size changes.
    /// </summary>
    static GameObject WeaponButton(string name, GameObject canvas, float x)
    {
        GameObject button = Img(name, canvas, x, 620);
        RectTransform rect = (RectTransform)button.transform;
        // For x = 40 the anchors run from -0.00875 to 0.07125; for x = 1240 they run from 0.92875
        // to 1.00875. Both cover 0.8 to 0.94 of the height.
        rect.anchorMin = new Vector2(x / 1280 - 0.04f, 0.8f);
        rect.anchorMax = new Vector2(x / 1280 + 0.04f, 0.94f);
        return button;
    }

    // An end-panel star: child 1 is the big star that grows in.
    static GameObject Star(string name, GameObject panel, float x)
    {
        GameObject star = Img(name, panel, x, 460);
        // Child 0 is the empty frame. The big star goes on second, which makes it child 1.
        Img("Empty", star, x, 460);
        GameObject big = Img("Star", star, x, 460);
        // It starts at a tenth of full size and hidden.
        big.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        big.SetActive(false);
        return star;
    }

    static void Instruction(int type)
    {
        // Level 2 also gets the cannon's instruction animation at (100, 0).
        if (type == 2) Make.Obj("CannonInstructAnim", null, 100, 0, typeof(Animator));
        GameObject instruct = Art("Instruct", null, -60, 20, typeof(Animator));
        instruct.AddComponent<Instruct>().type = type;
        GameObject lines = Art("LineRendererViev", instruct, -78, -4);
        // Find returns the left catapult's strings; the right ones are named cataFront2. They
        // exist only because Build calls this after the sides are made.
        lines.AddComponent<LineRendererViev>().cataFront = GameObject.Find("cataFront");
    }

    // ---- small pieces ----

    static GameObject Art(string name, GameObject parent, float x, float y, params Type[] components)
    {
        // Every object built here gets a SpriteRenderer whose sprite is named after the object.
        GameObject go = Make.Obj(name, parent, x, y, components);
        go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name);
        return go;
    }

    static GameObject Img(string name, GameObject parent, float x, float y)
    {
        // The RectTransform is added at creation, so the object is laid out as UI.
        GameObject go = Make.Obj(name, parent, x, y, typeof(RectTransform), typeof(Image));
        go.GetComponent<Image>().sprite = Make.Sprite(name);
        return go;
    }

    static Rigidbody2D Body(GameObject go, float mass, bool kinematic)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.mass = mass;
        body.isKinematic = kinematic;
        return body;
    }

    static void Circle(GameObject go, float radius) { go.AddComponent<CircleCollider2D>().radius = radius; }

    static void Box(GameObject go, float width, float height) { go.AddComponent<BoxCollider2D>().size = new Vector2(width, height); }

    static GameObject[] Parts(GameObject owner, int count)
    {
        GameObject[] parts = new GameObject[count];
        Vector3 p = owner.transform.position;
        // The parts stack 0.3 units apart, so with a count of 6 they reach 1.5 units above the
        // owner.
        for (int i = 0; i < count; i++) parts[i] = Art("Part" + i, owner, p.x, p.y + 0.3f * i);
        return parts;
    }

    static GameObject Particles(GameObject owner)
    {
        Vector3 p = owner.transform.position;
        // The dust emitter starts inactive at its owner's position.
        GameObject dust = Make.Obj("Particles", owner, p.x, p.y, typeof(EllipsoidParticleEmitter));
        dust.SetActive(false);
        return dust;
    }

    /// <summary>
    /// Side picks the tag (castle1 or castle2) and the layer (8 or 9). Each block has two damage
    /// sprites, cracked and then broken, plus its own inactive dust.
    /// </summary>
    static TargetDamage Block(string name, GameObject castle, bool left, float x, float y, float width, float height, float hitPoints, float mass)
    {
        GameObject block = Art(name, castle, x, y);
        block.tag = left ? "castle1" : "castle2";
        block.layer = left ? 8 : 9;
        Body(block, mass, false);
        Box(block, width, height);
        TargetDamage target = block.AddComponent<TargetDamage>();
        target.hitPoints = hitPoints;
        target.damagedSprite = Make.Sprites(name + " cracked", name + " broken");
        target.particles = Particles(block);
        return target;
    }

    static TargetDamage Staff(TargetDamage target)
    {
        target.Staff = true;
        return target;
    }

    // A body of parts: 0 and 1 the arms, each with a hand; 5 the puppet that takes the hits; 6 the hat.
    static GameObject Doll(string name, GameObject parent, float x, float y, string tag, int layer, float hitPoints)
    {
        // The hands are children of the arms, not of the doll, so the doll's direct children are
        // exactly the seven parts in array order.
        GameObject doll = Make.Obj(name, parent, x, y);
        string[] parts = { "ArmL", "ArmR", "LegL", "LegR", "Head", "Body", "Hat" };
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Art(parts[i], doll, x, y + 0.4f * i);
            // Only part 5 gets a non-kinematic body.
            Body(part, 0.5f, i != 5);  // the limbs are jointed to the body
            if (i < 2) Body(Art(parts[i] + "Hand", part, x + (i == 0 ? -1 : 1), y), 0.2f, true);
        }
        // By the child order above, GetChild(5) is the part named Body.
        GameObject puppet = doll.transform.GetChild(5).gameObject;
        puppet.tag = tag;
        puppet.layer = layer;
        Circle(puppet, 1.2f);
        puppet.AddComponent<Animator>();
        TargetDamage target = puppet.AddComponent<TargetDamage>();
        target.puppet = true;
        target.hitPoints = hitPoints;
        target.damagedSprite = Make.Sprites(name + " hurt");
        return doll;
    }

    static Transform Holder(string name, GameObject ammo, int count, int row)
    {
        Vector3 p = ammo.transform.position;
        // Row r sits r units below the ammo point, with its shells 0.8 apart to the right. For
        // example, four Normal shells go at +0, 0.8, 1.6 and 2.4.
        GameObject holder = Make.Obj(name, ammo, p.x, p.y - row);
        for (int i = 0; i < count; i++) Art(name + "Shell", holder, p.x + 0.8f * i, p.y - row, typeof(Animator));
        return holder.transform;
    }

    static GameObject Mark(string name, string tag)
    {
        GameObject mark = Art(name, null, 0, 0);
        mark.tag = tag;
        // The mark is tagged while still in the scene, then returned as a prefab.
        return Make.Prefab(mark);
    }

    static GameObject Projectile(string name, float radius, float mass, params Type[] components)
    {
        GameObject go = Art(name, null, 0, 0, components);
        // Every projectile carries the Damager tag and a dynamic body, unlike the kinematic scene
        // asteroid.
        go.tag = "Damager";
        Body(go, mass, false);
        Circle(go, radius);
        return go;
    }

    static void Spots(GameObject shot)
    {
        // Each marking shell gets both mark sets, the left's as point and the right's as redPoint.
        MarkSpots spots = shot.AddComponent<MarkSpots>();
        spots.point = marks;
        spots.redPoint = marks2;
    }
}
