/*
 * xUnit tests that run whole game sessions through Play scripts of text steps and then check the
 * results in scene state, PlayerPrefs and what Host recorded (sounds, labels, triggers, ads,
 * objects). The static helpers at the top read the active build index, the main camera's x, the
 * PauseMenu rect, the music source, an Image's sprite name, the CombatUnits present and how often
 * one sound entry was logged. Each test starts a Play with its first steps and continues it with
 * Do, so every assertion sees the state reached at that point of the script. Some tests seed
 * UnityEngine.Random first so that spawns and the other side's play repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleUiTests
{
    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }
    static float CamX { get { return Camera.main.transform.position.x; } }
    static RectTransform Menu { get { return (RectTransform)Play.Find("PauseMenu").transform; } }
    static AudioSource Music { get { return BackSoundManager.Instance.myAudio; } }
    /// <summary>
    /// Throws instead of returning null when the object or its sprite is missing, so each call also
    /// checks that the named object exists.
    /// </summary>
    static string Sprite(string name) { return Play.Find(name).GetComponent<Image>().sprite.name; }
    /// <summary>
    /// Keeps the order of Host.objects, so index 1 in the infantry test is the second CombatUnit
    /// listed there.
    /// </summary>
    static CombatUnit[] Infantry() { return Host.objects.Select(o => o.GetComponent<CombatUnit>()).Where(u => u != null).ToArray(); }
    /// <summary>
    /// Counts exact entries of the sound log, which reads as "source name: clip", for example
    /// "AudioSourse(Clone): Hit".
    /// </summary>
    static int Played(string sound) { return Host.sounds.Count(s => s == sound); }

    [Fact]
    public void PauseStopsTimeSlidesTheMenuInAndBlocksShootingEscapeAfterTheEndGoesToTheMap()
    {
        // Starting from scene 0 before level 3 follows the game's path from the map; Music reads
        // BackSoundManager.Instance from then on.
        Play play = new Play("load 0", "run 0.5", "load 3", "run 0.5");
        Assert.True(Music.isPlaying);
        // The run of one second after the Puase tap gives the menu time to finish sliding; both
        // offsets at zero mean it sits exactly on its anchors.
        play.Do("tap Gui Puase", "run 1");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Play.Find("Shadow"));
        Assert.Equal("pause on", Sprite("Pause"));
        Assert.False(Music.isPlaying);
        Assert.Equal(Vector2.zero, Menu.offsetMin);
        Assert.Equal(Vector2.zero, Menu.offsetMax);
        // A drag and release on the asteroid while paused must not launch it, so flyNotFly stays
        // false.
        play.Do("press Asteroid", "drag -78 -4", "release", "run 1");
        Assert.False(Singleton.instance.flyNotFly);

        // Escape while paused resumes at once: time scale, the Shadow object, the sprite and the
        // music all come back in the same step.
        play.Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Find("Shadow"));
        Assert.Equal("pause off", Sprite("Pause"));
        Assert.True(Music.isPlaying);
        play.Do("run 1");
        // One more second of play slides the menu back out until offsetMin.x reaches -320.
        Assert.Equal(-320, Menu.offsetMin.x);

        // Two hits on Body and eight seconds of play bring the end of the game, so the next Escape
        // leads to the map (scene 0) instead of pausing.
        play.Do("press Asteroid", "drag -78 -4", "release", "hit Asteroid Body", "hit Asteroid Body", "run 8");
        Assert.True(Gui.Instance.endGame);
        play.Do("key Escape", "run 0.1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void MuteSilencesEveryScriptAndLowGraphicsStartsBattlesWithoutTheBackgroundFight()
    {
        Gui.mute = false;  // a fresh start of the game
        Gui.lowGraphic = false;
        Play play = new Play("load 0", "run 0.5", "load 3", "run 0.5", "tap Gui Mute");
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        Assert.Equal(0, Music.volume);
        Assert.Equal("sound on", Sprite("Mute"));
        // A snapshot of the sound log; while muted no entry may be added, not even for a shot that
        // hits a rock.
        int sounds = Host.sounds.Count;
        play.Do("press Asteroid", "drag -78 -4", "release", "hit Asteroid Rock", "run 0.5");
        Assert.Equal(sounds, Host.sounds.Count);

        // Unmuting restores volume 0.03, and the very next rock hit logs exactly one Hit, so the
        // change reaches the other scripts at once.
        play.Do("tap Gui Mute", "hit Asteroid Rock");
        Assert.Equal(0, PlayerPrefs.GetInt("mute"));
        Assert.Equal(0.03f, Music.volume);
        Assert.Equal("sound off", Sprite("Mute"));
        Assert.Equal(1, Played("AudioSourse(Clone): Hit"));

        // GraphicSettings stores 1 under "Graph"; with it set, nine seconds of level 4 spawn no
        // CombatUnit at all.
        play.Do("tap Gui GraphicSettings");
        Assert.Equal(1, PlayerPrefs.GetInt("Graph"));
        Assert.Equal("graphics off", Sprite("Mute (1)"));
        play.Do("load 4", "run 9");
        Assert.Empty(Infantry());
    }

    [Fact]
    public void LevelButtonsRestartMoveOnGoBackToTheMapAndGoRoundTheArenas()
    {
        // A fixed seed makes what follows the shot repeat between runs.
        UnityEngine.Random.InitState(1);
        Play play = new Play("load 3", "run 0.5", "press Asteroid", "drag -78 -4", "release", "run 10");
        // After the shot, leftToShot is false and one of the three weapon classes holds the turn;
        // Restart must clear both of them.
        Assert.False(Singleton.instance.leftToShot);
        Assert.True(SlingShot2.MyTurn || CannonShooting.MyTurn || ProjectileDragging2.MyTurn);
        play.Do("tap Gui Restart", "run 0.5");
        Assert.Equal(3, Scene);
        Assert.True(Singleton.instance.leftToShot);
        Assert.False(SlingShot2.MyTurn || CannonShooting.MyTurn || ProjectileDragging2.MyTurn);

        // While level 3 is not conquered, NextLevel adds no Loading object and the scene stays 3;
        // after CastelConcured(3) the same tap loads scene 4.
        Commands.Tap(Play.Find("Gui"), "NextLevel");
        Assert.Null(Play.Find("Loading"));  // not conquered yet: nothing happens
        play.Do("run 0.1");
        Assert.Equal(3, Scene);
        SaveRecords.CastelConcured(3);
        Commands.Tap(Play.Find("Gui"), "NextLevel");
        Assert.NotNull(Play.Find("Loading"));
        play.Do("run 0.1");
        Assert.Equal(4, Scene);

        play.Do("load 3", "run 0.1");
        Commands.Tap(Play.Find("Gui"), "MainManue");
        Assert.NotNull(Play.Find("Loading"));
        // BackFromGame carries the level number over to the map scene, which uses it to place the
        // camera.
        Assert.Equal(3, Settings.BackFromGame);
        play.Do("run 0.5");
        Assert.Equal(0, Scene);
        Assert.Equal(310, CamX);  // the map looks at level 3's castle

        // In the arenas NextMultyLevel goes from 24 to 25 and then from 25 back to 21, so the
        // arena levels cycle.
        play.Do("load 24", "run 0.1");
        Commands.Tap(Play.Find("Gui"), "NextMultyLevel");
        Assert.NotNull(Play.Find("Loading"));
        play.Do("run 0.1");
        Assert.Equal(25, Scene);
        play.Do("tap Gui NextMultyLevel");
        Assert.Equal(21, Scene);
    }

    [Fact]
    public void InstructionPausesTheFirstVisitShowsTheFortressWhenSkippedAndIsNotShownAgain()
    {
        // Clicking Castle1 on the map opens scene 1, where the instruction pauses the game on a
        // first visit and SeenInstruct(1) is already true.
        Play play = new Play("load 0", "run 0.5", "click Castle1", "run 1");
        Assert.Equal(1, Scene);
        Assert.True(Singleton.instance.Pause);
        Assert.True(SaveRecords.SeenInstruct(1));
        Assert.NotNull(Play.Find("Button (2)"));

        // Destroy closes the instruction and hands control back: the pause and flyNotFly clear and
        // the catapult's front LineRenderer is switched on.
        play.Do("tap Instruct Destroy");
        Assert.Null(Play.Find("Button (2)"));
        Assert.False(Singleton.instance.Pause);
        Assert.False(Singleton.instance.flyNotFly);
        Assert.True(Play.Find("cataFront").GetComponent<LineRenderer>().enabled);
        // After skipping on level 1 the camera pans to the fortress near x 100 within 1.5 s and is
        // back near -75 two seconds later.
        play.Do("run 1.5");
        Assert.InRange(CamX, 95, 105);
        play.Do("run 2");
        Assert.InRange(CamX, -80, -70);

        // Once the visit is recorded, reloading level 1 shows no Instruct object and leaves the
        // game unpaused.
        play.Do("load 1", "run 0.5");
        Assert.Null(Play.Find("Instruct"));
        Assert.Null(Play.Find("Button (2)"));
        Assert.False(Singleton.instance.Pause);
    }

    [Fact]
    public void InstructionAnimationEventsSwitchTheLinesAndTheCannonBoom()
    {
        // Each tap calls the named method on Instruct as an animation event would: DestroyLines
        // and RendererSetup switch the front line off and on, while CannonAnimation and AnimOff
        // set and clear the animator's boom flag.
        Play play = new Play("load 2", "run 0.5", "tap Instruct DestroyLines");
        LineRenderer strings = Play.Find("cataFront").GetComponent<LineRenderer>();
        Animator boom = Play.Find("CannonInstructAnim").GetComponent<Animator>();
        Assert.False(strings.enabled);
        play.Do("tap Instruct RendererSetup");
        Assert.True(strings.enabled);
        play.Do("tap Instruct CannonAnimation");
        Assert.True(boom.GetBool("boom"));
        play.Do("tap Instruct AnimOff");
        Assert.False(boom.GetBool("boom"));

        play.Do("tap Instruct Destroy", "run 3");  // level 2: no look at the fortress
        Assert.InRange(CamX, -80, -70);
    }

    [Fact]
    public void CameraPansGlidesZoomsAndTurnsWithinItsLimitsAndFollowsTheShot()
    {
        // A press at world point -40,20 dragged to -60 pans the camera; after the release it keeps
        // gliding, more than 10 units further in two seconds.
        Play play = new Play("load 3", "run 1", "press -40 20", "drag -50 20", "drag -60 20");
        float panned = CamX;
        Assert.InRange(panned, -60, 100);
        play.Do("release", "run 2");
        Assert.True(CamX > panned + 10);
        // A long drag to the left stops at the right limit 179, and a long drag to the right stops
        // at the left limit -114, each after a second of glide.
        play.Do("press 100 20", "drag -140 20", "release", "run 1");
        Assert.Equal(179, CamX);
        play.Do("press -100 20", "drag 250 20", "release", "run 1");
        Assert.Equal(-114, CamX);

        play.Do("scroll 1");
        Assert.Equal(55, Camera.main.orthographicSize);
        Assert.Equal(40, Camera.main.transform.position.y);  // the ground (-15) at the bottom
        play.Do("scroll 3");
        Assert.Equal(55, Camera.main.orthographicSize);
        // A pinch from 10 to 12 apart zooms in part way; one from 5 to 30 reaches the lower limit
        // 45, which puts y at 45 - 15 = 30.
        play.Do("pinch 10 12");
        Assert.InRange(Camera.main.orthographicSize, 45.1f, 54.9f);
        play.Do("pinch 5 30");
        Assert.Equal(45, Camera.main.orthographicSize);
        Assert.Equal(30, Camera.main.transform.position.y);

        // SeeCastel2 and SeeCastel1 glide the camera to about 100 and -100 within three seconds
        // each.
        play.Do("tap Main Camera SeeCastel2", "run 3");
        Assert.InRange(CamX, 95, 105);
        play.Do("tap Main Camera SeeCastel1", "run 3");
        Assert.InRange(CamX, -105, -95);

        // While a shot is being aimed, the camera neither pans with the drag nor zooms on scroll;
        // after the release it follows the asteroid, keeping it within 20 of the centre and y at
        // the size minus 15.
        float x = CamX;
        play.Do("press Asteroid", "drag -78 -4", "scroll 1");
        Assert.Equal(x, CamX);
        Assert.Equal(45, Camera.main.orthographicSize);
        play.Do("release", "run 1.5");
        Assert.True(CamX > x + 20);
        Assert.InRange(Play.Find("Asteroid").transform.position.x - CamX, -20, 20);
        Assert.Equal(Camera.main.orthographicSize - 15, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void PressingOneOfYourOwnWeaponsHoldsTheCameraUntilTheRelease()
    {
        Play play = new Play("load 3", "run 1", "press Cannon", "drag 56 -8");
        Assert.False(Units.sight);  // the computer's cannon
        Assert.True(CamX > -70);
        // Cannon2 is the player's own weapon: Units.sight stays set from the press to the release,
        // and the camera x does not move during the drag.
        play.Do("release", "run 1", "press Cannon2");
        Assert.True(Units.sight);
        float x = CamX;
        play.Do("drag -76 -8");
        Assert.Equal(x, CamX);
        play.Do("release");
        Assert.False(Units.sight);

        play.Do("load 21", "run 1", "press Cannon");  // two players: the right side's cannon on the left's turn
        Assert.False(Units.sight);
    }

    [Fact]
    public void BackgroundInfantryMarchMeetFightDieOrLeaveAndComeBackFromThePool()
    {
        // Seed 6 fixes spawn times and planes, so the run times below line up with the events
        // named in the comments.
        UnityEngine.Random.InitState(6);
        Play play = new Play("load 3", "run 4.6");
        // At 4.6 s exactly one unit exists, a left one, and by 8.6 s a right one has joined it as
        // the second.
        CombatUnit walker = Assert.Single(Infantry());
        Assert.False(walker.IsRightSide);
        play.Do("run 4");
        Assert.True(Infantry()[1].IsRightSide);

        play.Do("run 17");  // 25.6 s: the first one left at the far edge, into the pool
        Assert.False(walker.gameObject.activeSelf);
        Assert.Equal("left_container_0", walker.transform.parent.name);
        play.Do("run 3.5");  // spawned again from the pool, on the other plane
        Assert.True(walker.gameObject.activeSelf);
        Assert.Equal(1, walker.PlaneNumber);

        play.Do("run 2");  // met the first one from the right
        // Infantry()[1] is the right unit that the walker met; the engagement holds on both sides,
        // and walker.engagedUnit points to it.
        CombatUnit enemy = Infantry()[1];
        Assert.True(walker.Engaged && enemy.Engaged);
        Assert.Same(enemy, walker.engagedUnit);
        play.Do("run 1.6");
        Assert.InRange(enemy.AttackedTime - Time.time, 0, 1.5f);  // an attack each cooldown
        Assert.Contains(Host.triggers, t => t.StartsWith(enemy.name + ": attack_"));

        // KickEnemyAss on the enemy lands its hit on the walker: one tap leaves it 7 health, and
        // four taps in all trigger its death.
        Commands.Tap(enemy.gameObject, "KickEnemyAss");
        Assert.Equal(7, walker.CurrentHealthPoints);
        for (int i = 0; i < 3; i++) Commands.Tap(enemy.gameObject, "KickEnemyAss");
        Assert.Contains(walker.name + ": death", Host.triggers);
        // With its foe dead, the enemy walks on, and its x falls within half a second.
        Assert.True(enemy.Moving);
        float x = enemy.transform.position.x;
        play.Do("run 0.5");
        Assert.True(enemy.transform.position.x < x);
        Commands.Tap(walker.gameObject, "Disappear");  // the death animation's end
        Assert.False(walker.gameObject.activeSelf);
        Assert.Equal("left_container_0", walker.transform.parent.name);

        play.Do("press 0 20", "drag -40 20");  // the layers slide with the camera
        // relative maps CamX from -115..180 onto -1..1; the layer should sit at 32.5 plus relative
        // times (295 + 160 - 250) / 2 = 102.5, to two decimals.
        float relative = (CamX + 115) / 295 * 2 - 1;
        Assert.Equal(32.5f + relative * (295 + 160 - 250) / 2, Play.Find("BackgroundLayer0").transform.position.x, 2);
    }

    [Fact]
    public void MusicWaitsWhileTheInstructionPausesPlayAndComesBack180SecondsAfterItEnds()
    {
        Play play = new Play();
        PlayerPrefs.SetInt("Graph", 1);  // no background fight: a lighter frame
        // Clicking Castle1 opens level 1, where the instruction holds play; in three seconds no
        // background music entry is logged.
        play.Do("load 0", "run 0.5", "click Castle1", "run 3");
        Assert.Single(Host.objects, o => o.GetComponent<BackSoundManager>() != null);  // the map's, kept
        Assert.Equal(0, Played("BackSoundManager: background music"));
        // Closing the instruction logs the track once, even though Music.isPlaying reads false
        // afterwards.
        play.Do("tap Instruct Destroy", "run 2");
        Assert.Equal(1, Played("BackSoundManager: background music"));
        Assert.False(Music.isPlaying);
        // At 178 s after Destroy there is still one entry and at 182 s a second, which brackets
        // the 180 s wait.
        play.Do("run 176");
        Assert.Equal(1, Played("BackSoundManager: background music"));
        play.Do("run 4");
        Assert.Equal(2, Played("BackSoundManager: background music"));
    }

    [Fact]
    public void EveryEleventhBattleShowsAnAd()
    {
        Play play = new Play();
        // Ten loads of level 3 raise the "ads" count to 10 without an ad; the eleventh load shows
        // one and resets the count to 0, and the twelfth counts 1 again.
        for (int i = 0; i < 10; i++) play.Do("load 3", "run 0.1");
        Assert.Equal(0, Host.adsShown);
        Assert.Equal(10, PlayerPrefs.GetInt("ads"));
        play.Do("load 4", "run 0.1");
        Assert.Equal(1, Host.adsShown);
        Assert.Equal(0, PlayerPrefs.GetInt("ads"));
        play.Do("load 5", "run 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
    }
}
