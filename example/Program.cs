// The start: does the engine's part and no more. Loads the "Game" arena, reads one command a line
// from standard input (pad, press, release, axis, key, run) and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Registration comes first, since Load looks the builder up by name.
Arena.Register();
Engine.Load("Game");
string line;
while ((line = Console.ReadLine()) != null)
{
    // Splitting into at most two parts keeps the argument whole: "axis xb_lx 0.5" gives "axis" and
    // "xb_lx 0.5".
    string[] words = line.Trim().Split(' ', 2);
    // Blank lines and lines starting with # are skipped.
    if (words[0] == "" || words[0].StartsWith("#")) continue;
    // A missing argument, a bad number or an unknown key name throws; it is reported as "cannot
    // read", and the loop goes on with the next line.
    try
    {
        switch (words[0])
        {
            case "pad": Input.pads.Add(words[1]); break;
            case "press": Input.Press(words[1]); break;
            case "release": Input.Release(words[1]); break;
            case "axis":
                string[] axis = words[1].Split(' ');
                // Invariant culture, so a dot decimal such as 0.5 parses the same on any locale.
                Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
                break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
            case "run":
                // Each frame is 0.02 s, so "run 50" advances the clock by 1 s; the state is
                // printed once, after the last frame.
                for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                Print();
                break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }
    catch (Exception)
    {
        Console.WriteLine($"cannot read: {line}");
    }
}

static string At(GameObject o) => $"{o.name} at {(Vector2)o.transform.position}";

static string Angle(Transform t) => $"{Arena.Angle(t):0} deg";

static void Print()
{
    Console.WriteLine($"== time {Time.time:0.00} s");
    // Only active objects are listed, which leaves out the inactive prefabs; each object prints
    // under the first branch it matches.
    foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
    {
        if (o.GetComponent<PlayerController>() is PlayerController p)
        {
            var gauge = (Image)Arena.Get(p, "gaugeFill");
            var held = (Item)Arena.Get(p, "grabbedObject");
            Console.WriteLine($"fighter {Arena.Get(p, "textureIndex")}: {At(o)} facing {Angle(o.transform)}, gauge {gauge.fillAmount:0.00} {gauge.color}, body {Arena.Texture(p, "rendBody")}, holds {held?.gameObject.name ?? "nothing"}");
        }
        else if (o.GetComponent<Item>() != null && o.transform.parent == null) Console.WriteLine($"item {At(o)}");
        else if (o.GetComponent<Projectile>() != null) Console.WriteLine($"projectile {At(o)}");
        else if (o.GetComponent<Puddle>() != null) Console.WriteLine($"puddle {At(o)}, scale {o.transform.localScale.x:0.00}");
        else if (o.GetComponent<AreaEffector2D>() is AreaEffector2D wind) Console.WriteLine($"wind zone {At(o)}, angle {wind.forceAngle:0} deg");
        else if (o.GetComponent<PlayerDead>() is PlayerDead d)
            Console.WriteLine($"dead body {At(o)} turned {Angle(o.transform)}, textures {string.Join(" ", new[] { "rendBody", "rendHair", "rendHead" }.Select(r => Arena.Texture(d, r)))}");
        else if (o.GetComponent<CloseDoor>() != null) Console.WriteLine($"door {At(o)}, turned {Angle(o.transform)}");
    }
}
