/*
 * Plays the map scene (build index 0) and the demolition scene through typed commands, and checks
 * what a player would see and reach. SaveRecords values written before the map loads decide which
 * castles look conquered, starred, open or locked, and whether a click loads a level's scene. The
 * other tests cover the camera, the settings slide, the quit request, the mute record, the
 * demolition HUD, the camera follower and the move to the next castle. The last test calls
 * BestFitOutline's vertex pass directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Finds the named object and returns its SpriteRenderer, whose sprite name and colour show a
    /// castle's state.
    /// </summary>
    static SpriteRenderer Sprite(string name) { return Play.Find(name).GetComponent<SpriteRenderer>(); }

    [Fact]
    public void MapOpensCastlesFromTheRecordsAndLoadsTheClickedLevel()
    {
        Play play = new Play();
        // The records are written after the Play is built, because its constructor calls
        // Host.Reset, so they are in place when the map loads. Level 1 gets a score of 25000, two
        // stars and a conquest.
        SaveRecords.SetScore(25000, 1);
        SaveRecords.SetStars(2, 1);
        SaveRecords.CastelConcured(1);
        play.Do("load 0", "run 0.5");

        Assert.Equal("castle conquered", Sprite("Castle1").sprite.name);
        Assert.Equal("star 2", Play.Find("Castle1").GetComponent<LodeLevelNum>().Stars[1].GetComponent<SpriteRenderer>().sprite.name);
        // With castle 1 conquered, the child at index 4 of Road1 becomes active.
        Assert.True(Play.Find("Road1").transform.GetChild(4).gameObject.activeSelf);
        // Castle 2 follows the conquered castle 1 and is drawn in plain white as open, while
        // castle 3 keeps a tint as locked.
        Assert.Equal(Color.white, Sprite("Castle2").color);
        Assert.NotEqual(Color.white, Sprite("Castle3").color);

        // Clicking the locked castle leaves the map as the active scene.
        play.Do("click Castle3", "run 1");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        // While it is pressed, the open castle takes a tint; only the release loads its level,
        // build index 2.
        play.Do("press Castle2");
        Assert.NotEqual(Color.white, Sprite("Castle2").color);
        play.Do("release", "run 1");
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MapButtonsMoveTheCameraSlideTheSettingsAndQuit()
    {
        // Multy moves the camera to negative x, and the first Escape brings it back to the 0–200
        // range without asking to quit.
        Play play = new Play("load 0", "run 0.5", "click Multy", "run 2");
        Assert.True(Camera.main.transform.position.x < 0);
        play.Do("key Escape", "run 3");
        Assert.InRange(Camera.main.transform.position.x, 0, 200);
        Assert.False(Host.quitRequested);
        // A second Escape, with the camera already home, sets Host.quitRequested.
        play.Do("key Escape");
        Assert.True(Host.quitRequested);

        // Settings works as a toggle: the first click slides the panel in and enables the sound
        // button's collider, and the second click disables it again.
        play.Do("click Settings", "run 2");
        Assert.True(Play.Find("SoundButton").GetComponent<CircleCollider2D>().enabled);
        play.Do("click Settings", "run 2");
        Assert.False(Play.Find("SoundButton").GetComponent<CircleCollider2D>().enabled);
    }

    [Fact]
    public void MapSoundButtonTogglesTheMuteRecord()
    {
        Play play = new Play("load 0", "run 0.5");
        // The mute value is read before the click, so the test holds whichever value the record
        // starts with.
        int before = PlayerPrefs.GetInt("mute");
        play.Do("click MenuSound");
        Assert.NotEqual(before, PlayerPrefs.GetInt("mute"));
        bool muted = PlayerPrefs.GetInt("mute") == 1;
        Assert.Equal(muted ? "music off" : "music on", Sprite("MenuSound").sprite.name);
        // The background source plays at 0.03 when sound is on and at 0 when muted.
        Assert.Equal(muted ? 0 : 0.03f, Play.Find("GUIobg").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void DemolitionShowsTheHudSwitchesViewsAndMovesOnAtTheGoal()
    {
        Play play = new Play("load demolition", "run 0.5");
        Assert.Equal("Level  1", Play.Find("GT_Level").GetComponent<Text>().text);
        Assert.Equal("Shots Taken   0", Play.Find("GT_Score").GetComponent<Text>().text);
        // Show Slingshot moves the camera to roughly x = -40.
        play.Do("gui Show Slingshot", "run 2");
        Assert.InRange(Camera.main.transform.position.x, -42, -38);

        Transform follower = Play.Find("ProjectileFollower").transform;
        // While the pushed projectile is below x = 40, the follower matches its x; later it stays
        // at 40 as the projectile flies on.
        play.Do("push Projectile 30 20", "run 1");
        Assert.Equal(Play.Find("Projectile").transform.position.x, follower.position.x);
        play.Do("run 3");
        Assert.True(Play.Find("Projectile").transform.position.x > 40);
        Assert.Equal(40, follower.position.x);

        GameObject goal = Play.Find("Goal");
        // Hitting the goal makes its material fully opaque, and 2.5 s later the HUD reads level 2.
        play.Do("hit Projectile Goal");
        Assert.Equal(1, goal.GetComponent<Renderer>().material.color.a);
        play.Do("run 2.5");
        Assert.Equal("Level  2", Play.Find("GT_Level").GetComponent<Text>().text);
        Assert.NotNull(Play.Find("Castle_1(Clone)"));
        Assert.Null(Play.Find("Castle_0(Clone)"));  // the old castle is gone
        play.Do("push Wall 10 0", "run 0.5");  // its blocks are bodies: a blow moves them
        // Checked to one decimal place: a push of 10 moves the wall to about x = 51.
        Assert.Equal(51, Play.Find("Wall").transform.position.x, 1);

        // The Load Level GUI action returns to the map, build index 0.
        play.Do("gui Load Level", "run 0.1");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BestFitOutlineAddsFourScaledShadowCopiesOnlyWhenActive()
    {
        Host.Reset();
        GameObject go = new GameObject("Title", typeof(Text), typeof(BestFitOutline));
        Text text = go.GetComponent<Text>();
        Shadow outline = go.GetComponent<BestFitOutline>();  // the UI's vertex pass calls it through the base
        outline.effectDistance = new Vector2(2, 1);
        List<UIVertex> verts = new List<UIVertex> { new UIVertex { position = new Vector3(10, 10) } };

        // One vertex with distance (2, 1) becomes five: four copies offset by ±2 in x and ±1 in y,
        // starting at (+2, +1) and (+2, -1), and then the original at the end.
        outline.ModifyVertices(verts);
        Assert.Equal(5, verts.Count);
        Assert.Equal(new Vector3(12, 11), verts[0].position);
        Assert.Equal(new Vector3(12, 9), verts[1].position);
        Assert.Equal(new Vector3(8, 9), verts[3].position);
        Assert.Equal(new Vector3(10, 10), verts[4].position);

        // With best fit on, a used size of 20 against a maximum of 41 shrinks the offset: the
        // first copy of a vertex at the origin lands at (1, 0.5), half the full distance.
        text.resizeTextForBestFit = true;
        text.resizeTextMaxSize = 41;
        text.cachedTextGenerator.fontSizeUsedForBestFit = 20;
        verts = new List<UIVertex> { new UIVertex { position = Vector3.zero } };
        outline.ModifyVertices(verts);
        Assert.Equal(new Vector3(1, 0.5f), verts[0].position);

        // When disabled, the effect leaves the list untouched.
        outline.enabled = false;
        verts = new List<UIVertex> { new UIVertex() };
        outline.ModifyVertices(verts);
        Assert.Single(verts);
    }
}
