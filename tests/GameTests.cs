/*
 * Plays the arena loaded by Engine.Load("Game") as xUnit facts, by setting simulated pad buttons
 * and axes and then stepping frames. Each test builds fresh state in the constructor, joins pads,
 * and then lets time pass with Run. Assertions read named private members through Arena's Get,
 * Texture and Angle, so a renamed field breaks the tests even if the game behaves the same. The
 * pad list, the input state and the loaded scene are shared statics, which is why the constructor
 * resets the input and reloads the scene before each test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Arena;

// Each test plays the example's "Game" arena frame by frame, with pad input as a player gives it.
// Pad 0 is a PS4 pad (ps4_ inputs), the others Xbox 360 pads (xb_ inputs).
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so this reset, Register and scene load run once
    /// per test, before any pads are added.
    /// </summary>
    public GameTests()
    {
        Input.Reset();
        Register();
        Engine.Load("Game");
    }

    static void Run(float seconds)
    {
        // The frame count is Math.Round(seconds / deltaTime), which rounds halves to even. With a
        // 0.02 s frame, Run(0.5f) steps 25 frames, and Run(0.01f) rounds 0.5 down to 0 and steps
        // none.
        for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++) Engine.Frame();
    }

    static void Tap(string button)
    {
        // The button is held for a 0.02 s window and released for another one, so the game sees a
        // press and then a release before the next input.
        Input.Press(button);
        Run(0.02f);
        Input.Release(button);
        Run(0.02f);
    }

    static List<PlayerController> Join(int pads)
    {
        // Pad 0 gets the PS4 name and every later pad gets the Xbox 360 name. A frame window
        // passes so the pads are listed before pad 0's left button starts the match.
        Input.pads.Add("Wireless Controller");
        for (int i = 1; i < pads; i++) Input.pads.Add("XBOX 360 For Windows (Controller)");
        Run(0.02f);
        Tap("ps4_l0");
        return Fighters();
    }

    /// <summary>
    /// This reads the fighter list of the first Controller found. After a reload it is the new
    /// Controller's list.
    /// </summary>
    static List<PlayerController> Fighters() => (List<PlayerController>)Get(Object.FindObjectOfType<Controller>(), "allPlayerController");
    /// <summary>
    /// First throws if no active object has this name.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name && o.activeInHierarchy);
    /// <summary>
    /// Only activeSelf is checked, so an object whose own flag is on counts even when its parent is
    /// off.
    /// </summary>
    static int Count<T>() where T : class => Engine.objects.Count(o => o.GetComponent<T>() != null && o.activeSelf);
    static float Life(PlayerController p) => (float)Get(p, "life");
    static Animator Anim(PlayerController p) => (Animator)Get(p, "anim");
    static Image Gauge(PlayerController p) => (Image)Get(p, "gaugeFill");

    [Fact]
    public void PadsJoinWhenPadZeroHoldsItsLeftButton()
    {
        Input.pads.AddRange(new[] { "Wireless Controller", "XBOX 360 For Windows (Controller)", "Controller(Xbox One For Windows)", "Any" });
        // A press from pad 1 alone starts nothing, and the fighter list stays empty.
        Input.Press("xb_lb1");
        Run(0.1f);
        Assert.Empty(Fighters());
        var configs = (List<ControllerConfig>)Get(Object.FindObjectOfType<Controller>(), "currentConfig");
        // Only the PS4-named pad maps to ps4_l. Both other names and "Any" get the xb_lb config.
        Assert.Equal(new[] { "ps4_l", "xb_lb", "xb_lb", "xb_lb" }, configs.Select(c => c.leftButton));

        Input.Press("ps4_l0");
        Run(0.04f);
        var spawns = (Transform[])Get(Object.FindObjectOfType<Controller>(), "spawnPoints");
        Assert.Equal(4, Fighters().Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(spawns[i].position, Fighters()[i].transform.position);
            // Fighter i uses body i and head i textures and stands at spawn point i.
            Assert.Equal("body" + i + "head" + i, Texture(Fighters()[i], "rendBody") + Texture(Fighters()[i], "rendHead"));
            Assert.Equal(100, Life(Fighters()[i]));
            Assert.Equal("GaugeUI", Gauge(Fighters()[i]).transform.parent.gameObject.tag);
        }
    }

    [Fact]
    public void LeftStickMovesAndRightStickTurns()
    {
        PlayerController p = Join(1)[0];
        Input.axes["ps4_lx0"] = 1;
        Input.axes["ps4_rx0"] = -1;
        Run(0.5f);
        Assert.InRange(p.transform.position.x, -2.5f, -1.5f);
        Assert.True(Anim(p).bools[Animator.StringToHash("Run")]);
        // A right-stick x of -1 faces 180 degrees. Later, a y of 1 faces 270 degrees and clears
        // Run once the left stick is released.
        Assert.Equal(180, Angle(p.transform), 1);

        Input.axes["ps4_lx0"] = Input.axes["ps4_rx0"] = 0;
        Input.axes["ps4_ry0"] = 1;
        Run(0.5f);
        Assert.False(Anim(p).bools[Animator.StringToHash("Run")]);
        Assert.Equal(270, Angle(p.transform), 1);
    }

    [Fact]
    public void LeftButtonGrabsTheItemAheadAndThrowsIt()
    {
        PlayerController p = Join(1)[0];
        GameObject crate = Find("Crate");
        // The first tap picks up the crate and parents it to grabPoint with physics off.
        Tap("ps4_l0");
        Assert.Equal(Get(p, "grabPoint"), crate.transform.parent);
        Assert.False(crate.GetComponent<Rigidbody2D>().simulated);
        Assert.Equal(0.5f, Get(p, "itemSpeed"));
        Assert.Equal("SetNormalItem", Anim(p).triggers.Last());

        Input.Press("ps4_l0");
        // The throw is checked one short window later. The collider is still off, and after a
        // further 0.12 s it is back on.
        Run(0.02f);
        Assert.Null(crate.transform.parent);
        Assert.Equal(20, crate.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.False(p.GetComponent<Collider2D>().enabled);
        Assert.Equal(1f, Get(p, "itemSpeed"));
        Assert.Equal("SetIdle", Anim(p).triggers.Last());
        Run(0.12f);
        Assert.True(p.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void OnlyAFastItemHurts()
    {
        List<PlayerController> fighters = Join(2);
        Input.axes["xb_lx1"] = -1;
        // Walking into the item for 0.2 s costs nothing. Only the grab and throw further on takes
        // 20 life.
        Run(0.2f);
        Assert.Equal(100, Life(fighters[1]));

        Input.axes["xb_lx1"] = 0;
        Tap("ps4_l0");
        Tap("ps4_l0");
        Run(1);
        Assert.Equal(80, Life(fighters[1]));
    }

    [Fact]
    public void KickHurtsTheOtherFighterAheadOncePerActionRate()
    {
        List<PlayerController> fighters = Join(2);
        fighters[0].transform.position = new Vector3(0.5f, 0, 0);
        Tap("xb_lb1");
        Tap("xb_rb1");
        Assert.Equal("Kick", Anim(fighters[1]).triggers.Last());
        // At this point pad 1 has pressed two kicks but fighter 0 has lost only 10 life. After
        // another 0.2 s, one more kick takes it to 80 while the kicker stays at 100.
        Run(0.34f);
        Tap("xb_rb1");
        Assert.Equal(90, Life(fighters[0]));
        Run(0.2f);
        Tap("xb_rb1");
        Assert.Equal(80, Life(fighters[0]));
        Assert.Equal(100, Life(fighters[1]));
    }

    [Fact]
    public void ShotFliesAlongTheFacingAndHurtsTheFighterItHits()
    {
        List<PlayerController> fighters = Join(4);
        Tap("xb_lb3");
        Tap("xb_lb2");
        // Pad 2 presses the right button twice, but only one projectile exists, moving at x
        // velocity 10. After 1 s it has taken 15 life from fighter 3 and is gone.
        Tap("xb_rb2");
        Tap("xb_rb2");
        Assert.Equal(1, Count<Projectile>());
        Assert.Equal(10, Object.FindObjectOfType<Projectile>().GetComponent<Rigidbody2D>().velocity.x, 3);
        Run(1);
        Assert.Equal(85, Life(fighters[3]));
        Assert.Equal(0, Count<Projectile>());
    }

    [Fact]
    public void SpawnedPuddleGrowsAlongItsCurve()
    {
        Join(1)[0].transform.position = new Vector3(-4, 3, 0);
        Tap("ps4_l0");
        Tap("ps4_r0");
        Puddle puddle = Object.FindObjectOfType<Puddle>();
        // A fighter at x -4 spawns the puddle at x -1, which is 3 units along x.
        Assert.Equal("(-1.00, 3.00, 0.00)", puddle.transform.position.ToString());
        Run(0.5f);
        Assert.Equal(1, puddle.transform.localScale.x, 1);
        Run(1);
        Assert.Equal(2, puddle.transform.localScale.y, 1);

        // A press right after spawning adds no second puddle. Another press 0.5 s later does.
        Tap("ps4_r0");
        Assert.Equal(1, Count<Puddle>());
        Run(0.5f);
        Tap("ps4_r0");
        Assert.Equal(2, Count<Puddle>());
    }

    [Fact]
    public void WindZoneTurnsEachRateAndGoes()
    {
        Join(2)[1].transform.position = new Vector3(4, 3, 0);
        Tap("xb_lb1");
        Tap("xb_rb1");
        AreaEffector2D wind = Object.FindObjectOfType<AreaEffector2D>();
        // The force angle stays 0 through 0.9 s and has changed by 1.1 s. One second later it
        // differs again. The zone is still listed at about 7.9 s and removed by about 12.1 s.
        Run(0.9f);
        Assert.Equal(0, wind.forceAngle);
        Run(0.2f);
        float first = wind.forceAngle;
        Run(1);
        Assert.NotEqual(first, wind.forceAngle);
        Run(5.8f);
        Assert.Contains(wind.gameObject, Engine.objects);
        Run(4.2f);
        Assert.DoesNotContain(wind.gameObject, Engine.objects);
    }

    [Fact]
    public void HornPlaysOncePerItsWait()
    {
        Join(4);
        Tap("xb_lb3");
        AudioSource source = Find("Horn").GetComponent<AudioSource>();
        Tap("xb_rb3");
        Run(0.6f);
        // A second press about 0.64 s after the first plays nothing more. One more 0.5 s later
        // plays the horn again.
        Tap("xb_rb3");
        Assert.Single(source.played);
        Run(0.5f);
        Tap("xb_rb3");
        Assert.Equal(new[] { "honk", "honk" }, source.played.Select(c => c.name));
    }

    [Fact]
    public void HurtFillsTheGaugeFlashesRedAndGuardsUntilTheFlashEnds()
    {
        PlayerController p = Join(2)[1];
        Tap("ps4_l0");
        Tap("ps4_l0");
        Run(1);
        // Two throws leave life at 80, shown as a fill of 0.8 with a green gauge colour.
        Assert.Equal(0.8f, Gauge(p).fillAmount, 3);
        Assert.Equal("RGBA(0.40, 1.00, 0.00, 1.00)", Gauge(p).color.ToString());

        p.Hurt(50);
        Run(0.1f);
        Color flash = ((Renderer)Get(p, "rendBody")).material.vectors["_BaseColor"];
        Assert.True(flash.r > 0.5f && flash.g == 0);
        // This hit lands during the red flash and is ignored, so life stays at 30. After the flash
        // ends, the next 20 takes life to 10.
        p.Hurt(20);
        Assert.Equal(30, Life(p));
        Assert.Equal("RGBA(1.00, 0.60, 0.00, 1.00)", Gauge(p).color.ToString());
        Run(0.3f);
        Assert.Equal(Color.white, ((Renderer)Get(p, "rendBody")).material.vectors["_BaseColor"]);
        p.Hurt(20);
        Assert.Equal(10, Life(p));
    }

    [Fact]
    public void DeathBelowZeroLeavesABodyAndStopsThatPad()
    {
        PlayerController p = Join(2)[1];
        // Life at exactly 0 does not kill. The 20 from the throw further on takes it below zero.
        p.Hurt(100);
        Run(0.4f);
        Assert.True(p.gameObject.activeSelf);

        Tap("ps4_l0");
        Tap("ps4_l0");
        Run(1);
        Assert.False(p.gameObject.activeSelf || Gauge(p).gameObject.activeSelf);
        PlayerDead dead = Object.FindObjectOfType<PlayerDead>();
        // The body keeps the fighter's textures at its position and uses head1 for its hair
        // renderer too.
        Assert.Equal("body1head1head1", Texture(dead, "rendBody") + Texture(dead, "rendHair") + Texture(dead, "rendHead"));
        Assert.Equal(p.transform.position, dead.transform.position);
        Input.axes["xb_lx1"] = 1;
        Run(0.1f);
        // Moving the dead pad's stick leaves Move at zero.
        Assert.Equal(Vector2.zero, p.Move);
    }

    [Fact]
    public void RKeyReloadsTheGameAndWaitsForPadsAgain()
    {
        Join(2);
        Controller before = Object.FindObjectOfType<Controller>();
        Input.PressKey(KeyCode.R);
        // After the reload, the pads stay in Input.pads, so one tap from pad 0 rejoins both of
        // them.
        Run(0.04f);
        Assert.NotSame(before, Object.FindObjectOfType<Controller>());
        Assert.Empty(Fighters());
        Assert.Equal(0, Count<PlayerController>());
        Tap("ps4_l0");
        Assert.Equal(2, Fighters().Count);
    }

    [Fact]
    public void DoorTurnsOnceTheWaitAfterTheLatestBumpHasPassed()
    {
        PlayerController p = Join(1)[0];
        Transform door = Find("Door").transform;
        p.transform.position = new Vector3(0, 4.4f, 0);
        // Each stick value is held for 0.1 s, and the last one is 0.
        foreach (float y in new[] { 1f, -1, -1, -1, 1, 1, 1, 0 })
        {
            Input.axes["ps4_ly0"] = y;
            Run(0.1f);
        }
        // The door is still at 0 degrees 0.8 s after the last input. It is between 20 and 45
        // degrees 0.5 s later, and 45 degrees past that reading after another 0.5 s.
        Run(0.8f);
        Assert.Equal(0, Angle(door), 1);
        Run(0.5f);
        float angle = Angle(door);
        Assert.InRange(angle, 20, 45);
        Run(0.5f);
        Assert.Equal(angle + 45, Angle(door), 1);
    }
}
