// Scene 0, "strategy": the world map menu. The main view is x 0 to 200; the single player castles lie
// to the right of it (x > 200), the multiplayer castle to the left (x < 0). UI objects on the Canvas are
// placed in screen pixels, world objects in world units (the camera shows 45 units up and down).
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MapScene
{
    public static void Build()
    {
        // The 600 by 10 box centered at (150, -45) spans x -150 to 450 and y -50 to -40.
        GameObject ground = Shown("Ground", null, 150, -45, "ground", typeof(BoxCollider2D), typeof(NewStar));
        ground.GetComponent<BoxCollider2D>().size = new Vector2(600, 10);

        GameObject camera = Obj("Main Camera", null, 100, 0, typeof(Camera), typeof(FollowCam));
        camera.tag = "MainCamera";
        // The camera needs z -10 because Obj leaves z at 0.
        camera.transform.position = new Vector3(100, 0, -10);
        FollowCam follow = camera.GetComponent<FollowCam>();
        follow.MainManu = true;
        follow.camXLimit = 400;
        follow.Bottom = ground.transform;

        Obj("Singleton", null, 0, 0, typeof(Singleton));
        GameObject canvas = Obj("Canvas", null, 0, 0, typeof(RectTransform));

        BackSoundManager music = Obj("BackSoundManager", null, 0, 0, typeof(AudioSource), typeof(BackSoundManager)).GetComponent<BackSoundManager>();
        // The AudioSource is assigned to myAudio by hand, and the background clip is put on it.
        music.myAudio = music.GetComponent<AudioSource>();
        music.myAudio.clip = Clip("background music");

        // Castles of the single player campaign, each with the road of lights that leads to it.
        LodeLevelNum castle1 = Castle("Castle1", 230, -20, 1, Road("Road1", 200, -30, 230, -20));
        Castle("Castle2", 270, -12, 2, Road("Road2", 230, -20, 270, -12));
        Castle("Castle3", 310, -22, 3, Road("Road3", 270, -12, 310, -22));
        // The multiplayer castle is level 21, with a road coming from each side of it.
        LodeLevelNum multy = Castle("MultyCastle", -60, -20, 21, Road("RoadLeft", -110, -25, -60, -20));
        multy.Multy = true;
        multy.Roud2 = Road("RoadRight", -10, -25, -60, -20);

        GameObject menuView = Obj("MenuView", null, 100, 0);
        GameObject loading = Shown("LoadingImg", null, 100, 0, "loading");
        loading.SetActive(false);
        GameObject recordsBack = Shown("RecordsBack", null, 180, 38, "back");
        recordsBack.SetActive(false);
        GameObject buttons = Obj("Buttons", null, 100, -10);
        GameObject backWay = Shown("BackWay", null, 215, -38, "arrow left");
        GameObject multBackWay = Shown("MultBackWay", null, -15, -38, "arrow right");

        // The settings button hides the back and sound buttons behind it until it is pressed.
        GameObject back = Shown("BackButton", null, 30, -38, "exit", typeof(CircleCollider2D));
        GameObject sound = Shown("SoundButton", null, 30, -38, "sound on", typeof(CircleCollider2D), typeof(Sound));
        back.GetComponent<CircleCollider2D>().enabled = false;
        sound.GetComponent<CircleCollider2D>().enabled = false;
        sound.GetComponent<Sound>().On = Sprite("sound on");
        sound.GetComponent<Sound>().Off = Sprite("sound off");
        // The three buttons get the same Settings wiring and differ only in parent, position and
        // sprite. Their colliders have radius 5.
        foreach (var (name, parent, x, y) in new[] { ("Settings", null, 30f, -38f), ("Single", buttons, 100f, -5f), ("Multy", buttons, 100f, -20f) })
        {
            GameObject button = Shown(name, parent, x, y, name.ToLower(), typeof(CircleCollider2D), typeof(Settings));
            button.GetComponent<CircleCollider2D>().radius = 5;
            Settings settings = button.GetComponent<Settings>();
            settings.BackButton = back;
            settings.SoundButton = sound;
            settings.BackWay = backWay;
            settings.MultBackWay = multBackWay;
            settings.Single = castle1.gameObject;
            settings.Multy = multy.gameObject;
            settings.MenuButton = menuView;
        }

        // The MenuSound collider has radius 4.
        GameObject menuSound = Shown("MenuSound", null, 170, -38, "music on", typeof(CircleCollider2D), typeof(SondSettings));
        menuSound.GetComponent<CircleCollider2D>().radius = 4;
        menuSound.GetComponent<SondSettings>().On = Sprite("music on");
        menuSound.GetComponent<SondSettings>().Off = Sprite("music off");

        GameObject gui = Shown("GUIobg", null, 100, 0, "map", typeof(AudioSource), typeof(MainManue), typeof(MainMenuSettings));
        gui.GetComponent<AudioSource>().clip = Clip("menu music");
        MainManue menu = gui.GetComponent<MainManue>();
        menu.LoadingImg = loading;
        menu.MenuButton = menuView;
        menu.Buttons = buttons;
        menu.BackButton = recordsBack;
        MainMenuSettings panel = gui.GetComponent<MainMenuSettings>();
        // The sound switch and the settings panel sit on the same canvas pixel, (60, 60).
        panel.sound = Ui("SoundSwitch", canvas, 60, 60, "sound switch");
        panel.backGround = Ui("SettingsPanel", canvas, 60, 60, "panel");

        // The share button drops the VK and Facebook buttons from behind it.
        ShareButtons share = Ui("Share", canvas, 1220, 660, "share").AddComponent<ShareButtons>();
        // Both buttons start on the Share button's own pixel.
        share.Vk = Ui("Vk", canvas, 1220, 660, "vk");
        share.facebook = Ui("Facebook", canvas, 1220, 660, "facebook");

        GameObject title = Obj("Title", null, 100, 32, typeof(TextLayerSet));
        // The shadow is offset 0.3 units right and 0.3 down from the text.
        Obj("TitleShadow", title, 100.3f, 31.7f, typeof(MeshRenderer));
        Obj("TitleText", title, 100, 32, typeof(MeshRenderer));

        Shown("Magician", null, 60, -30, "magician", typeof(Animator), typeof(AnimationTest));
    }

    /// <summary>A level's castle: tagged "castle", clickable, with three hidden stars above it.</summary>
    static LodeLevelNum Castle(string name, float x, float y, int level, GameObject road)
    {
        GameObject go = Shown(name, null, x, y, "castle", typeof(BoxCollider2D), typeof(LodeLevelNum));
        go.tag = "castle";
        // Castle1 at (230, -20) gets a 14 by 14 box and stars at x 226, 230 and 234, y -10.
        go.GetComponent<BoxCollider2D>().size = new Vector2(14, 14);
        LodeLevelNum castle = go.GetComponent<LodeLevelNum>();
        castle.level = level;
        castle.Roud = road;
        castle.Conquered = Sprite("castle conquered");
        castle.StarSprites = Sprites("star 1", "star 2", "star 3");
        // The three stars start hidden.
        castle.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            castle.Stars[i] = Shown("Star" + (i + 1), go, x - 4 + 4 * i, y + 10, "star empty");
            castle.Stars[i].SetActive(false);
        }
        return castle;
    }

    /// <summary>A road of five unlit lights from one point to another.</summary>
    static GameObject Road(string name, float x1, float y1, float x2, float y2)
    {
        // The road object stands at the start point.
        GameObject road = Obj(name, null, x1, y1);
        for (int i = 1; i <= 5; i++)
            Shown("Light" + i, road, x1 + (x2 - x1) * i / 6, y1 + (y2 - y1) * i / 6, "light").SetActive(false);
        return road;
    }

    static GameObject Shown(string name, GameObject parent, float x, float y, string sprite, params Type[] components)
    {
        GameObject go = Obj(name, parent, x, y, components);
        go.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
        return go;
    }

    /// <summary>A UI button on the canvas, at screen pixels.</summary>
    static GameObject Ui(string name, GameObject canvas, float x, float y, string sprite)
    {
        // The Canvas is at the origin, so the world position set by Obj equals the pixel values
        // given.
        GameObject go = Obj(name, canvas, x, y, typeof(RectTransform), typeof(Image), typeof(Button));
        go.GetComponent<Image>().sprite = Sprite(sprite);
        return go;
    }
}
