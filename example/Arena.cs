// The engine's part, not the game: the "Game" scene built in code, with the values that a scene
// file would hold. Prefabs are kept inactive; Instantiate makes active copies.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Arena
{
    /// <summary>
    /// Items are put on this layer, and the fighter's grabLayers mask is 1 &lt;&lt; 8 = 256, which
    /// a layer test like Physics2D.CircleCast's passes only for objects on layer 8.
    /// </summary>
    public const int GrabLayer = 8;
    /// <summary>
    /// Private fields are included, since the scripts' serialized fields are set and read by name
    /// whatever their access.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Must run before Engine.Load("Game"), which calls the builder found under this name; without
    /// it the dictionary lookup throws.
    /// </summary>
    public static void Register() => SceneManager.builders["Game"] = Build;

    /// <summary>
    /// A field name that does not exist gives a null FieldInfo, so the call throws rather than
    /// returning null.
    /// </summary>
    public static object Get(object target, string field) => target.GetType().GetField(field, Fields).GetValue(target);

    // The name of the texture that a renderer field of owner shows.
    public static string Texture(object owner, string renderer) => ((Renderer)Get(owner, renderer)).material.textures["_BaseColorMap"].name;

    // The angle of t's facing, its local right, from 0 to 360 degrees.
    public static float Angle(Transform t) => (Mathf.Atan2(t.right.y, t.right.x) * Mathf.Rad2Deg + 360) % 360;

    // Serialized fields are set by their names, as the engine sets them.
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        // The arguments are name, value pairs read two at a time: ("radius", 0.4f) sets radius to
        // 0.4; an odd count throws when fields[i + 1] is read past the end.
        for (int i = 0; i < fields.Length; i += 2) typeof(T).GetField((string)fields[i], Fields).SetValue(c, fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Position and turn are set after parenting, so they are local to parent; turn is in degrees
    /// about z, and with no parent the object is a root.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, float turn = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.transform.localRotation = Quaternion.Euler(0, 0, turn);
        return g;
    }

    /// <summary>
    /// Kept inactive so that the frame loop, which only visits objects active in the hierarchy,
    /// never wakes, steps or collides it or its children; Instantiate activates each copy's root.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Four textures named name plus 0 to 3, so Textures("body") gives body0 to body3, the names
    /// Arena.Texture reports.
    /// </summary>
    static Texture[] Textures(string name) => Enumerable.Range(0, 4).Select(i => new Texture { name = name + i }).ToArray();

    /// <summary>
    /// Each input name is prefix plus a suffix: Config("xb_", "lb", "rb") gives xb_lx, xb_ly,
    /// xb_rx, xb_ry, xb_lb and xb_rb, the names the host sets with its axis and press commands.
    /// </summary>
    static ControllerConfig Config(string prefix, string left, string right)
    {
        var c = ScriptableObject.CreateInstance<ControllerConfig>();
        (c.leftStickHorizontal, c.leftStickVertical, c.rightStickHorizontal, c.rightStickVertical, c.leftButton, c.rightButton) =
            (prefix + "lx", prefix + "ly", prefix + "rx", prefix + "ry", prefix + left, prefix + right);
        return c;
    }

    /// <summary>
    /// The Rigidbody2D is added inside the argument list, so it exists, with drag 2, before Item's
    /// fields are set, and Item holds the same body that physics steps.
    /// </summary>
    static GameObject MakeItem(string name, float x, float y, float weight, float damage, TriggerAnimator trigger)
    {
        GameObject g = Make(name, x, y);
        g.layer = GrabLayer;
        Add<Collider2D>(g, "radius", 0.4f);
        Add<Item>(g, "weight", weight, "throwingForce", 100f, "damage", damage, "body", Add<Rigidbody2D>(g, "drag", 2f),
            "maxSquareVelocityDamage", 4f, "triggerAnimator", trigger);
        return g;
    }

    static void Build()
    {
        // The stub camera maps 540 / 8 = 67.5 screen pixels to each world unit.
        Add<Camera>(Make("Camera", 0, 0), "orthographicSize", 8f);
        // Only a tag and a transform; nothing else is added to this object.
        Make("GaugeUI", 0, 0).tag = "GaugeUI";

        GameObject gauge = Prefab("Gauge");
        // Adding a RectTransform replaces the Transform that the GameObject constructor added.
        gauge.AddComponent<RectTransform>();
        var ui = Add<UIPlayer>(gauge, "gaugeFill", gauge.AddComponent<Image>());

        GameObject dead = Prefab("DeadBody");
        var deadBody = Add<PlayerDead>(dead, "rendBody", Make("Body", 0, 0, dead).AddComponent<Renderer>(),
            "rendHair", Make("Hair", 0, 0, dead).AddComponent<Renderer>(), "rendHead", Make("Head", 0, 0, dead).AddComponent<Renderer>());

        // The model's forward and the grab point's up are the fighter's facing, its local right.
        GameObject fighter = Prefab("Fighter");
        fighter.tag = Global.PlayerTag;
        GameObject model = Make("Model", 0, 0, fighter);
        model.transform.localRotation = Quaternion.Euler(0, 90, 0);
        var rendBody = Make("Body", 0, 0, model).AddComponent<Renderer>();
        var rendHead = Make("Head", 0, 0, model).AddComponent<Renderer>();
        // Emission rises linearly from 0 to 1 over 0.1 s and falls back to 0 at 0.3 s, so
        // Evaluate(0.05) and Evaluate(0.2) both give 0.5.
        var feedback = Add<FeedbackPlayer>(fighter, "rends", new[] { rendBody, rendHead },
            "emissiveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(0.3f, 0)));
        Add<Collider2D>(fighter, "radius", 0.5f);
        // colorLife runs red, yellow, green; grabPoint sits 1 unit ahead and is turned -90 about
        // z, so its up points along the fighter's right.
        var player = Add<PlayerController>(fighter, "playerDeadPrefab", deadBody, "uiPlayerPrefab", ui,
            "uiRefPoint", Make("GaugePoint", 0, -1, fighter).transform, "textBody", Textures("body"), "textHead", Textures("head"),
            "rendBody", rendBody, "rendHead", rendHead, "baseSpeed", 50f, "body", Add<Rigidbody2D>(fighter, "drag", 10f),
            "grabRadius", 0.5f, "grabPoint", Make("GrabPoint", 1, 0, fighter, -90).transform, "grabDistance", 1f,
            "grabLayers", (LayerMask)(1 << GrabLayer), "throwingForce", 20f, "anim", model.AddComponent<Animator>(),
            "feedbackPlayer", feedback, "actionRate", 0.5f, "colorLife", new[] { Color.red, new Color(1, 1, 0), new Color(0, 1, 0) },
            "circleCastPoint", Make("CastPoint", 0.5f, 0, fighter).transform);

        // Spawn0 and Spawn2 face right (Arena.Angle gives 0), and Spawn1 and Spawn3, turned 180,
        // face left (Arena.Angle gives 180).
        Transform[] spawns = { Make("Spawn0", -4, 0).transform, Make("Spawn1", 4, 0, null, 180).transform,
            Make("Spawn2", -4, -3).transform, Make("Spawn3", 4, -3, null, 180).transform };
        // The Controller gets the fighter prefab's PlayerController, not a live fighter.
        Add<Controller>(Make("Controller", 0, 0), "spawnPoints", spawns, "playerControllerPrefab", player,
            "ps4Config", Config("ps4_", "l", "r"), "xbox360Config", Config("xb_", "lb", "rb"));

        MakeItem("Crate", -2.8f, 0, 50, 20, TriggerAnimator.SetNormalItem);
        // Each item's own action is added after MakeItem returns, on the same object as its Item.
        Add<KickAction>(MakeItem("Boot", 2.8f, 0, 100, 5, TriggerAnimator.SetKick), "distance", 1f, "damage", 10f);

        GameObject bullet = Prefab("Bullet");
        Add<Collider2D>(bullet, "radius", 0.2f);
        Add<Projectile>(bullet, "rb", bullet.AddComponent<Rigidbody2D>(), "damage", 15f, "shootForce", 10f);
        Add<ShootAction>(MakeItem("Gun", -2.8f, -3, 80, 5, TriggerAnimator.SetShoot), "prefabProjectile", bullet);

        GameObject horn = MakeItem("Horn", 2.8f, -3, 100, 5, TriggerAnimator.SetNormalItem);
        // The clip's name is what the stub's PlayOneShot prints, as "sound: honk".
        Add<PlaySoundAction>(horn, "clip", new AudioClip { name = "honk" }, "source", horn.AddComponent<AudioSource>(), "timeToWait", 1f);

        GameObject puddle = Prefab("Puddle");
        // The puddle's scale curve goes linearly from 0 at 0 s to 2 at 1 s, so Evaluate(0.5) is 1;
        // past 1 s it stays at 2.
        Add<Puddle>(puddle, "scaleCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2)));
        Add<SpawnAction>(MakeItem("Bucket", -2.8f, 3, 100, 5, TriggerAnimator.SetNormalItem),
            "prefabToSpawn", puddle, "timeToWait", 2f, "distanceInFrontOfPlayer", 2f);

        GameObject wind = Prefab("Wind");
        Add<RandomizeAreaEffector>(wind, "areaEffector", wind.AddComponent<AreaEffector2D>(), "changingAngleRate", 1f);
        Add<SpawnAction>(MakeItem("Fan", 2.8f, 3, 100, 5, TriggerAnimator.SetNormalItem),
            "prefabToSpawn", wind, "timeToWait", 3f, "distanceInFrontOfPlayer", 2f);

        GameObject door = Make("Door", 0, 6);
        Add<Collider2D>(door, "radius", 1f);
        // CloseDoor starts disabled: the frame loop still calls its Awake but no Start,
        // FixedUpdate or Update until enabled is set, while collisions still reach it.
        Add<CloseDoor>(door, "body", door.AddComponent<Rigidbody2D>(), "timeToWait", 1f, "closingForce", 90f).enabled = false;
    }
}
