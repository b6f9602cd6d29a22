// Scene 26, "demolition": Mission Demolition. The slingshot (Player) stands at x -40, the castle of the
// current level at x 40 on the ground (y -10); the camera shows 45 units up and down.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class DemolitionScene
{
    /// <summary>
    /// The ground is built first because the camera's Bottom needs it, and the player and castle
    /// exist before ProjectileFollow is wired to them.
    /// </summary>
    public static void Build()
    {
        GameObject ground = Shown("Ground", null, 0, -10, "ground", typeof(BoxCollider2D));
        // The 300 by 2 box centered at y -10 has its top at y -9, the height used for castlePos
        // below.
        ground.GetComponent<BoxCollider2D>().size = new Vector2(300, 2);

        GameObject camera = Obj("Main Camera", null, 0, 35, typeof(Camera), typeof(FollowCam));
        camera.tag = "MainCamera";
        // Obj leaves z at 0, so this line gives the camera its z of -10.
        camera.transform.position = new Vector3(0, 35, -10);
        camera.GetComponent<FollowCam>().Bottom = ground.transform;

        Obj("Singleton", null, 0, 0, typeof(Singleton));
        GameObject canvas = Obj("Canvas", null, 0, 0, typeof(RectTransform));
        Text level = Obj("GT_Level", canvas, 1180, 690, typeof(RectTransform), typeof(Text), typeof(BestFitOutline)).GetComponent<Text>();
        Text score = Obj("GT_Score", canvas, 1180, 660, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

        GameObject player = Shown("Player", null, -40, -4, "slingshot");
        GameObject castle = Obj("Castle", null, 40, 5);
        Obj("ViewBoth", null, 0, 5);

        GameObject projectile = Shown("Projectile", null, -40, 2, "projectile", typeof(Rigidbody2D), typeof(CircleCollider2D));
        projectile.tag = "Damager";
        // The projectile stays kinematic at the slingshot until something makes it dynamic, for
        // example the push command.
        projectile.GetComponent<Rigidbody2D>().isKinematic = true;

        ProjectileFollow follow = Obj("ProjectileFollower", null, -40, -8, typeof(ProjectileFollow)).GetComponent<ProjectileFollow>();
        follow.projectile = projectile.transform;
        follow.slingshot = player.transform;
        follow.slingshot2 = castle.transform;
        follow.farLeft = player.transform;
        follow.farRight = castle.transform;

        MissionDemolission mission = Obj("MissionDemolition", null, 0, 0, typeof(MissionDemolission)).GetComponent<MissionDemolission>();
        // Two castle prefabs, with one and two floors.
        mission.castles = new[] { Castle("Castle_0", 1), Castle("Castle_1", 2) };
        mission.castlePos = new Vector3(40, -9);
        mission.gtlevel = level;
        mission.gtScore = score;

        Obj("LevelSwitch", null, 0, 0, typeof(Swich));
    }

    /// <summary>A castle prefab: floors of two walls and a slab, with the goal on top.</summary>
    static GameObject Castle(string name, int floors)
    {
        GameObject castle = Obj(name, null, 0, 0);
        for (int f = 0; f < floors; f++)
        {
            // Floor f has walls centered at 5 + 11f, which span 11f to 10 + 11f, and a slab from
            // 10 + 11f to 11 + 11f. With two floors the top slab ends at 22 and the 4-unit goal at
            // 25 spans 23 to 27.
            Block("Wall", castle, -6, 5 + 11 * f, 2, 10);
            Block("Wall", castle, 6, 5 + 11 * f, 2, 10);
            Block("Slab", castle, 0, 10.5f + 11 * f, 14, 1);
        }
        GameObject goal = Block("Goal", castle, 0, 11 * floors + 3, 4, 4);
        goal.AddComponent<Goal>();
        // The goal's material is a translucent yellow, at alpha 0.25.
        goal.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 0, 0.25f);
        return Prefab(castle);
    }

    static GameObject Block(string name, GameObject castle, float x, float y, float width, float height)
    {
        // Each block's placeholder sprite is its lower-cased name: wall, slab or goal.
        GameObject block = Shown(name, castle, x, y, name.ToLower(), typeof(BoxCollider2D), typeof(Rigidbody2D));
        block.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return block;
    }

    static GameObject Shown(string name, GameObject parent, float x, float y, string sprite, params Type[] components)
    {
        GameObject go = Obj(name, parent, x, y, components);
        go.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
        return go;
    }
}
