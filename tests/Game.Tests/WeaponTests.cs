using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Level 1 after the instruction: the left player's three weapons and the change of turn.
public class WeaponTests
{
    static Play Battle(params string[] lines)
    {
        UnityEngine.Random.InitState(4);
        return new Play("load 1", "run 1", "tap Instruct Destroy", "run 3.5").Do(lines);
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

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

    static bool Kinematic(bool left) { return Singleton.instance.GetCastelRigidbodies(left).All(b => b.isKinematic); }

    static GameObject[] Marks() { return GameObject.FindGameObjectsWithTag("mark"); }

    static string Sprite(string name) { return Play.Find(name).GetComponent<UnityEngine.UI.Image>().sprite.name; }

    [Fact]
    public void CatapultHoldsTheAsteroidWithinThreeAndLaunchesItTowardTheCentre()
    {
        Play play = Battle("press Asteroid", "drag -80 -1");
        GameObject ast = Play.Find("Asteroid");
        Assert.Equal(-78, ast.transform.position.x, 4);
        LineRenderer strings = Play.Find("cataFront").GetComponent<LineRenderer>();
        Assert.Equal(-79.5f, strings.positions[1].x, 4);  // the hold point: past the asteroid by its radius
        SpriteRenderer crystal = Play.Find("Crystal").GetComponent<SpriteRenderer>();
        Assert.Equal(Play.Find("Crystal").GetComponent<ColorScript>().lightColor, crystal.color);
        Assert.True(Kinematic(false));

        play.Do("drag -76.63 -2.63", "release");
        Rigidbody2D body = ast.GetComponent<Rigidbody2D>();
        Assert.Equal(1.63f * 18, body.velocity.x, 3);
        Assert.False(strings.enabled);
        Assert.True(Kinematic(true));
        Assert.False(Kinematic(false));

        play.Do("run 3");
        Assert.Same(ast, FollowCam.S.poi());
        Assert.InRange(Camera.main.transform.position.x, 0, ast.transform.position.x);
        GameObject[] marks = Marks();
        float vx = body.velocity.x;
        Assert.InRange((marks[1].transform.position.x - marks[0].transform.position.x) / vx, 0.1f, 0.12f);  // fast
        Assert.InRange((marks[^1].transform.position.x - marks[^2].transform.position.x) / vx, 0.21f, 0.23f);  // below 30
    }

    [Fact]
    public void TurnPassesToTheComputerWhenTheShotLiesStillAndComesBack()
    {
        Play play = Battle("press Asteroid", "drag -76.63 -2.63", "release");
        Rigidbody2D body = Play.Find("Asteroid").GetComponent<Rigidbody2D>();
        RunUntil(() => body.IsSleeping(), 8);
        play.Do("run 1.6");
        Assert.True(Singleton.instance.leftToShot);
        RunUntil(() => !Singleton.instance.leftToShot, 0.4f);

        Assert.Equal(new Vector3(75, -1), Play.Find("Asteroid2(Clone)").transform.position);
        Assert.Same(Singleton.instance.CatapultTransform2, FollowCam.S.poi());
        Assert.True(Play.Find("Cannon").GetComponent<CannonShooting>().redy);
        Assert.True(Play.Find("Catapult_SU2_2").GetComponent<SlingShot2>().redy);
        Assert.True(Play.Find("Asteroid2(Clone)").GetComponent<ProjectileDragging2>().redy);
        Assert.Single(new[] { ProjectileDragging2.MyTurn, SlingShot2.MyTurn, CannonShooting.MyTurn }, t => t);
        play.Do("run 0.1");
        Assert.All(Marks(), m => Assert.False(m.GetComponent<Renderer>().enabled));

        RunUntil(() => Singleton.instance.leftToShot, 30);
        play.Do("run 0.1");
        Assert.Equal(new Vector3(-75, -1), Play.Find("Asteroid(Clone)").transform.position);
        Assert.True(Marks().Length > 10);
        Assert.All(Marks(), m => Assert.True(m.GetComponent<Renderer>().enabled));
        play.Do("press Asteroid(Clone)", "drag -76.63 -2.63", "release");
        Assert.Single(Marks());
    }

    [Fact]
    public void ShotLeavingTheArenaIsDestroyedAndPassesTheTurnAtOnce()
    {
        Play play = Battle("press Asteroid", "drag -78 -4", "release", "run 1.5", "leave Asteroid Resetter", "run 0.7");
        Assert.False(Singleton.instance.leftToShot);
        Assert.NotEqual(Vector2.zero, Play.Find("Asteroid").GetComponent<Rigidbody2D>().velocity);
        play.Do("run 0.4");
        Assert.Null(Play.Find("Asteroid"));
    }

    [Fact]
    public void SplitSpellClonesTheFlyingAsteroidAndSpendsMana()
    {
        Play play = Battle("tap Gui shitfuckingstuipidshit");
        Assert.Equal("spell on", Sprite("Button"));
        play.Do("press Asteroid", "drag -76.63 -2.63", "release", "run 1");
        Assert.Equal("spell off", Sprite("Button"));
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));

        play.Do("press -40 0", "release");
        Transform ast = Play.Find("Asteroid").transform;
        Vector2 v = ast.GetComponent<Rigidbody2D>().velocity;
        GameObject[] clones = Host.objects.Where(o => o.name == "MagikAsteroid(Clone)").ToArray();
        Assert.Equal(2, clones.Length);
        Assert.Equal(ast.position.y + 3.5f, clones[0].transform.position.y, 4);
        Assert.Equal(ast.position.y - 3.5f, clones[1].transform.position.y, 4);
        Assert.Equal(v.y + 5, clones[0].GetComponent<Rigidbody2D>().velocity.y, 4);
        Assert.Equal(v.y - 5, clones[1].GetComponent<Rigidbody2D>().velocity.y, 4);
        Assert.NotNull(Play.Find("MagikPuff(Clone)"));
        Assert.Equal(2, Play.Find("CatapultFrontSprite").GetComponent<Mana>().mana);
    }

    [Fact]
    public void SplitNeedsManaAndASpeedOfTen()
    {
        Play play = new Play("load 1");
        Play.Find("CatapultFrontSprite").GetComponent<Mana>().mana = 0;
        play.Do("run 1", "tap Instruct Destroy", "run 3.5", "tap Gui shitfuckingstuipidshit");
        Assert.Equal("spell none", Sprite("Button"));
        play.Do("press Asteroid", "drag -76.63 -2.63", "release", "run 1", "press -40 0", "release");
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));

        play = Battle("tap Gui shitfuckingstuipidshit", "press Asteroid", "drag -75.3 -1.3", "release", "run 0.2", "press -40 0", "release");
        Assert.Null(Play.Find("MagikAsteroid(Clone)"));
        Assert.Equal(3, Play.Find("CatapultFrontSprite").GetComponent<Mana>().mana);
    }
}
