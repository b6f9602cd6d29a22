// The host's input: typed commands become touches, clicks, keys and contacts; `show` prints the game's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one typed command into changes on the input state, messages sent to scripts, and frames
/// run on the host. It keeps the pointer and the pressed object between commands, so press, drag
/// and release act as one gesture.
/// </summary>
public class Commands
{
    /// <summary>
    /// Every line of output goes through here, and the constructor points Host.log here too.
    /// </summary>
    readonly Action<string> print;
    /// <summary>
    /// The object that got OnMouseDown on the last press. Release sends it OnMouseUp and then
    /// clears it; it stays null for a press on empty ground.
    /// </summary>
    GameObject pressed;
    /// <summary>
    /// The world point of the latest touch. Release ends the touch here, since it takes no
    /// coordinates of its own.
    /// </summary>
    Vector2 pointer;
    /// <summary>
    /// Counts of the sounds and triggers that show has already printed, so each show lists only the
    /// entries added since the one before.
    /// </summary>
    int shownSounds;
    int shownTriggers;

    public Commands(Action<string> print)
    {
        this.print = print;
        // The two-space indent puts lines logged by scripts under the command that caused them.
        Host.log = s => print("  log: " + s);
    }

    public void Run(string line)
    {
        // Empty entries are dropped, so runs of spaces never make empty words. Only tap and gui
        // join words back together, so those are the only commands that can take a name with
        // spaces in it.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without being echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        print("> " + line.Trim());
        try
        {
            Do(w);
        }
        catch (Exception e)
        {
            // ArgumentException covers unknown commands, objects and methods, and bad KeyCode
            // names, so those print only their message. Anything else also prints a stack trace,
            // such as a missing argument (IndexOutOfRangeException from w[1]) or a bad number
            // (FormatException).
            print("  error: " + e.Message);
            if (!(e is ArgumentException)) print(e.StackTrace);
        }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The newest active object of the name; NAME#N: the N-th, oldest first; PARENT/CHILD: by path.</summary>
    static GameObject Named(string name)
    {
        // hash > 0 means a name that starts with # goes to GameObject.Find whole.
        int hash = name.LastIndexOf('#');
        // With "Star#2", this takes the active objects named Star in Host.objects order and picks
        // index 1. ElementAtOrDefault gives null when there are fewer than two, which ends in "no
        // object". A non-numeric suffix throws FormatException.
        GameObject go = hash > 0 ? Host.objects.Where(o => o.name == name.Substring(0, hash) && o.activeInHierarchy).ElementAtOrDefault(int.Parse(name.Substring(hash + 1)) - 1) : GameObject.Find(name);
        // The path lookup runs only when the plain lookup found nothing and the name contains a
        // slash.
        if (go == null && name.Contains('/')) go = Path(name.Split('/'));
        if (go == null) throw new ArgumentException("no object " + name);
        return go;
    }

    /// <summary>PARENT/CHILD/...: a child by name under the newest active PARENT.</summary>
    static GameObject Path(string[] names)
    {
        GameObject root = GameObject.Find(names[0]);
        Transform t = root != null ? root.transform : null;
        // The walk goes one Transform.Find per level and stops at the first missing child, which
        // makes the result null.
        for (int i = 1; i < names.Length && t != null; i++) t = t.Find(names[i]);
        return t != null ? t.gameObject : null;
    }

    void Do(string[] w)
    {
        switch (w[0])
        {
            case "load":
                // A numeric argument is taken as a build index, anything else as a scene name. One
                // frame runs before the active index is printed.
                if (int.TryParse(w[1], out int index)) SceneManager.LoadScene(index);
                else SceneManager.LoadScene(w[1]);
                Host.Frame();
                print("  scene " + SceneManager.GetActiveScene().buildIndex);
                break;
            case "run":
                // The argument is in seconds at 60 frames per second: "run 0.5" gives 30 frames.
                // Values below 1/120 round to zero and run no frame.
                for (int i = (int)Math.Round(F(w[1]) * 60); i > 0; i--) Host.Frame();
                break;
            case "press":
                // Three words mean "press X Y" on empty ground. Four words mean an object at a
                // given point. Two words mean the object at its own position.
                if (w.Length == 3) Press(null, new Vector2(F(w[1]), F(w[2])));
                else Press(Named(w[1]), w.Length == 4 ? new Vector2(F(w[2]), F(w[3])) : (Vector2)Named(w[1]).transform.position);
                break;
            case "drag":
                Drag(new Vector2(F(w[1]), F(w[2])));
                break;
            case "release":
                Release();
                break;
            case "click":
                // A click is a press and a release at the object's position, so it takes two
                // frames.
                Press(Named(w[1]), Named(w[1]).transform.position);
                Release();
                break;
            case "tap":
                // Every word between the first and the last is the object's name, and the last
                // word is the method. "tap Pause Button Resume" calls Resume on "Pause Button".
                Tap(Named(string.Join(" ", w.Skip(1).Take(w.Length - 2))), w[w.Length - 1]);
                Host.Frame();
                break;
            case "key":
                // The word must match a KeyCode member exactly. Enum.Parse throws
                // ArgumentException otherwise, so only the message is printed.
                Input.keyDown = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                Host.Frame();
                break;
            case "scroll":
                Input.scroll = F(w[1]);
                Host.Frame();
                break;
            case "gui":
                Host.guiClick = string.Join(" ", w.Skip(1));
                Host.Frame();
                break;
            case "hit":
            case "stay":
                // Both objects get the same message, each with a Collision2D seen from its own
                // side.
                Contact(Named(w[1]), Named(w[2]), w[0] == "hit" ? "OnCollisionEnter2D" : "OnCollisionStay2D");
                Host.Frame();
                break;
            case "leave":
                // Only the second object gets OnTriggerExit2D, and it gets the first object's
                // Collider2D.
                Named(w[2]).SendMessage("OnTriggerExit2D", Named(w[1]).GetComponent<Collider2D>());
                Host.Frame();
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(w[1]));
                break;
            case "pinch":
                Pinch(F(w[1]), F(w[2]));
                break;
            case "push":
                Rigidbody2D body = Named(w[1]).GetComponent<Rigidbody2D>();
                // The body is made non-kinematic before its velocity is set. This command runs no
                // frame.
                body.isKinematic = false;
                body.velocity = new Vector2(F(w[2]), F(w[3]));
                break;
            case "vertices":
                // A single vertex at the given point goes through the object's Shadow, and the
                // list is printed after the call.
                List<UIVertex> verts = new List<UIVertex> { new UIVertex { position = new Vector2(F(w[2]), F(w[3])) } };
                Named(w[1]).GetComponent<Shadow>().ModifyVertices(verts);  // through the base, as the UI does
                print("  vertices " + string.Join(" ", verts.Select(v => v.position)));
                break;
            case "ground":
                Host.ground = F(w[1]);
                break;
            case "show":
                Show();
                break;
            default:
                throw new ArgumentException("unknown command " + w[0]);
        }
    }

    Vector3 Screen(Vector2 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    void SetTouch(TouchPhase phase, Vector2 world)
    {
        // The delta is the new screen point minus the previous first touch, or zero when there was
        // none. The list is then replaced by this one touch, and the mouse position follows it.
        Vector3 screen = Screen(world);
        Vector2 delta = Input.touches.Count > 0 ? (Vector2)screen - Input.touches[0].position : Vector2.zero;
        Input.touches.Clear();
        Input.touches.Add(new Touch { phase = phase, position = screen, deltaPosition = delta });
        Input.mousePosition = screen;
        pointer = world;
    }

    /// <summary>The pointer goes down on an object (or on empty ground), then one frame.</summary>
    public void Press(GameObject target, Vector2 world)
    {
        // The Began touch and the button flags are set before the frame, so scripts see the press
        // during it. Afterwards the touch turns Stationary, so later frames see a finger held
        // still.
        SetTouch(TouchPhase.Began, world);
        Input.buttonDown[0] = Input.button[0] = true;
        pressed = target;
        if (target != null) target.SendMessage("OnMouseDown");
        Host.Frame();
        print("  pressed " + (target == null ? "ground" : target.name) + " at " + world);
        SetTouch(TouchPhase.Stationary, world);
    }

    public void Drag(Vector2 world)
    {
        // The delta for the Moved frame comes from the last touch's position. The touch is then
        // left Stationary at the new point.
        SetTouch(TouchPhase.Moved, world);
        Host.Frame();
        SetTouch(TouchPhase.Stationary, world);
    }

    public void Release()
    {
        // The touch ends at the last pointer position. OnMouseUp goes to the pressed object, and
        // OnMouseOver goes to whatever lies under the pointer, which may be a different object.
        SetTouch(TouchPhase.Ended, pointer);
        Input.button[0] = false;
        Input.buttonUp[0] = true;
        if (pressed) pressed.SendMessage("OnMouseUp");
        GameObject over = Under(pointer);
        if (over != null) over.SendMessage("OnMouseOver");
        Host.Frame();
        print("  released at " + pointer + (over != null ? " over " + over.name : ""));
        // Touches are cleared only after the frame, so the Ended phase is seen exactly once.
        Input.touches.Clear();
        pressed = null;
    }

    /// <summary>Two fingers on the screen's middle, FROM world units apart, move to TO units apart in one frame.</summary>
    void Pinch(float from, float to)
    {
        // Both fingers are placed symmetrically around the camera's x and y. For "pinch 10 20",
        // the fingers go from ±5 to ±10 world units, so each delta points outward. The fingerIds
        // are -1 and 1. The touches last one frame.
        Vector2 middle = Camera.main.transform.position;
        Input.touches.Clear();
        foreach (int side in new[] { -1, 1 })
        {
            Vector2 now = Screen(middle + new Vector2(side * to / 2, 0));
            Vector2 before = Screen(middle + new Vector2(side * from / 2, 0));
            Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = now, deltaPosition = now - before, fingerId = side });
        }
        Host.Frame();
        Input.touches.Clear();
    }

    /// <summary>The newest active object whose collider covers the world point.</summary>
    static GameObject Under(Vector2 p)
    {
        // The loop walks from the end of Host.objects, so the last object in the list wins where
        // colliders overlap.
        for (int i = Host.objects.Count - 1; i >= 0; i--)
        {
            GameObject go = Host.objects[i];
            Collider2D c = go.GetComponent<Collider2D>();
            if (c == null || !c.enabled || !go.activeInHierarchy) continue;
            Vector2 d = p - (Vector2)go.transform.position;
            Vector3 s = go.transform.localScale;
            // A circle's radius scales by x scale only, and a box's half-sizes scale per axis.
            // Rotation and collider offset are not applied, and other collider types never match.
            if (c is CircleCollider2D circle ? d.magnitude <= circle.radius * s.x
                : c is BoxCollider2D box && Math.Abs(d.x) <= box.size.x * s.x / 2 && Math.Abs(d.y) <= box.size.y * s.y / 2)
                return go;
        }
        return null;
    }

    /// <summary>A UI button's OnClick, or an animation event: the public method on the object's script that has it.</summary>
    public static void Tap(GameObject go, string method)
    {
        // The components are searched in GetComponents order, and the first parameterless instance
        // method with the name, public or not, is invoked. An exception inside that method arrives
        // wrapped in TargetInvocationException, so a stack trace is printed.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(mb, null);
                return;
            }
        }
        throw new ArgumentException("no method " + method + " on " + go.name);
    }

    static Collision2D Collision(GameObject self, GameObject other)
    {
        Rigidbody2D mine = self.GetComponent<Rigidbody2D>();
        Rigidbody2D his = other.GetComponent<Rigidbody2D>();
        // The velocity is the other body's minus this one's, and a missing Rigidbody2D counts as
        // zero. If A moves at (10, 0) into a static B, A gets (-10, 0) and B gets (10, 0).
        Vector2 v = (his != null ? his.velocity : Vector2.zero) - (mine != null ? mine.velocity : Vector2.zero);
        return new Collision2D { gameObject = other, rigidbody = his, relativeVelocity = v, contacts = new[] { new ContactPoint2D { point = self.transform.position } } };
    }

    public static void Contact(GameObject a, GameObject b, string message)
    {
        Collision2D forA = Collision(a, b);
        Collision2D forB = Collision(b, a);
        // This overwrites B's contact point, which Collision set to B's own position, so both
        // sides report A's position.
        forB.contacts[0].point = a.transform.position;
        a.SendMessage(message, forA);
        b.SendMessage(message, forB);
    }

    void Show()
    {
        print("  scene " + SceneManager.GetActiveScene().buildIndex + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + ", timeScale " + Time.timeScale);
        if (Singleton.instance)
        {
            Singleton s = Singleton.instance;
            print("  turn: " + (s.leftToShot ? "left" : "right") + ", flying " + s.flyNotFly + ", pause " + s.Pause + ", stop " + s.StopGame);
        }
        print("  score " + TargetDamage.score + ", score2 " + TargetDamage.score2);
        foreach (string l in Host.labels) print("  label: " + l);
        foreach (GameObject go in Host.objects.ToArray())
        {
            if (!go.activeInHierarchy) continue;
            Text t = go.GetComponent<Text>();
            if (t != null && t.enabled) print("  text " + go.name + ": " + t.text);
            Image img = go.GetComponent<Image>();
            if (img != null && img.enabled) print("  image " + go.name + ": " + (img.sprite == null ? "-" : img.sprite.name));
        }
        foreach (GameObject go in Host.objects.ToArray())
        {
            if (!go.activeInHierarchy) continue;
            Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Renderer r = go.GetComponent<Renderer>();
            // The angle is rounded to one decimal before % 360, so 359.96 becomes 360.0, then 0,
            // and no "turned" is printed.
            float z = (float)Math.Round(go.transform.eulerAngles.z, 1) % 360;
            print("  " + go.name + " " + go.transform.position + (z != 0 ? " turned " + z : "") + (rb != null ? " v" + rb.velocity + (rb.isKinematic ? " kinematic" : "") : "")
                + " layer " + go.layer + (sr != null && sr.sprite != null ? " sprite " + sr.sprite.name : "")
                + (sr != null && sr.color != Color.white ? " color " + sr.color : "")
                + (r != null && r.sortingOrder != 0 ? " order " + r.sortingOrder : "")
                + (r != null && r.material.color != Color.white ? " material " + r.material.color : ""));
        }
        if (Camera.main) print("  camera size " + Camera.main.orthographicSize + ", unit sight " + Units.sight);
        foreach (GameObject go in Host.objects.ToArray())
        {
            if (!go.activeInHierarchy) continue;
            string state = "";
            // RectTransforms whose anchorMax is zero are left out of the offsets.
            if (go.transform is RectTransform r && r.anchorMax != Vector2.zero) state += " offsets " + r.offsetMin + " " + r.offsetMax;
            if (go.GetComponent<AudioSource>() is AudioSource a && a.clip != null) state += " " + a.clip.name + (a.isPlaying ? " playing" : " stopped") + ", volume " + a.volume;
            if (go.GetComponent<LineRenderer>() is LineRenderer l) state += l.enabled ? " lines on" : " lines off";
            if (go.GetComponent<Animator>() is Animator an) foreach (var v in an.values) state += " " + v.Key + " " + v.Value;
            if (state != "") print("  state " + go.name + ":" + state);
        }
        // Only the entries added since the last show are printed. The counters then move to the
        // current totals.
        foreach (string t in Host.triggers.Skip(shownTriggers)) print("  trigger " + t);
        foreach (string s in Host.sounds.Skip(shownSounds)) print("  sound " + s);
        shownTriggers = Host.triggers.Count;
        shownSounds = Host.sounds.Count;
        print("  ads shown " + Host.adsShown + (Host.quitRequested ? ", quit requested" : ""));
        print("  prefs: " + string.Join(", ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
    }
}
