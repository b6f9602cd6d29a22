/*
 * Plays turns in level 1 against the computer and in level 21 with two players, using Until to
 * advance 0.1 s frames until a turn condition holds. In level 1, a seeded Random and forced MyTurn
 * flags make the computer fire a chosen weapon leftward and then hand the turn back with a fresh
 * asteroid. In level 21 the right side fires by hand, and out-of-turn presses and late spells have
 * no effect. Fate's choice is limited to the weapons the castle has, and empty ammo sends the
 * computer's turn to the asteroid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurnTests
{
    // Frames of 0.1 s until the condition holds (at most the given seconds).
    static void Until(Play play, Func<bool> done, float seconds = 30)
    {
        // Runs at most seconds × 10 steps, so the default of 30 allows 300 frames. The assertion
        // after the loop fails if the condition never held.
        for (int i = 0; i < seconds * 10 && !done(); i++) play.Do("run 0.1");
        Assert.True(done());
    }

    /// <summary>
    /// It is a side's turn only when nothing is in flight: flyNotFly must be false as well as
    /// leftToShot matching.
    /// </summary>
    static bool LeftTurn() { return Singleton.instance.leftToShot && !Singleton.instance.flyNotFly; }

    static bool RightTurn() { return !Singleton.instance.leftToShot && !Singleton.instance.flyNotFly; }

    // The left player pulls the loaded asteroid back and lets go; frames until it is the right side's turn.
    static Play LeftShoots(Play play)
    {
        // The first shot uses the scene's own Asteroid. After a turn change, the loaded one is a
        // clone.
        play.Do("press " + (Play.Find("Asteroid(Clone)") != null ? "Asteroid(Clone)" : "Asteroid"), "drag -78 -4", "release");
        Until(play, RightTurn);
        return play;
    }

    static GameObject Flying(string name)
    {
        // Returns the first object of that name whose body is dynamic and moving faster than 1
        // unit per second (sqrMagnitude > 1).
        return Host.objects.FirstOrDefault(go => go.name == name && go.GetComponent<Rigidbody2D>() is Rigidbody2D rb && !rb.isKinematic && rb.velocity.sqrMagnitude > 1);
    }

    static string Sprite(string image) { return Play.Find(image).GetComponent<Image>().sprite.name; }

    static int Count(string name) { return Host.objects.Count(go => go.name == name); }

    // The HUD's label that shows the number: its x and font size.
    static float[] Label(int score)
    {
        // Takes the latest label beginning with the score and "@". Its x is the part of the first
        // field before the comma, and its font size is the third field.
        string label = Host.labels.Last(l => l.StartsWith(score + " @"));
        string[] at = label.Split('@')[1].Split(' ');
        return new[] { float.Parse(at[0].Split(',')[0], CultureInfo.InvariantCulture), float.Parse(at[2]) };
    }

    [Fact]
    public void ComputerFiresEachWeaponAtTheLeftCastleAndHandsTheTurnBack()
    {
        // Each weapon; seed 0 rolls the other way: no split spell, and the gunner's plain ammo.
        string[] shots = { "Asteroid(Clone)", "FireShell(Clone)", "CannonShell(Clone)", "Asteroid(Clone)", "Shell(Clone)" };
        // Since weapon is i % 3, the five shots go to asteroid, catapult, cannon, asteroid and
        // catapult, each with its own seed.
        int[] seeds = { 6, 6, 2, 0, 0 };
        for (int i = 0; i < shots.Length; i++)
        {
            int weapon = i % 3;
            UnityEngine.Random.InitState(seeds[i]);
            Play play = LeftShoots(new Play("load 1", "run 0.5", "tap Instruct Destroy", "run 1"));
            ProjectileDragging2.MyTurn = weapon == 0;  // the weapon Fate gives the turn to
            SlingShot2.MyTurn = weapon == 1;
            CannonShooting.MyTurn = weapon == 2;

            // During the computer's turn, none of these presses starts aiming or throws a shell.
            play.Do("press Catapult_SU1", "drag -80 -4", "release", "press Cannon2", "drag -60 0", "release", "press Cannon", "release");
            Assert.False(SlingShot.aimingMode || Cannon2Shooting.aimingMode || CannonShooting.aimingMode);
            Assert.Null(Play.Find("Shell(Clone)"));

            GameObject shot = null;
            // Waits for this weapon's projectile to fly; a negative x velocity means it is heading
            // for the left castle.
            Until(play, () => (shot = Flying(shots[i])) != null);
            Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0);
            if (i == 0)
            {
                // Seed 6 on the first asteroid brings the split: two clones appear and the right
                // side's mana falls to 2.
                Until(play, () => Count("MagikAsteroid(Clone)") == 2);
                Assert.Equal(2, Play.Find("CatapultFrontSprite2").GetComponent<Mana2>().mana);
            }

            Until(play, LeftTurn);
            // With seed 0, no clones are made and the mana stays at 3.
            if (i == 3)
            {
                Assert.Equal(0, Count("MagikAsteroid(Clone)"));
                Assert.Equal(3, Play.Find("CatapultFrontSprite2").GetComponent<Mana2>().mana);
            }
            Assert.True(shot.transform.position.x < 0);
            GameObject next = Play.Find("Asteroid(Clone)");
            // The turn back gives the left side a new asteroid at (-75, -1) that carries the left
            // player's ProjectileDragging.
            Assert.Equal(new Vector3(-75, -1, 0), next.transform.position);
            Assert.NotNull(next.GetComponent<ProjectileDragging>());
        }
    }

    [Fact]
    public void TwoPlayersFireTheRightSideByHandAndTheHudShowsBothScores()
    {
        Play play = LeftShoots(new Play("load 21", "run 3"));
        // The right player arms the split through the Magician2 button before pulling.
        play.Do("tap Gui Magician2");
        Assert.Equal("spell on", Sprite("Button (1)"));
        play.Do("press Asteroid(Clone)", "drag 78 -4");
        GameObject asteroid = Play.Find("Asteroid(Clone)");
        Vector2 pulled = asteroid.transform.position;
        play.Do("release");
        // The launch is the offset from the right catapult to the pulled position, times 21. For
        // example, a pull 3 units to the right gives x = -63.
        Vector2 launch = ((Vector2)Singleton.instance.CatapultTransform2.transform.position - pulled) * 21;
        Assert.True(Vector2.Distance(launch, asteroid.GetComponent<Rigidbody2D>().velocity) < 0.5f);
        // A press anywhere while the armed asteroid flies splits it into two clones.
        play.Do("run 1", "press 0 0", "release");
        Assert.Equal(2, Count("MagikAsteroid(Clone)"));
        Until(play, LeftTurn);

        // The right catapult's fire ammo is switched on before the throw.
        LeftShoots(play).Do("tap Catapult_SU2_2 FireAmmo");
        Assert.Equal("fire on", Sprite("Cata2Fire"));
        play.Do("press Catapult_SU2_2", "drag 87.5 -5", "release", "run 2");
        Assert.True(Flying("FireShell(Clone)").GetComponent<Rigidbody2D>().velocity.x < 0);
        Until(play, LeftTurn);

        LeftShoots(play).Do("press Cannon", "drag 50 10", "release", "run 0.1");
        GameObject shell = Flying("CannonShell(Clone)");
        Assert.True(shell.GetComponent<Rigidbody2D>().velocity.x < 0);

        // The shell breaks a block of the left castle: the right player's score, shown at the right, grows.
        GameObject wood = Host.objects.Last(go => go.name == "Wood" && go.tag == "castle1");
        // Contact sends the collision message directly, without waiting for physics.
        Commands.Contact(shell, wood, "OnCollisionEnter2D");
        play.Do("run 0.3");
        Assert.Equal(0, TargetDamage.score);
        // A block of the left castle counts toward score2, not score.
        Assert.Equal(60, TargetDamage.score2);
        float[] left = Label(0), right = Label(60);
        // The right player's label sits in the right half of the screen and is drawn larger than
        // the unchanged 0.
        Assert.True(right[0] > Screen.width / 2 && left[0] < Screen.width / 2);
        Assert.True(right[1] > left[1]);
    }

    [Fact]
    public void NeitherSideFiresOutOfTurnNorArmsTheSpellInFlight()
    {
        Play play = new Play("load 21", "run 1");
        // Level 21 starts on the left's turn, so the right catapult and cannon ignore the pulls,
        // and no clone asteroid exists yet.
        play.Do("press Catapult_SU2_2", "drag 87 -4", "release", "press Cannon", "drag 50 10", "release");
        Assert.False(SlingShot2.aimingMode || CannonShooting.aimingMode);
        Assert.Null(Play.Find("Asteroid(Clone)"));

        // On the right's turn, the left weapons ignore presses in the same way, and no shell of
        // either kind appears.
        LeftShoots(play).Do("press Catapult_SU1", "drag -80 -4", "release", "press Cannon2", "drag -50 10", "release");
        Assert.False(SlingShot.aimingMode || Cannon2Shooting.aimingMode);
        Assert.Null(Play.Find("Shell(Clone)"));
        Assert.Null(Play.Find("CannonShell(Clone)"));
        Assert.True(RightTurn());

        // Tapping the spell after release does not arm it, so the later press makes no clones.
        play.Do("press Asteroid(Clone)", "drag 78 -4", "release", "tap Gui Magician2");
        Assert.False(ProjectileDragging2.spell);
        play.Do("run 1", "press 0 0", "release");
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));
    }

    [Fact]
    public void FateFallsBackToTheWeaponsTheCastleHas()
    {
        new Play("load 1", "run 0.1");
        // Fate lives on the AIShootingManager attached to Resetter.
        AIShootingManager brain = Play.Find("Resetter").GetComponent<AIShootingManager>();
        UnityEngine.Random.InitState(7);
        foreach (bool cata in new[] { true, false })
            foreach (bool cannon in new[] { true, false })
            {
                brain.Cata = cata;
                brain.Cannon = cannon;
                HashSet<string> chosen = new HashSet<string>();
                // Each of the 200 draws per combination must set exactly one flag.
                for (int i = 0; i < 200; i++)
                {
                    ProjectileDragging2.MyTurn = SlingShot2.MyTurn = CannonShooting.MyTurn = false;
                    brain.Fate();
                    Assert.Equal(1, new[] { ProjectileDragging2.MyTurn, SlingShot2.MyTurn, CannonShooting.MyTurn }.Count(t => t));
                    chosen.Add(ProjectileDragging2.MyTurn ? "asteroid" : SlingShot2.MyTurn ? "cata" : "cannon");
                }
                // The asteroid is always possible; the catapult and the cannon appear only when
                // their flags are set.
                List<string> expected = new List<string> { "asteroid" };
                if (cata) expected.Add("cata");
                if (cannon) expected.Add("cannon");
                // The set is sorted into asteroid, catapult, cannon order before it is compared.
                Assert.Equal(expected, chosen.OrderBy(s => s == "asteroid" ? 0 : s == "cata" ? 1 : 2));
            }
        // The flags are static, so they are cleared for the tests that follow.
        ProjectileDragging2.MyTurn = SlingShot2.MyTurn = CannonShooting.MyTurn = false;
    }

    [Fact]
    public void EmptyCatapultAndCannonGiveTheComputersTurnToTheAsteroid()
    {
        Play play = new Play("load 1", "run 0.5", "tap Instruct Destroy", "run 1");
        SlingShotAmmo shells = Play.Find("Catapult_SU2_2").GetComponent<SlingShot2>().ammoManager;
        Canno2Ammo balls = Play.Find("Cannon").GetComponent<CannonShooting>().ammoManager;
        // Uses up the right side's ammo: six catapult shells (two Birn, then Normal) and five
        // cannon balls (three Normal, then two Blow), with 0.4 s between uses.
        for (int i = 0; i < 6; i++)
        {
            shells.UseBullet(i < 2 ? SlingShotAmmo.Bullet.Birn : SlingShotAmmo.Bullet.Normal);
            if (i < 5) balls.UseBullet(i < 3 ? Canno2Ammo.Bullet.Normal : Canno2Ammo.Bullet.Blow);
            play.Do("run 0.4");
        }
        LeftShoots(play);

        foreach (string weapon in new[] { "cata", "cannon" })
        {
            // Forcing the turn onto an empty weapon moves it to the asteroid within one frame.
            ProjectileDragging2.MyTurn = false;
            SlingShot2.MyTurn = weapon == "cata";
            CannonShooting.MyTurn = weapon == "cannon";
            play.Do("run 0.1");
            Assert.True(ProjectileDragging2.MyTurn);
            Assert.False(SlingShot2.MyTurn || CannonShooting.MyTurn);
        }
        // The computer then throws its asteroid, and no shell of either kind is fired.
        Until(play, () => Flying("Asteroid(Clone)") != null);
        Assert.Null(Play.Find("Shell(Clone)"));
        Assert.Null(Play.Find("CannonShell(Clone)"));
    }
}
