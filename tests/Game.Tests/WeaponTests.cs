/*
 * Exercises the left player's weapons and the change of turn in level 1, each from a fresh Battle
 * seeded with 4. RunUntil counts 60 frames per second, Touch repeats a collision message frame by
 * frame, Part walks a child path, and Kinematic checks a castle's bodies. The tests cover the
 * catapult hold and launch, the flight marks, the turn passing to the computer and back, the split
 * spell and its conditions, the gunner's basket throw and fire ammo, and the cannon's aim and
 * shells. A shot leaving the arena passes the turn at once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level 1 after the instruction: the left player's weapons and the change of turn.
public class WeaponTests
{
    const string Shot = "drag -76.63 -2.63", Swing = "drag -92.33 -1.47";  // both land just past the right castle

    static Play Battle(params string[] lines)
    {
        // Seeding before the load makes the computer's choices repeat from run to run.
        UnityEngine.Random.InitState(4);
        return new Play("load 1", "run 1", "tap Instruct Destroy", "run 3.5").Do(lines);
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Sends the message and then advances one frame, the given number of times, so a stay message
    /// works like sustained contact.
    /// </summary>
    static void Touch(GameObject a, GameObject b, string message, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Commands.Contact(a, b, message);
            Host.Frame();
        }
    }

    static Transform Part(string owner, params string[] path)
    {
        Transform t = Play.Find(owner).transform;
        foreach (string name in path) t = t.Find(name);
        return t;
    }

    /// <summary>
    /// True only when every body of that side's castle is kinematic.
    /// </summary>
    static bool Kinematic(bool left) { return Singleton.instance.GetCastelRigidbodies(left).All(b => b.isKinematic); }

    static GameObject[] Marks() { return GameObject.FindGameObjectsWithTag("mark"); }

    static T Get<T>(string name) { return Play.Find(name).GetComponent<T>(); }

    static string Sprite(string name) { return Get<Image>(name).sprite.name; }

    static Vector2 Velocity(string name) { return Get<Rigidbody2D>(name).velocity; }

    /// <summary>
    /// Spends the normal shells first and then the blow ones, running 0.4 s after each use.
    /// </summary>
    static void Use(Play play, Canno2Ammo ammo, int normal, int blow)
    {
        for (int i = 0; i < normal + blow; i++)
        {
            ammo.UseBullet(i < normal ? Canno2Ammo.Bullet.Normal : Canno2Ammo.Bullet.Blow);
            play.Do("run 0.4");
        }
    }

    [Fact]
    public void CatapultHoldsTheAsteroidWithinThreeAndLaunchesItTowardTheCentre()
    {
        Play play = Battle("press Asteroid", "drag -80 -1");
        GameObject ast = Play.Find("Asteroid");
        // A drag to -80 leaves the asteroid held at -78, three units from the catapult at -75.
        Assert.Equal(-78, ast.transform.position.x, 4);
        LineRenderer strings = Get<LineRenderer>("cataFront");
        Assert.Equal(-79.5f, strings.positions[1].x, 4);  // the hold point: past the asteroid by its radius
        // While the asteroid is held, the crystal takes its light colour.
        Assert.Equal(Get<ColorScript>("Crystal").lightColor, Get<SpriteRenderer>("Crystal").color);

        play.Do(Shot, "release");
        // Shot pulls to -76.63, which is 1.63 behind -75; at a factor of 18 the launch x speed is
        // 29.34.
        Assert.Equal(1.63f * 18, Velocity("Asteroid").x, 3);
        Assert.False(strings.enabled);
        Assert.True(Kinematic(true) && !Kinematic(false));  // the right castle dynamic

        play.Do("run 3");
        // The camera follows the asteroid and sits between the centre and the asteroid.
        Assert.Same(ast, FollowCam.S.poi());
        Assert.InRange(Camera.main.transform.position.x, 0, ast.transform.position.x);
        // Dividing each mark's x by the horizontal speed turns the gaps between marks into
        // seconds.
        float[] x = Marks().Select(m => m.transform.position.x / Velocity("Asteroid").x).ToArray();
        Assert.InRange(x[1] - x[0], 0.1f, 0.12f);  // seconds apart, fast
        Assert.InRange(x[^1] - x[^2], 0.21f, 0.23f);  // below 30
    }

    [Fact]
    public void TurnPassesToTheComputerWhenTheShotLiesStillAndComesBack()
    {
        Play play = Battle("press Asteroid", Shot, "release");
        // The turn stays with the left for 1.6 s after the asteroid stops and passes within the
        // next 0.4 s.
        RunUntil(() => Velocity("Asteroid") == Vector2.zero, 8);
        play.Do("run 1.6");
        Assert.True(Singleton.instance.leftToShot);
        RunUntil(() => !Singleton.instance.leftToShot, 0.4f);

        // The computer's asteroid is placed at (75, -1), and the camera looks at the right
        // catapult.
        Assert.Equal(new Vector3(75, -1), Play.Find("Asteroid(Clone)").transform.position);
        Assert.Same(Singleton.instance.CatapultTransform2, FollowCam.S.poi());
        Assert.True(Get<CannonShooting>("Cannon").redy && Get<SlingShot2>("Catapult_SU2_2").redy && Get<ProjectileDragging2>("Asteroid(Clone)").redy);
        // Exactly one weapon gets the computer's turn.
        Assert.Single(new[] { ProjectileDragging2.MyTurn, SlingShot2.MyTurn, CannonShooting.MyTurn }, t => t);
        play.Do("run 0.1");
        // The left player's marks are hidden during the computer's turn.
        Assert.All(Marks(), m => Assert.False(m.GetComponent<Renderer>().enabled));

        RunUntil(() => Singleton.instance.leftToShot, 30);
        play.Do("run 0.1");
        Assert.Equal(new Vector3(-75, -1), Play.Find("Asteroid(Clone)").transform.position);
        // Back on the left's turn, more than ten marks are shown.
        Assert.True(Marks().Length > 10);
        Assert.All(Marks(), m => Assert.True(m.GetComponent<Renderer>().enabled));
        play.Do("press Asteroid(Clone)", Shot, "release");
        // A new shot clears the earlier marks, leaving one.
        Assert.Single(Marks());
    }

    [Fact]
    public void SplitSpellClonesTheFlyingAsteroidAndSpendsMana()
    {
        Play play = Battle("tap Gui shitfuckingstuipidshit");
        // Tapping the GUI button arms the split.
        Assert.Equal("spell on", Sprite("Button"));
        play.Do("press Asteroid", Shot, "release", "run 1");
        // Launching disarms the button, but no clones exist until the press.
        Assert.Equal("spell off", Sprite("Button"));
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));

        play.Do("press -40 0", "release");
        Transform ast = Play.Find("Asteroid").transform;
        GameObject[] clones = Host.objects.Where(o => o.name == "MagikAsteroid(Clone)").ToArray();
        Assert.Equal(2, clones.Length);
        for (int i = 0, sign = 1; i < 2; i++, sign = -1)
        {
            // The clones sit 3.5 above and below the asteroid and move 5 faster and slower in y.
            Assert.Equal(ast.position.y + 3.5f * sign, clones[i].transform.position.y, 4);
            Assert.Equal(Velocity("Asteroid").y + 5 * sign, clones[i].GetComponent<Rigidbody2D>().velocity.y, 4);
        }
        Assert.NotNull(Play.Find("MagikPuff(Clone)"));
        // A split costs one mana, taking it from 3 to 2.
        Assert.Equal(2, Get<Mana>("CatapultFrontSprite").mana);
    }

    [Fact]
    public void SplitNeedsManaAndASpeedOfTen()
    {
        Play play = new Play("load 1");
        // Mana is emptied before the level finishes loading, so the button shows "spell none" and
        // the press splits nothing.
        Get<Mana>("CatapultFrontSprite").mana = 0;
        play.Do("run 1", "tap Instruct Destroy", "run 3.5", "tap Gui shitfuckingstuipidshit");
        Assert.Equal("spell none", Sprite("Button"));
        play.Do("press Asteroid", Shot, "release", "run 1", "press -40 0", "release");
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));

        // A pull of 0.3 in each axis gives only about 5.4 per axis at the factor of 18, well under
        // ten in speed, so there is no split and the mana stays at 3.
        Battle("tap Gui shitfuckingstuipidshit", "press Asteroid", "drag -75.3 -1.3", "release", "run 0.2", "press -40 0", "release");
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));
        Assert.Equal(3, Get<Mana>("CatapultFrontSprite").mana);
    }

    [Fact]
    public void GunnerTurnsTheBasketSwingsAndThrowsANormalShell()
    {
        // Pressing the gunner's catapult and swinging turns the basket toward the pointer and sets
        // the "loading" trigger.
        Play play = Battle("press Catapult_SU1", Swing, Swing);
        Transform basket = Part("Catapult_SU1", "Basket");
        float angle = basket.eulerAngles.z;
        Assert.Equal(180 - Mathf.Atan2(5.53f, -8.33f) * Mathf.Rad2Deg, angle, 3);
        Assert.Contains("Gunner: loading", Host.triggers);

        play.Do("release");
        // The throw removes the left asteroid.
        Assert.Null(Play.Find("Asteroid"));
        // The shell appears only after a delay of up to 1.5 s, once the gunner hides and the
        // basket has swung back.
        RunUntil(() => Play.Find("Shell(Clone)") != null, 1.5f);
        Assert.Contains("Gunner: hiding", Host.triggers);
        Assert.InRange(basket.eulerAngles.z, 90, 91);  // swung back and up
        Assert.Equal(Part("Catapult_SU1", "Basket", "Model").position, Play.Find("Shell(Clone)").transform.position);  // from the model
        // With the basket at about 33.58°, the x speed is 4 × (105 - 33.58) / 9.5 ≈ 30.07.
        Assert.Equal(4 * (105 - angle) / 9.5f, Velocity("Shell(Clone)").x, 3);
        // One normal shell is used, leaving three.
        Assert.Equal(3, Part("Catapult_SU1", "SlingShotAmmo", "Normal").childCount);
    }

    [Fact]
    public void FireAmmoFliesAsABurningShellThatBurnsABlockForFourSeconds()
    {
        // BurnAmmo toggles, so two taps leave fire off and a third turns it on and lights the
        // basket's fire.
        Play play = Battle("tap Catapult_SU1 BurnAmmo", "tap Catapult_SU1 BurnAmmo");
        Assert.Equal("fire off", Sprite("Cata1Fire"));
        play.Do("tap Catapult_SU1 BurnAmmo");
        Assert.Equal("fire on", Sprite("Cata1Fire"));
        Assert.True(Part("Catapult_SU1", "Basket", "Fire").gameObject.activeSelf);
        play.Do("press Catapult_SU1", Swing, "release");
        RunUntil(() => Play.Find("FireShell(Clone)") != null, 1.5f);
        GameObject shell = Play.Find("FireShell(Clone)");
        // One Birn shell remains after the throw.
        Assert.Equal(1, Part("Catapult_SU1", "SlingShotAmmo", "Birn").childCount);
        RunUntil(() => Velocity("FireShell(Clone)") == Vector2.zero, 8);

        GameObject wood = Play.Find("Wood");  // the right castle's, 3 HP
        Touch(shell, wood, "OnCollisionEnter2D", 1);
        // Sixty frames of contact are not enough; six more bring the score to 60.
        Touch(shell, wood, "OnCollisionStay2D", 60);
        Assert.Equal(0, TargetDamage.score);
        Touch(shell, wood, "OnCollisionStay2D", 6);
        Assert.Equal(60, TargetDamage.score);
        // After the block burns, the shell's ground fire stays lit and goes out within 3 more
        // seconds.
        Assert.True(shell.GetComponent<Birning>().GroundFire.activeSelf);
        play.Do("run 3");
        Assert.False(shell.GetComponent<Birning>().GroundFire.activeSelf);
        Touch(shell, Play.Find("Chest"), "OnCollisionStay2D", 60);  // 2 HP: it would burn
        // Once the fire is out, contact adds nothing to the score.
        Assert.Equal(60, TargetDamage.score);
    }

    [Fact]
    public void FireButtonShowsNoFireAmmoAndHidesWhenBothKindsAreGone()
    {
        Play play = Battle();
        SlingShotAmmo ammo = Get<SlingShot>("Catapult_SU1").ammoManager;
        // Uses both Birn shells and three normal ones, with 0.2 s between uses.
        for (int i = 0; i < 5; i++)
        {
            ammo.UseBullet(i < 2 ? SlingShotAmmo.Bullet.Birn : SlingShotAmmo.Bullet.Normal);
            play.Do("run 0.2");
        }
        // With no Birn shells left, BurnAmmo does not light the basket.
        play.Do("tap Catapult_SU1 BurnAmmo");
        Assert.False(Part("Catapult_SU1", "Basket", "Fire").gameObject.activeSelf);
        play.Do("press Catapult_SU1", Swing, "release");
        Assert.Equal("fire none", Sprite("Cata1Fire"));
        play.Do("run 0.3");
        // The button reads "fire none" after the throw and is disabled 0.3 s later.
        Assert.False(Get<Image>("Cata1Fire").enabled);
    }

    [Fact]
    public void CannonAimsAtThePointerAndFiresANormalShellFromTheMuzzle()
    {
        Play play = Battle("press Cannon2");
        Assert.True(Cannon2Shooting.aimingMode);
        play.Do("drag -56 -2");
        Transform barrel = Part("Cannon2", "Barrel");
        // A drag to (-56, -2) sets the barrel to atan2(5, 10), about 26.57°.
        Assert.Equal(Mathf.Atan2(5, 10) * Mathf.Rad2Deg, barrel.eulerAngles.z, 3);

        play.Do("release");
        GameObject shell = Play.Find("CannonShell(Clone)");
        Assert.Equal(barrel.Find("Muzzle").position, shell.transform.position);
        // The shell starts at the muzzle with the barrel's direction times 42.
        Assert.True((Vector2)barrel.right * 42 == Velocity("CannonShell(Clone)"));
        Assert.False(Cannon2Shooting.aimingMode);
        // Firing marks a flight, takes the turn from the left, makes Resetter track the shell and
        // makes the right castle dynamic.
        Assert.True(Singleton.instance.flyNotFly && !Resetter.Instance.leftToShot);
        Assert.Same(shell.GetComponent<Rigidbody2D>(), Resetter.Instance.projectile);
        Assert.True(Kinematic(true) && !Kinematic(false));  // the right castle dynamic
        Assert.Same(shell, FollowCam.S.poi());
        play.Do("run 0.4");
        // Within 0.4 s one normal shell is used, leaving two.
        Assert.Equal(2, Part("Cannon2", "Canno2Ammo", "Normal").childCount);
    }

    [Fact]
    public void CannonFiresBlowShellsAfterTheNormalOnesAndNothingWhenEmpty()
    {
        Play play = Battle();
        Canno2Ammo ammo = Get<Cannon2Shooting>("Cannon2").ammoManager;
        // After the three normal shells are gone, the next shot is a blow shell.
        Use(play, ammo, 3, 0);
        play.Do("press Cannon2", "drag -56 3", "release");
        Assert.Null(Play.Find("CannonShell(Clone)"));
        Assert.NotNull(Get<Blow>("BlowShell(Clone)"));
        play.Do("run 0.5", "hit BlowShell(Clone) Castle2");
        // A blow shell hitting a castle sets the explosion's "damajed" trigger.
        Assert.Contains("Explosion: damajed", Host.triggers);
        Assert.Equal(1, Part("Cannon2", "Canno2Ammo", "Blow").childCount);

        // With the last blow shell used, a press on the left's turn neither aims nor fires.
        Use(play, ammo, 0, 1);
        RunUntil(() => Singleton.instance.leftToShot && !Singleton.instance.flyNotFly, 40);
        play.Do("press Cannon2", "drag -56 3", "release");
        Assert.False(Cannon2Shooting.aimingMode || Singleton.instance.flyNotFly);
    }

    [Fact]
    public void ShotLeavingTheArenaPassesTheTurnAtOnceAndTheComputerCannonFiresByItself()
    {
        foreach (bool empty in new[] { false, true })
        {
            Play play = Battle();
            CannonShooting cannon = Get<CannonShooting>("Cannon");
            // Both passes seed the computer onto the cannon, and the second one empties the cannon
            // first.
            if (empty) Use(play, cannon.ammoManager, 3, 2);
            UnityEngine.Random.InitState(6);  // the computer picks the cannon
            play.Do("press Asteroid", "drag -78 -4", "release", "run 1.5", "leave Asteroid Resetter");
            // Leaving Resetter's area passes the turn within 0.5 s, while the asteroid is still
            // moving.
            RunUntil(() => !Singleton.instance.leftToShot, 0.5f);
            Assert.NotEqual(Vector2.zero, Velocity("Asteroid"));  // still flying
            Assert.True(CannonShooting.MyTurn && cannon.redy);
            play.Do("run 1.9");
            Assert.Null(Play.Find("Asteroid"));
            Assert.Null(Play.Find("CannonShell(Clone)"));
            // After 1.9 s the asteroid is gone. A cannon with ammo keeps the turn; an empty one
            // hands it to the asteroid.
            Assert.Equal(!empty, CannonShooting.MyTurn);
            Assert.Equal(empty, ProjectileDragging2.MyTurn);
            if (empty) continue;

            RunUntil(() => Play.Find("CannonShell(Clone)") != null, 0.2f);
            Transform barrel = Part("Cannon", "Barrel");
            // The computer's barrel points left, between 120° and 160°, and fires at 42 along it.
            Assert.InRange(barrel.eulerAngles.z, 120, 160);
            Assert.True((Vector2)barrel.right * 42 == Velocity("CannonShell(Clone)"));
            Assert.False(CannonShooting.MyTurn || cannon.redy);
            // While the shell flies, leftToShot is already true, and the left castle is dynamic.
            Assert.True(Resetter.Instance.leftToShot);
            Assert.False(Kinematic(true));
        }
    }
}
