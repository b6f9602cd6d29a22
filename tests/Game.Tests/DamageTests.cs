/*
 * xUnit tests of how hits damage blocks, kings, bots, ground and walking targets, and of what
 * follows from that damage: scores, the HUD, floating score labels, end screens, stars and saved
 * records. Each test loads a level through Play and sets off collisions with "hit A B" steps,
 * often after Move gives a body a known velocity so the impact's momentum is known. Fire is the
 * shared aim-and-release opening, and Shoot gives every block the same blow. The results are read
 * from TargetDamage's static scores, SaveRecords, sprite names and what Host recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DamageTests
{
    /// <summary>
    /// The shared opening shot; the run of 3 s gives it time in flight before each test adds its
    /// own hits.
    /// </summary>
    static readonly string[] Fire = { "press Asteroid", "drag -78 -4", "release", "run 3" };

    static string Text(string name) { return Play.Find(name).GetComponent<Text>().text; }

    static string Image(string name) { return Play.Find(name).GetComponent<Image>().sprite.name; }

    static SpriteRenderer Art(GameObject go) { return go.GetComponent<SpriteRenderer>(); }

    static bool Shown(string name) { return Play.Find(name) != null; }

    // The font size of a HUD label, counted from the last drawn: 1 the last number (the second player's in an arena), 3 the first's there.
    static int Hud(int fromEnd) { return int.Parse(Host.labels[Host.labels.Count - fromEnd].Split(" size ")[1].Split(' ')[0]); }

    /// <summary>
    /// Sets only the x velocity and zeroes y.
    /// </summary>
    static void Move(string name, float x) { Play.Find(name).GetComponent<Rigidbody2D>().velocity = new Vector2(x, 0); }

    // The resting asteroid hits the target at 100 (momentum 4000: 8 damage).
    static void Shoot(Play play, string target) { Move("Asteroid", 100); play.Do("hit Asteroid " + target); }

    /// <summary>
    /// The texts of all Score(Clone) objects in Host.objects order, which the tests compare with
    /// the order of their hits.
    /// </summary>
    static string[] Floating() { return Host.objects.Where(o => o.name == "Score(Clone)").Select(o => o.GetComponent<Text>().text).ToArray(); }

    [Fact]
    public void ShotBreaksABlockForScoreWithAFloatingScoreAndTheHudGrows()
    {
        Play play = new Play("load 3", "run 0.5").Do(Fire);
        GameObject wood = Play.Find("Wood");
        Rigidbody2D shot = Play.Find("Asteroid").GetComponent<Rigidbody2D>();
        // Wood scores 60, that is 20 for each of its 3 hit points, as the score test below adds it
        // up.
        play.Do("hit Asteroid Wood");
        Assert.Equal(60, TargetDamage.score);
        Assert.True(shot.velocity.magnitude < 10);  // 3.1 damage of its 3: slowed
        Assert.Equal("Wood cracked", Art(wood).sprite.name);
        Assert.False(Art(wood).enabled);
        Assert.True(wood.transform.Find("Particles").gameObject.activeSelf);
        Assert.Contains("AudioSourse(Clone): Wood", Host.sounds);
        Assert.Equal("60", Text("Score(Clone)"));
        // Each of the HUD's two labels comes as a shadow copy and then the text, giving two Score
        // captions and then two 60s.
        Assert.Equal(new[] { "Score", "Score", "60", "60" }, Host.labels.Select(l => l.Split(' ')[0]));
        Assert.Contains("RGBA(0.000, 0.000, 0.000", Host.labels[2]);  // the shadow first
        play.Do("run 0.2");
        // Right after a score the HUD font is above its resting size Screen.width / 30, and it is
        // back at that size three seconds later.
        Assert.True(Hud(1) > Screen.width / 30);
        Assert.True(wood.GetComponent<Rigidbody2D>().isKinematic);  // 0.1 s on, then off 0.5 s later
        play.Do("run 0.5");
        // The broken block is gone 0.7 s after the hit.
        Assert.False(wood.activeSelf);
        play.Do("run 2.5");
        Assert.Null(Play.Find("Score(Clone)"));
        Assert.Equal(Screen.width / 30, Hud(1));
    }

    [Fact]
    public void KillingTheRightKingWinsRecordsTheLevelAndCountsTheScore()
    {
        // Two hits on King2's body kill it for 10000, stop the game and record owner 1 for level 3
        // at once.
        Play play = new Play("load 3", "run 0.5").Do(Fire).Do("hit Asteroid King2/Body", "hit Asteroid King2/Body");
        Assert.Equal(10000, TargetDamage.score);
        Assert.Equal("10000", Text("Score(Clone)"));
        Assert.True(Singleton.instance.StopGame);
        Assert.Equal(1, SaveRecords.GetCastelOwner(3));
        // The EndGame screen appears between 6.5 and 7.5 s after the kill, and the camera then
        // ends at x -100.
        play.Do("run 6.5");
        Assert.False(Shown("EndGame"));
        play.Do("run 1");
        Assert.True(Shown("EndGame"));
        play.Do("run 5");
        Assert.Equal(15000, TargetDamage.score);  // the left bot survived: 5000
        Assert.InRange(Camera.main.transform.position.x, -100.5f, -99.5f);
        Assert.Equal("15000", Text("MissionScore"));
        // 15000 beats the empty record, so the text reads New Record!; one star is lit (LeftStar
        // gets its big sprite, CenterStar is unchanged) with one StarAppear, and score and stars
        // are saved.
        Assert.Equal("New Record! 15000", Text("OldRecord"));
        Assert.Equal("big star left", Image("LeftStar"));
        Assert.Equal("CenterStar", Image("CenterStar"));
        Assert.Single(Host.sounds, "AudioSourse(Clone): StarAppear");
        Assert.Equal(15000, SaveRecords.GetScore(3));
        Assert.Equal(1, SaveRecords.GetStars(3));
    }

    [Fact]
    public void KillingTheLeftKingLosesWithTheNextLevelOnlyIfConqueredBefore()
    {
        // Runs once without and once with level 3 conquered, and only the second run shows
        // nextLevel on the Lost screen.
        foreach (bool conquered in new[] { false, true })
        {
            Play play = new Play();
            if (conquered) SaveRecords.CastelConcured(3);
            play.Do("load 3", "run 0.5").Do(Fire).Do("hit Asteroid King/Body", "hit Asteroid King/Body", "run 6.5");
            Assert.False(Shown("Lost"));
            play.Do("run 1");
            Assert.True(Shown("Lost"));
            Assert.Equal(conquered, Shown("nextLevel"));
            Assert.NotNull(Play.Find("LostAnimation(Clone)"));
        }
    }

    [Fact]
    public void EitherKingKilledEndsTheArenaWithWinnerAndLoser()
    {
        // King2's death makes the left side the winner, showing castle as Winner and swords as
        // Loser; King's death swaps the two.
        foreach (string king in new[] { "King2", "King" })
        {
            bool left = king == "King2";
            Play play = new Play("load 21", "run 0.5").Do(Fire).Do("hit Asteroid " + king + "/Body", "hit Asteroid " + king + "/Body", "run 7.5");
            Assert.True(Shown("MultyEnd"));
            Assert.False(Shown("EndGame") || Shown("Lost"));
            Assert.Equal(left ? "castle swords" : "swords castle", Image("Winner") + " " + Image("Loser"));
            Assert.Equal("0", Text("OldRecord"));  // the other player's points, before the survivors
            play.Do("run 5");
            Assert.Equal("15000", Text("MissionScore"));  // the winner's: the king and a survivor
            // The camera ends at -100 when the left side wins and at 100 when the right side wins.
            Assert.InRange(Camera.main.transform.position.x * (left ? -1 : 1), 99.5f, 100.5f);
        }
    }

    // Damage: |own velocity x mass (x 8 at mass <= 1, x 20 a Bot; no other body: x 5, x 25) - the other's momentum| / 500
    [Fact]
    public void DamageIsTheMomentumGapOfHitsFastEnough()
    {
        Play play = new Play("load 3", "run 0.5");
        Move("Wood", -300);   // hp 3, mass 1.5: 450 / 500
        Move("Chest", -300);  // hp 2, mass 1: 2400 / 500
        Move("Box", -150);    // hp 2, mass 1, no other body: 750 / 500
        Move("Bot", -300);    // hp 2: 6000 / 500, and its doll (hp 3) takes what is left over
        GameObject bot = Play.Find("Bot");
        play.Do("run 0.02", "hit Asteroid Wood", "hit Asteroid Chest", "hit Box Castle2", "hit Asteroid Bot");
        // Wood (0.9 of its 3) and Box (1.5 of its 2) survive, cracked and still shown; Chest (4.8
        // of its 2) and Bot (12 of its 2) break.
        Assert.True(Art(Play.Find("Wood")).enabled && Art(Play.Find("Box")).enabled);
        Assert.Equal("Wood cracked Box cracked", Art(Play.Find("Wood")).sprite.name + " " + Art(Play.Find("Box")).sprite.name);
        // Passes only if the GameObject converts to false, as a destroyed object does in Unity.
        Assert.False(bot);
        Assert.Contains("Body: Puff", Host.triggers);
        // 1000 from the Chest plus 5000 from the Bot, and nothing for the cracked Wood and Box.
        Assert.Equal(1000 + 5000, TargetDamage.score);

        // Moving together, 3 apart: under 3.5 a block takes nothing, over 2 a doll does.
        Move("Rock", -300);
        Move("Asteroid", -297);
        Play.Find("King2").transform.GetChild(5).GetComponent<Rigidbody2D>().velocity = new Vector2(-300, 0);
        play.Do("run 0.02", "hit Asteroid Rock");
        // The Rock keeps its plain sprite and the score stays 6000; the King2 child moving at the
        // same -300 still takes damage, adding 10000.
        Assert.Equal("Rock", Art(Play.Find("Rock")).sprite.name);
        Assert.Equal(6000, TargetDamage.score);
        play.Do("hit Asteroid King2/Body");
        Assert.Equal(16000, TargetDamage.score);
    }

    [Fact]
    public void BlocksScoreForTheOtherSideAndEachScoreGrowsByItsOwnTimer()
    {
        Play play = new Play("load 3", "run 0.5");
        // A hit on Castle1's chest adds to neither score and raises no floating label.
        Shoot(play, "Castle1/Chest");
        Assert.Equal(0, TargetDamage.score + TargetDamage.score2);
        Assert.Empty(Floating());
        // Box 100, Chest 1000, Borrow 500 and Wood 3 * 20; the floating labels come in the order
        // of the hits.
        foreach (string block in new[] { "Box", "Chest", "Borrow", "Wood" }) Shoot(play, block);
        Assert.Equal(100 + 1000 + 500 + 3 * 20, TargetDamage.score);
        Assert.Equal(new[] { "100", "1000", "500", "60" }, Floating());  // the Borrow shows 500 and adds 500

        // In the arena the Castle1 blocks count for score2, whose HUD label is the last drawn.
        play = new Play("load 21", "run 0.5");
        Shoot(play, "Castle1/Chest");
        Shoot(play, "Castle1/Borrow");
        play.Do("run 0.3");
        Assert.Equal(1000 + 500, TargetDamage.score2);
        Assert.True(Hud(1) > Screen.width / 30);
        // The run of 3 s lets the second player's label shrink back before the next hit.
        play.Do("run 3");
        Shoot(play, "Castle2/Wood");  // the roof: hp 4
        play.Do("run 0.3");
        // 80 is 4 * 20; only the first player's label (third from the end) grows, while the second
        // stays at rest.
        Assert.Equal(80, TargetDamage.score);
        Assert.True(Hud(3) > Screen.width / 30);
        Assert.Equal(Screen.width / 30, Hud(1));
    }

    [Fact]
    public void WinLightsTheStarsOfItsScoreAndKeepsOnlyABetterRecord()
    {
        // Three runs: a third-star cost of 16000 (above the 15000 won, so two stars), 14000 (three
        // stars), and 0, which first saves a record of 20000 and uses a cost of 30000.
        foreach (int third in new[] { 16000, 14000, 0 })
        {
            Play play = new Play();
            if (third == 0) SaveRecords.SetScore(20000, 3);
            play.Do("load 3", "run 0.5");
            Gui.Instance.FirstStarCost = 5000;
            Gui.Instance.SecondStarCost = 12000;
            Gui.Instance.ThirdStarCost = third == 0 ? 30000 : third;
            play.Do(Fire).Do("hit Asteroid King2/Body", "hit Asteroid King2/Body", "run 14");
            int stars = third == 14000 ? 3 : 2;
            // A better old record is kept and shown as Record 20000, while the stars still count
            // from this win's 15000.
            Assert.Equal(third == 0 ? "Record 20000" : "New Record! 15000", Text("OldRecord"));
            Assert.Equal(third == 0 ? 20000 : 15000, SaveRecords.GetScore(3));
            Assert.Equal(stars, SaveRecords.GetStars(3));
            Assert.Equal(stars, Host.sounds.Count(s => s.EndsWith("StarAppear")));
            Assert.Equal(stars == 3 ? "big star right" : "RightStar", Image("RightStar"));
        }
    }

    [Fact]
    public void BotsBarrelsGroundAndPuffersBreakTheirOwnWay()
    {
        Play play = new Play("load 3", "run 0.5");
        // A bot hit leaves a BotDoll clone and logs a HumanOhh sound.
        Shoot(play, "Bot");
        Assert.NotNull(Play.Find("BotDoll(Clone)"));
        Assert.Contains("AudioSourse(Clone): HumanOhh", Host.sounds);
        Shoot(play, "Target");  // hits never kill the walking figure
        Assert.Equal("Target hurt", Art(Play.Find("Target")).sprite.name);
        Assert.True(Play.Find("Target").GetComponent<Walking>().enabled);

        GameObject ground = Play.Find("Ground");
        Move("Asteroid", 75);
        play.Do("hit Asteroid Ground");
        Assert.NotNull(Art(ground).sprite);  // 75 * 75 / 250 of its 40
        // A second blow of 22.5 passes the ground's 40, so the sprite goes and the particles
        // start; the ground is gone half a second later.
        play.Do("hit Asteroid Ground");
        Assert.Null(Art(ground).sprite);
        Assert.True(ground.transform.Find("Particles").gameObject.activeSelf);
        play.Do("run 0.5");
        Assert.False(ground);

        // The rock is picked by its position 92,-3, since more than one object may be named Rock.
        GameObject chest = Play.Find("Chest"), rock = Host.objects.First(o => o.name == "Rock" && o.transform.position == new Vector3(92, -3));
        Shoot(play, "PowderBarrel");
        // 42 / 9 ≈ 4.7 is more than the chest's 2, while 42 / 7.1 ≈ 5.9 stays under the rock's 8;
        // the push of 400 / 7.1 ≈ 56 is what is checked against 50.
        Assert.Contains("PowderBarrel: blow", Host.triggers);
        Assert.Contains("AudioSourse(Clone): Blow", Host.sounds);
        Assert.False(Art(chest).enabled);  // 9 away: 42 / 9 of its 2
        Assert.True(Art(rock).enabled);  // 7.1 away: 42 / 7.1 of its 8
        Assert.True(rock.GetComponent<Rigidbody2D>().velocity.magnitude > 50);  // pushed at 400 / 7.1

        // A new level where Cannon2 fires, so that the CannonShell clone's hit on a rock makes a
        // PuffHit.
        play = new Play("load 3", "run 0.5", "press Cannon2", "drag -50 10", "release", "run 5.6", "hit CannonShell(Clone) Rock");
        GameObject puff = Play.Find("PuffHit(Clone)");
        Vector3 at = puff.transform.position;
        play.Do("run 0.2");
        // The puff drifts up and to the right and is gone within half a second.
        Assert.True(puff.transform.position.x > at.x && puff.transform.position.y > at.y);
        play.Do("run 0.3");
        Assert.False(puff);
        // Once slowed to 30, the shell's next hit makes no PuffHit.
        Move("CannonShell(Clone)", 30);
        play.Do("hit CannonShell(Clone) Rock");
        Assert.Null(Play.Find("PuffHit(Clone)"));
    }

    [Fact]
    public void TheWalkingTargetTurnsAtItsMarksAndABlowShellsBlastKillsIt()
    {
        Play play = new Play();
        // Seed 6 is set before the load, so the shells each cannon fires come in the same order
        // every run.
        Random.InitState(6);
        play.Do("load 21", "run 0.5");
        Transform target = Play.Find("Target").transform;
        float min = 200, max = 0;
        for (int i = 0; i < 7; i++)  // the left cannon's fourth shell is a Blow shell
        {
            // Even rounds fire Cannon2 on the left and odd rounds Cannon on the right; each round
            // runs 10 s, the last one 5.5 s, and the target's x is sampled every 0.5 s.
            play.Do(i % 2 == 0 ? "press Cannon2" : "press Cannon", i % 2 == 0 ? "drag -50 10" : "drag 50 10", "release");
            for (int s = 0; s < (i < 6 ? 20 : 11); s++)
            {
                play.Do("run 0.5");
                min = Mathf.Min(min, target.position.x);
                max = Mathf.Max(max, target.position.x);
            }
        }
        // The target turns at its marks near 94 and 106.
        Assert.InRange(min, 93.5f, 94.5f);
        Assert.InRange(max, 105.5f, 106.5f);
        Assert.Contains("Target: king", Host.triggers);

        play.Do("run 0.05", "hit BlowShell(Clone) Target");  // the blast at 6.6 from the figure
        Assert.Contains("Explosion: damajed", Host.triggers);
        Assert.Contains("BlowShell(Clone): explosion", Host.sounds);
        Assert.False(target.GetComponent<Walking>().enabled);
        Assert.All(target.GetComponentsInChildren<SpriteRenderer>(), r => Assert.False(r.enabled));
        Assert.False(Singleton.instance.StopGame);  // the king, 6.7 away, takes 24 / 6.7 of its 6
    }
}
