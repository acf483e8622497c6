/*
 * Tests play the game's Level1 and Menu scenes by sending text commands (waits, key presses, axis
 * input, touches, hits and method calls) one at a time to Program.Run, then checking components,
 * animator flags and global values. Load registers the commands, resets the time scale and input,
 * and loads the scene, and every test calls it first. All tests share static state, such as
 * Time.timeScale and the object list in Host.objects, so parallel runs are turned off. Destroyed
 * Unity objects test as false, which is how the asserts check that an object was removed or
 * replaced.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scenes of the start, played through its own commands.
public class GameTests
{
    static GameObject Find(string name) => Program.Find(name);
    static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
    /// <summary>
    /// Finds every live object with this exact name, such as the "(Clone)" copies made from
    /// prefabs, so the tests can count spawns.
    /// </summary>
    static GameObject[] All(string name) => Host.objects.Where(o => o.name == name).ToArray();
    static PlayerScript Player => Get<PlayerScript>("Player");
    static Vector2 Velocity => Get<Rigidbody2D>("Player").velocity;

    /// <summary>
    /// Checks that the number of goo clones falls within min to max, inclusive, and that every
    /// clone has the given sprite color.
    /// </summary>
    static void Goo(int min, int max, Color color)
    {
        Assert.InRange(All("Goo(Clone)").Length, min, max);
        Assert.All(All("Goo(Clone)"), g => Assert.Equal(color, g.GetComponent<SpriteRenderer>().color));
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// Register runs before any command. The time scale goes back to 1 and Space and the axis are
    /// released so that a pause or held input left by an earlier test does not carry into this one.
    /// </summary>
    static void Load(string scene, params string[] lines)
    {
        Program.Register();
        Time.timeScale = 1;
        Run(new[] { "release Space", "axis 0", "load " + scene }.Concat(lines).ToArray());
    }

    [Fact]
    public void AxisMovesThePlayerAfterItsFirstSecond()
    {
        // The axis has no effect for the first second. At 0.95 s the x velocity is still 0, and by
        // 1.95 s it has reached the full -maxVelocity.
        Load("Level1", "axis -1", "wait 0.95");
        Assert.Equal(0, Velocity.x);
        Run("wait 1");
        Assert.Equal(-Player.maxVelocity, Velocity.x);
        Assert.True(Find("Body").transform.localScale.x < 0 && Find("Nozzle").activeSelf && Player.anim.GetBool("Rolling"));
    }

    [Fact]
    public void PlateSetsTheStateAfter2Seconds()
    {
        // A plate touched at 1.9 s leaves the state at Medium. Plates only work from the 2 second
        // mark on.
        Load("Level1", "wait 1.9", "touch ColdPlate Player");
        Assert.Equal(TempState.Medium, Player.state);
        // When ColdPlate and HotPlate are both touched in the same step, the result is Cold. The
        // expected set is the physics material, sprite color, acceleration, IdleSpeed 1.3333334
        // and the volumes of the three audio sources (only the third is at 1).
        Run("wait 0.2", "touch ColdPlate Player", "touch HotPlate Player");
        PlayerScript p = Player;
        Assert.Equal((TempState.Cold, "Cold", p.colColor, p.colAccel, (object)1.3333334f), (p.state, Get<Rigidbody2D>("Player").sharedMaterial.name, p.sprite.color, p.accel, p.anim.parameters["IdleSpeed"]));
        Assert.Equal(new[] { 0f, 0f, 1f }, Find("Player").GetComponents<AudioSource>().Select(a => a.volume));
    }

    [Fact]
    public void OnlyThePlayerTriggersPlates()
    {
        // Plates, the goal and the death zone ignore objects other than the player. The player
        // object keeps its identity, so the scene was not reloaded.
        Load("Level1", "wait 2.1", "touch HotPlate Ground", "touch GoalPlate Ground");
        GameObject player = Find("Player");
        Run("touch DeathZone Ground");
        Assert.True(Player.state == TempState.Medium && !Find("VictoryPanel").activeSelf && player);
    }

    [Fact]
    public void GrappleAttachesAndJumps()
    {
        Load("Level1", "wait 1.1", "press Space", "wait 0.02");
        Transform hook = Find("Grapple(Clone)").transform;
        // A new hook leaves the FirePoint at 10 units per second along its up vector.
        Assert.Equal(Find("FirePoint").transform.up * 10, (Vector3)hook.GetComponent<Rigidbody2D>().velocity);
        Run("touch Ceiling Grapple(Clone)");
        DistanceJoint2D joint = Get<DistanceJoint2D>("Player");
        Assert.True(joint.enabled && Player.anim.GetBool("Swinging"));
        // When the hook attaches, the joint's distance is set to the player-to-hook distance at
        // that moment.
        Assert.Equal(Vector2.Distance(Find("Player").transform.position, hook.position), joint.distance);
        float vy = Velocity.y;
        Run("release Space", "wait 0.02");
        Assert.False(joint.enabled || Player.anim.GetBool("Swinging") || hook);
        // Releasing Space destroys the hook and adds medJump times one 0.02 s step to the vertical
        // velocity.
        Assert.Equal(vy + Player.medJump * 0.02f, Velocity.y, 3);
        Run("press Space", "wait 0.02");
        Assert.Empty(All("Grapple(Clone)"));
    }

    [Fact]
    public void GrappleNeedsRollingAndAttaching()
    {
        // With the player stopped, pressing Space fires no grapple, so it needs motion. A later
        // release while the hook is not attached leaves the velocity at -5, so there is no jump.
        Load("Level1", "wait 1.1", "set Player Rigidbody2D velocity 0,0", "wait 0.1", "press Space", "wait 0.02");
        Assert.Empty(All("Grapple(Clone)"));
        Run("set Player Rigidbody2D velocity 0,-5", "release Space", "press Space", "wait 0.02");
        Assert.Single(All("Grapple(Clone)"));
        Run("release Space", "wait 0.02");
        Assert.Equal(-5, Velocity.y);
    }

    [Fact]
    public void HotBoostSpraysGooPerCooldown()
    {
        // The hot state's boost adds hotJump times 0.02 to the vertical velocity. Holding Space
        // for 0.5 s sprays 4 to 6 goo.
        Load("Level1", "wait 2.1", "touch HotPlate Player", "press Space", "wait 0.02", "release Space", "press Space", "wait 0.5");
        Assert.Equal(-5 + Player.hotJump * 0.02f, Velocity.y, 3);
        Goo(4, 6, Player.hotColor);
        Run("release Space", "wait 0.6", "press Space", "wait 0.02");
        Goo(8, 12, Player.hotColor);
        // Each goo clone lasts less than 3.1 s.
        Run("wait 3.1");
        Assert.Empty(All("Goo(Clone)"));
    }

    [Fact]
    public void ContactSpraysGoo()
    {
        // A single collision with Ground sprays 2 or 3 goo in the medium color.
        Load("Level1", "hit Player Ground");
        Goo(2, 3, Player.medColor);
    }

    [Fact]
    public void GoalPlateEndsTheLevel()
    {
        Load("Level1", "touch GoalPlate Player");
        Assert.True(Find("VictoryPanel").activeSelf && !Find("OptionsPanel").activeSelf && Time.timeScale == 0);
    }

    [Fact]
    public void DeathZoneReloads()
    {
        // The scene is paused first so the test can check that the reload sets the time scale back
        // to 1.
        Load("Level1", "call GameController TogglePause");
        GameObject player = Find("Player");
        Run("touch DeathZone Player");
        Assert.True(!player && Find("Player") && Time.timeScale == 1);
    }

    [Fact]
    public void PauseAndReset()
    {
        Load("Level1", "call GameController TogglePause");
        Assert.Equal(0, Time.timeScale);
        GameObject gc = Find("GameController");
        Run("call GameController TogglePause");
        Assert.Equal(1, Time.timeScale);
        Run("call GameController ResetLevel");
        Assert.True(!gc && Find("GameController"));
    }

    [Fact]
    public void LeverTurnsTheDoorOncePerWait()
    {
        // After 0.5 s the door has turned 40 to 50 degrees, about 90 degrees per second. At 1.5 s
        // it is at 90, and the second touch then has no effect, so it stays at 90.
        Load("Level1", "touch Lever Player", "wait 0.5");
        Assert.InRange(Find("Door").transform.localEulerAngles.z, 40, 50);
        Run("wait 1", "touch Lever Player", "wait 0.6");
        Assert.Equal(90, Find("Door").transform.localEulerAngles.z, 0);
        Assert.Equal(-1, Find("Lever").transform.position.y, 2);
        // A touch after the turn has finished starts a new 90 degree turn, so the door reaches
        // 180.
        Run("touch Lever Player", "wait 1.1");
        Assert.Equal(180, Find("Door").transform.localEulerAngles.z, 0);
    }

    [Fact]
    public void WeaponFiresHooksPerGrappleRate()
    {
        // Hooks are rate-limited. After the presses at 0.6 s and 1.0 s there is one hook, and a
        // press at 1.2 s adds a second.
        Load("Level1", "wait 0.6", "press Space", "wait 0.4", "release Space", "press Space", "wait 0.2");
        Assert.Equal(Find("FirePoint").transform.up * 10, (Vector3)Assert.Single(All("Hook(Clone)")).GetComponent<Rigidbody2D>().velocity);
        Run("release Space", "press Space", "wait 0.02");
        Assert.Equal(2, All("Hook(Clone)").Length);
    }

    [Fact]
    public void MenuButtons()
    {
        Load("Menu", "call Menu ShowLevelSelect");
        Assert.True(Get<Animator>("Rotator").GetBool("ShowLevels") && Get<Canvas>("Menu").sortingOrder == 0);
        Run("call Menu HideLevelSelect", "call Menu ToggleCredits");
        Assert.False(Get<Animator>("Rotator").GetBool("ShowLevels") || Get<Button>("LevelSelectButton").interactable);
        Assert.True(Get<Animator>("Slide").GetBool("ShowCredits") && Get<Canvas>("Menu").sortingOrder == 1);
        Run("call Menu ToggleCredits", "call Menu ShowExitText", "call Menu OnHoverExitText", "wait 0.1");
        Assert.True(Get<Button>("LevelSelectButton").interactable && Find("ExitPanel").activeSelf && Find("FadePanel").activeSelf);
        Assert.NotEqual(Vector3.zero, Find("ShakeText").transform.localPosition);
        Run("call Menu HideExitText", "call Menu Quit");
        Assert.False(Find("ExitPanel").activeSelf || Find("FadePanel").activeSelf);
        // Quit only sets the quit request, so the scene stays loaded and LoadLevel can still
        // switch to Level1.
        Run("call Menu LoadLevel Level1");
        Assert.True(Application.quitRequested && Find("Player"));
    }

    [Fact]
    public void SettingsAndVolume()
    {
        Load("Menu", "call Menu ShowSettings");
        Assert.True(Find("SettingsPanel").activeSelf);
        Run("call Menu HideSettings", "set VolumeSlider Slider value 0.25", "call Menu OnVolumeChange");
        Assert.True(!Find("SettingsPanel").activeSelf && AudioListener.volume == 0.25f);
    }

    [Fact]
    public void ColorFluxTints()
    {
        // At 0.5 s the title and subtitle tints are equal. By 1.0 s they have moved apart.
        Load("Menu", "wait 0.5");
        Color c = Get<Image>("Title").color;
        Assert.Equal(c, Get<Image>("Subtitle").color);
        Run("wait 0.5");
        Assert.NotEqual(c, Get<Image>("Subtitle").color);
    }

    [Fact]
    public void FadeEndsEvenWithZeroDuration()
    {
        // The fade stays fully black at 0.4 s, is about half faded at 1.0 s and is destroyed by
        // 1.6 s.
        Load("Menu", "wait 0.4");
        Image img = Get<Image>("FadeIn");
        Assert.Equal(new Color(0, 0, 0), img.color);
        Run("wait 0.6");
        Assert.InRange(img.color.a, 0.4f, 0.6f);
        Run("wait 0.6");
        Assert.False(img.gameObject);
        // A duration of 0 still lets the fade finish and remove the object, with no division by
        // zero holding it forever.
        Load("Menu", "set FadeIn FadeScript duration 0", "wait 0.6");
        Assert.Empty(All("FadeIn"));
    }
}
