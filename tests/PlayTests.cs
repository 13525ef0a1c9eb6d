// Jobs 7 to 24: playing a level in scene story_level, its mechanisms, physics objects and achievements.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
    /// <summary>
    /// Finish position for levels whose tests never drive the ball to the finish. Start, Job12, the
    /// reset test and the atch.dat tests all pass it.
    /// </summary>
    static readonly Vector3 far = new Vector3(20, 0, 20);

    /// <summary>
    /// Shorthand that keeps the many literal positions readable. Half units need the f suffix, as
    /// in V(3, 0.5f, 0).
    /// </summary>
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    // Plays a user level of these objects (ball at the scene's start, finish far off) past the spawn effect.
    static void Start(params object[] objs)
    {
        Play.Boot();
        Play.PlayLevel(Play.Level("l", Scenes.ball_start, far, objs));
        // PlayLevel alone leaves the ball hidden, kinematic and deaf to Escape (Job12 asserts
        // this). Ending the spawn effect here lets every test using Start move, pause or hit the
        // ball straight away.
        Spawned();
    }

    /// <summary>
    /// Ends the spawn effect at once by sending the stop message to the start particles, rather
    /// than waiting for them to run out.
    /// </summary>
    static void Spawned() => Play.Call("level_start/parts", "OnParticleSystemStopped");

    /// <summary>
    /// One Step after the press lets a single Update see the key before the caller asserts. For
    /// Escape that is one pause or resume toggle.
    /// </summary>
    static void Key(KeyCode k)
    {
        Engine.Press(k);
        // Without this step the press is not seen before the assertions that follow.
        Engine.Step();
    }

    /// <summary>
    /// Looked up by name on every use, so after a scene change (GoToNextLevel in Job10) it returns
    /// the new level's ball.
    /// </summary>
    static GameObject Ball => Play.Find("ball");

    /// <summary>
    /// The id is the second argument given to Play.Obj or Play.Switch when the level was built.
    /// </summary>
    static Rigidbody Rb(string id) => Play.ById(id).GetComponent<Rigidbody>();

    /// <summary>
    /// Reads is_on from the conveuor component, so it only works for ids of conveyor objects such
    /// as c1, c2 and c3.
    /// </summary>
    static bool On(string id) => Play.ById(id).GetComponent<conveuor>().is_on;

    // Places the object with this id (the ball is "ball") and steps past a physics step and an Update.
    static void Put(string id, Vector3 p)
    {
        Play.ById(id).transform.position = p;
        // Setting the position directly does not fire triggers by itself. The frames let the
        // switch, door or field see the object enter or leave before the caller checks its state.
        Play.Frames(2);
    }

    // Story levels 1 and 2 in a new streaming-assets folder, each finish 3 units before the ball.
    static string Assets()
    {
        // A new GUID folder per call keeps each boot's story levels apart from those of other
        // tests and earlier runs.
        string a = Path.Combine(Path.GetTempPath(), "game_tests", Guid.NewGuid().ToString("N"), "assets");
        // The finish is at (0, 0, -3). RollToFinish gives the ball a speed of 3 along -z, so it
        // arrives after about one second.
        Play.Write(Path.Combine(a, "levels/1/a.lev"), Play.Save(Scenes.ball_start, V(0, 0, -3)));
        // The ball starts at (3, 0.5, 3) and the finish is at (3, 0, 0), again 3 units along -z.
        // Job10 uses this start position to tell that level 2 has loaded.
        Play.Write(Path.Combine(a, "levels/2/b.lev"), Play.Save(V(3, 0.5f, 3), V(3, 0, 0)));
        // Returned for Play.Boot, which makes these the story levels the levels menu and
        // LoadLevelStory see.
        return a;
    }

    // The value stays the same over the next frames.
    static void Holds<T>(Func<T> value, int frames = 5)
    {
        // The first reading is taken before the frames run.
        T v = value();
        Play.Frames(frames);
        // Assert.Equal demands exact equality, so a float that only slows down, rather than
        // stopping, fails the check.
        Assert.Equal(v, value());
    }

    // Waits for the story level, ends the spawn effect and sends the ball to the finish.
    static void RollToFinish()
    {
        // Loading the story level happens after the click or call, so the wait is on the scene
        // name.
        Play.Until(() => Play.Scene == "story_level");
        Play.Frames(2);
        // The spawn effect must end first; otherwise the ball is still kinematic and the velocity
        // below has no effect.
        Spawned();
        // With both story levels' finish 3 units along -z from the ball, a speed of 3 reaches it
        // in about a second.
        Ball.GetComponent<Rigidbody>().velocity = V(0, 0, -3);
    }

    [Fact]
    public void Job07_LevelFilePlacesObjectsAndStartsUnpaused()
    {
        Play.Boot();
        LevelSimpleObject cube = Play.Obj("static_cube", "s1", V(4, -3, 0));
        cube.scale_x = 2;
        cube.scale_z = 3;
        // scale_y is left at its default, so the expected localScale is (2, 1, 3). A rot_y of 90
        // is checked as eulerAngles.y to two decimal places.
        cube.rot_y = 90;
        Play.PlayLevel(Play.Level("l", V(1, 0.5f, 2), V(4, 0, -6), cube, Play.Obj("box", "b1", V(-3, 0.5f, 0), true),
            Play.Obj("barrel", "b2", V(-5, 0.5f, 0)), Play.Obj("door", "d1", V(0, 0, 8)), Play.Switch("w1", V(3, 0, 3), false, "d1")));
        Spawned();
        Assert.Equal(V(1, 0.5f, 2), Ball.transform.position);
        Assert.Equal(V(4, 0, -6), Play.Find("finish").transform.position);
        Transform s1 = Play.ById("s1").transform;
        Assert.Equal(V(2, 1, 3), s1.localScale);
        Assert.Equal(90, s1.eulerAngles.y, 2);
        Assert.True(!Rb("b1").isKinematic && Rb("b2").isKinematic);
        Assert.Same(Play.ById("d1"), Play.ById("w1").GetComponent<button>().objs[0].obj);
        // The expected height for this layout, in which the lowest object, s1, sits at y -3.
        Assert.Equal(-13, Play.Find("death_trigger").transform.position.y, 3);
        Assert.True(Play.Active("GUI/game") && !Play.Active("GUI/pause"));
        // A level played through PlayLevel is not a story level, so the win panel offers no next
        // level.
        Assert.False(Play.Find("GUI").transform.Find("win/panel/next_level").gameObject.activeSelf);
        Ball.transform.position = V(9, 0.5f, 9);
        // No checkpoint has been passed, so returning to the last checkpoint puts the ball back at
        // the level's start, (1, 0.5, 2).
        Play.Call("GUI", "BackToLastChekpoint");
        Assert.Equal(V(1, 0.5f, 2), Ball.transform.position);
        // Each test ends with Clean so the next one boots fresh.
        Play.Clean();
    }

    [Fact]
    public void Job08_BallRollsAlongCameraForwardAndCameraFollows()
    {
        Start();
        orbit_camera oc = Object.FindObjectOfType<orbit_camera>();
        // The range 20 to 160 degrees accepts any mouse sensitivity that turns the camera clearly
        // sideways without passing behind it.
        Engine.MoveMouse(90, 0);
        Play.Frames(1);
        Assert.InRange(oc.transform.eulerAngles.y, 20, 160);
        Vector3 f = Camera.main.transform.forward;
        // Rolling is checked against the camera's forward projected onto the ground. A dot product
        // above 0.99 means within about 8 degrees of that direction.
        Vector3 flat = new Vector3(f.x, 0, f.z).normalized;
        Engine.Hold(KeyCode.W);
        Play.Frames(60);
        Engine.Release(KeyCode.W);
        Play.Frames(1);
        Vector3 moved = Ball.transform.position - Scenes.ball_start;
        Assert.True(moved.magnitude > 1 && Vector3.Dot(moved.normalized, flat) > 0.99f);
        // The camera's pivot keeps within one unit of the ball after a second of rolling.
        Assert.True(Vector3.Distance(oc.transform.position, Ball.transform.position) < 1);
        Play.Clean();
    }

    [Fact]
    public void Job09_PauseResumeSettingsAndHelpLines()
    {
        // One switch at (3, 0, 0) is linked to two conveyors, giving the two help lines checked at
        // 139.
        Start(Play.Obj("conveyor", "c1", V(0, 0, 10)), Play.Obj("conveyor", "c2", V(5, 0, 10)), Play.Switch("w1", V(3, 0, 0), false, "c1", "c2"));
        Rigidbody ball = Ball.GetComponent<Rigidbody>();
        Key(KeyCode.Escape);
        // Pausing also freezes the ball by making its body kinematic; resuming at 127 undoes it.
        Assert.True(Play.Active("GUI/pause") && !Play.Active("GUI/game") && ball.isKinematic);
        Assert.Contains(Play.Get<AudioSource>("GUI").oneShots, c => c.name == "popup");
        Key(KeyCode.Escape);
        Assert.True(Play.Active("GUI/game") && !Play.Active("GUI/pause") && !ball.isKinematic);
        Play.Call("GUI", "Pause");
        Play.Call("GUI", "OpenSettings");
        Assert.True(Play.Active("settings_manager/settings") && !Play.Active("GUI/pause"));
        // While settings are open, Escape neither resumes nor reopens the pause panel; both panels
        // stay hidden until CloseSettings brings the pause panel back.
        Key(KeyCode.Escape);
        Assert.False(Play.Active("GUI/pause") || Play.Active("GUI/game"));
        Play.Call("settings_manager", "CloseSettings");
        Assert.True(Play.Active("GUI/pause"));
        Play.Call("GUI", "Resume");
        Engine.Hold(KeyCode.I);
        Play.Frames(1);
        LineRenderer[] lines = Object.FindObjectsOfType<LineRenderer>();
        Assert.Equal(2, lines.Length);
        Assert.All(lines, l => Assert.Equal(V(3, 0, 0), l.GetPosition(0)));
        Assert.Contains(lines, l => l.GetPosition(1) == V(5, 0, 10));
        Engine.Release(KeyCode.I);
        Play.Frames(1);
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Play.Clean();
    }

    [Fact]
    public void Job10_FinishPullsBallInShowsWinAndUnlocksNextStoryLevel()
    {
        Play.Boot(Assets());
        Play.Call("GUI", "OpenLevelsGUI");
        // The button named 1 loads story level 1 from the folder made by Assets.
        Play.Call("GUI/levels/panel/scroll/buttons/1", "Click");
        RollToFinish();
        finish_trigger fin = Play.Get<finish_trigger>("finish");
        Play.Until(() => fin.state == "animation");
        // While the finish animates, the ball is held at (0, 0.75, -3), which is 0.75 above the
        // finish at (0, 0, -3), to within 0.1.
        Assert.True(Vector3.Distance(Ball.transform.position, V(0, 0.75f, -3)) < 0.1f);
        Play.Until(() => Play.Active("GUI/win"));
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled || Play.Active("GUI/game"));
        // A bone of the finish's armature has turned by more than a degree, showing that its
        // animation played.
        Assert.True(Quaternion.Angle(Quaternion.identity, fin.transform.Find("Armature/root/1").localRotation) > 1);
        // Winning level 1 from a fresh start raises CurLevel to 2, unlocking the next story level.
        Assert.Equal(2, PlayerPrefs.GetInt("CurLevel"));
        // Escape on the win screen does not open the pause panel.
        Key(KeyCode.Escape);
        Assert.False(Play.Active("GUI/pause"));
        Play.Call("GUI", "GoToNextLevel");
        Play.Until(() => Ball.transform.position == V(3, 0.5f, 3));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelNum"));
        Play.Clean();
    }

    // Winning a story level other than the newest keeps CurLevel; next on the last level goes to the menu.
    [Fact]
    public void Win_OldOrLastStoryLevelKeepsCurLevelAndNextGoesToMenu()
    {
        Play.Boot(Assets());
        // Marks level 2 as the one being played. With only two story levels in Assets, it is the
        // last.
        PlayerPrefs.SetInt("LevelNum", 2);
        Play.Call("GUI", "LoadLevelStory", "levels/2/b.lev");
        RollToFinish();
        Play.Until(() => Play.Active("GUI/win"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurLevel"));
        Play.Call("GUI", "GoToNextLevel");
        Play.Until(() => Play.Scene == "main_menu");
        Play.Clean();
    }

    [Fact]
    public void Job11_DeathZoneReturnsBallToStartOrLastCheckpoint()
    {
        // The checkpoint lies at z -3, which the ball passes when rolled along -z at 195.
        Start(Play.Obj("checkpoint", "k1", V(0, 0, -3)), Play.Obj("static_cube", "s1", V(10, -2, 0)));
        Rigidbody ball = Ball.GetComponent<Rigidbody>();
        ball.velocity = V(0, -20, 0);
        // Respawning zeroes the ball's velocity, so the wait ends once the ball has been returned.
        Play.Until(() => ball.velocity == Vector3.zero);
        // Before any checkpoint is passed, a fall returns the ball to the level's start.
        Assert.Equal(Scenes.ball_start, ball.position);
        Assert.True(Play.Get<AudioSource>("death_trigger").isPlaying);
        ball.velocity = V(0, 0, -5);
        Play.Until(() => ball.position.z < -3);
        ball.velocity = V(0, -20, 0);
        Play.Until(() => ball.velocity == Vector3.zero);
        // After passing k1, the ball respawns exactly at the checkpoint's position, with no height
        // added.
        Assert.Equal(V(0, 0, -3), ball.position);
        ball.position = V(5, 0.5f, 5);
        Play.Call("GUI", "Pause");
        Play.Call("GUI", "BackToLastChekpoint");
        Assert.Equal(V(0, 0, -3), ball.position);
        // Going back to the checkpoint from the pause panel also closes that panel.
        Assert.False(Play.Active("GUI/pause"));
        Play.Clean();
    }

    [Fact]
    public void Job12_SpawnEffectHidesBallUntilParticlesEnd()
    {
        Play.Boot();
        Play.PlayLevel(Play.Level("l", V(2, 0.5f, 1), far));
        Assert.Equal(V(2, 0.5f, 1), Play.Find("level_start").transform.position);
        Assert.True(Play.Get<ParticleSystem>("level_start/parts").isPlaying);
        // During the spawn effect, the ball's mesh, its light and its sound are all off.
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled || Ball.transform.Find("light").GetComponent<Light>().enabled || Ball.GetComponent<AudioSource>().enabled);
        Assert.True(Ball.GetComponent<Rigidbody>().isKinematic);
        Key(KeyCode.Escape);
        Assert.False(Play.Active("GUI/pause"));
        Spawned();
        // The light is not checked again here; only the mesh, the sound and the physics are.
        Assert.True(Ball.GetComponent<MeshRenderer>().enabled && Ball.GetComponent<AudioSource>().enabled && !Ball.GetComponent<Rigidbody>().isKinematic);
        Key(KeyCode.Escape);
        Assert.True(Play.Active("GUI/pause"));
        Play.Clean();
    }

    // w1 toggles on each press of the ball (c3 from default on); w2 holds while a physics object is on it.
    [Fact]
    public void Job13_SwitchesTurnLinkedObjectsAsToggleOrTrigger()
    {
        LevelSwitchObject toggle = Play.Switch("w1", V(3, 0, 0), false, "c1", "c3");
        // The second link of w1 is c3. Making its default true starts c3 on, so each press flips
        // c1 and c3 in opposite directions.
        toggle.s_info[1].switchable_default = true;
        Start(Play.Obj("conveyor", "c1", V(0, 0, 10)), Play.Obj("conveyor", "c2", V(5, 0, 10)), Play.Obj("conveyor", "c3", V(10, 0, 10)),
            Play.Obj("box", "b1", V(-3, 5, 0), true), Play.Obj("barrel", "b2", V(-6, 5, 0)), toggle, Play.Switch("w2", V(-3, 0, 0), true, "c2"));
        Assert.True(!On("c1") && !On("c2") && On("c3"));
        Put("ball", V(3, 0.5f, 0));
        // The first press turns c1 on and c3 off.
        Assert.True(On("c1") && !On("c3"));
        Put("ball", Scenes.ball_start);
        // The switch keeps its state after the ball leaves.
        Assert.True(On("c1") && !On("c3"));
        Put("ball", V(3, 0.5f, 0));
        // A second press flips both back again.
        Assert.True(!On("c1") && On("c3"));
        Put("b2", V(-3, 0.5f, 0));
        // b2 is created without the fourth argument and so is kinematic, as Job07 shows. It does
        // not hold w2 down.
        Assert.False(On("c2"));
        Put("b1", V(-3, 0.5f, 0));
        Assert.True(On("c2"));
        Put("b1", V(-3, 5, 0));
        // Lifting the dynamic box off w2 releases it, and c2 turns off.
        Assert.False(On("c2"));
        Play.Clean();
    }

    [Fact]
    public void Job14_ConveyorMovesBodiesAndScrollsWhileOnAndRunning()
    {
        // The box starts 1.5 units before the conveyor's centre and is carried toward +z.
        Start(Play.Obj("conveyor", "c1", V(0, 0, 10)), Play.Obj("box", "b1", V(0, 0.6f, 8.5f), true));
        Transform box = Play.ById("b1").transform;
        Material track = Play.ById("c1").transform.Find("treck").GetComponent<MeshRenderer>().material;
        Play.Frames(5);
        // The belt's texture offset advances along with the box.
        Assert.True(box.position.z > 8.6f && track.GetTextureOffset("_MainTex").y > 0);
        Key(KeyCode.Escape);
        Holds(() => box.position.z);
        float z = box.position.z;
        Key(KeyCode.Escape);
        Play.Frames(5);
        Assert.True(box.position.z > z);
        // Turning the conveyor off stops the box the same way pausing does.
        Play.ById("c1").SendMessage("Off");
        Holds(() => box.position.z);
        Play.Clean();
    }

    [Fact]
    public void Job15_DoorOpensForBallOrPhysicsObjectWhileOn()
    {
        Start(Play.Obj("door", "d1", V(0, 0, -6)), Play.Obj("box", "b1", V(6, 0.5f, -6), true));
        Animator anim = Play.ById("d1").GetComponent<Animator>();
        // The ball standing in the doorway at (0, 0.5, -6) opens the door.
        Put("ball", V(0, 0.5f, -6));
        Assert.True(anim.GetBool("Open"));
        Put("ball", Scenes.ball_start);
        Assert.False(anim.GetBool("Open"));
        Play.ById("d1").SendMessage("Off");
        Put("b1", V(0, 0.5f, -6));
        // While the door is off, a box entering the doorway does not open it.
        Assert.False(anim.GetBool("Open"));
        Play.ById("d1").SendMessage("On");
        // Turning the door on with the box already inside opens it immediately, with no new entry
        // needed.
        Assert.True(anim.GetBool("Open"));
        Play.ById("d1").SendMessage("Off");
        // Turning it off closes the door even with the box still inside.
        Assert.False(anim.GetBool("Open"));
        Play.Clean();
    }

    // The host's show prints a door's Open, turned blades, the laser's points and the music clip.
    [Fact]
    public void ShowPrintsWhatTheMechanismsDo()
    {
        Start(Play.Obj("door", "d1", V(0, 0, -6)), Play.Obj("jet_engine", "j1", V(0, 0.5f, 10)), Play.Obj("laser", "l1", V(-10, 0.2f, 0)));
        Put("ball", V(0, 0.5f, -6));
        string shown = "";
        // Collects everything the show command prints into shown.
        Commands.Output = s => shown += s;
        Commands.Run("show");
        Assert.Contains("Open=true", shown);
        // The blades' x and y rotation print as 0.00, and the z rotation starts with a digit from
        // 1 to 9, meaning the blades have turned.
        Assert.Matches(@"blades at \S+ \S+ \S+ rotation \(0\.00, 0\.00, [1-9]", shown);
        Assert.Matches(@"laser at \S+ \S+ \S+ line \(", shown);
        Assert.Contains("music_manager playing " + Object.FindObjectOfType<music_manager>().GetComponent<AudioSource>().clip.name, shown);
        Play.Clean();
    }

    [Fact]
    public void Job16_JetEnginePushesBodiesInItsStreamWhileOn()
    {
        // The box sits 3 units in front of the engine at z 10, inside its stream, and is pushed
        // along -z.
        Start(Play.Obj("jet_engine", "j1", V(0, 0.5f, 10)), Play.Obj("box", "b1", V(0, 0.5f, 7), true));
        GameObject jet = Play.ById("j1");
        Transform blades = jet.transform.Find("blades");
        Quaternion r = blades.localRotation;
        Play.Frames(3);
        Assert.True(Rb("b1").velocity.z < 0 && Quaternion.Angle(r, blades.localRotation) > 1);
        Assert.True(jet.GetComponentInChildren<ParticleSystem>().isPlaying);
        jet.SendMessage("Off");
        Rb("b1").velocity = Vector3.zero;
        // One Holds covers both effects: with the engine off and the box zeroed, the box's speed
        // stays at zero and the blades stop turning.
        Holds(() => Rb("b1").velocity.z + blades.localEulerAngles.z);
        Play.Clean();
    }

    [Fact]
    public void Job17_LoaderTravelsBetweenEndsAndWaits()
    {
        Start(Play.Obj("loader", "l1", V(0, 0, 10)));
        Transform p = Play.ById("l1").transform.Find("platform");
        // The platform must reach the top, y 4, within 100 frames.
        Play.Until(() => p.position.y >= 4, 100);
        Play.Frames(90);
        // After 90 more frames it is still at exactly 4, to three decimals, which shows that it
        // waits at the top.
        Assert.Equal(4, p.position.y, 3);
        // It starts back down within the next 60 frames and reaches the bottom, below 0.1, within
        // 100 more.
        Play.Until(() => p.position.y < 3.9f, 60);
        Play.Until(() => p.position.y < 0.1f, 100);
        Play.Frames(3);
        // At the bottom it waits again, without moving, for at least 90 frames.
        Holds(() => p.position.y, 90);
        Play.Clean();
    }

    [Fact]
    public void Job18_MagnetPullsMetalInRangeWhileOn()
    {
        LevelSwitchObject sw = Play.Switch("w1", V(3, 0, 0), false, "m1");
        // The link's default of true starts the magnet on; the ball pressing w1 at 350 turns it
        // off.
        sw.s_info[0].switchable_default = true;
        Start(Play.Obj("magnet", "m1", V(0, 0.5f, 10)), Play.Obj("metal_box", "x1", V(0, 0.5f, 7), true), Play.Obj("box", "b1", V(2, 0.5f, 10), true), sw);
        Play.Frames(5);
        // The metal box at z 7 is pulled toward the magnet at z 10, so its z speed turns positive.
        Assert.True(Rb("x1").velocity.z > 0);
        // The plain box right beside the magnet is not moved at all.
        Assert.Equal(Vector3.zero, Rb("b1").velocity);
        // The pull over 0.3 s is the same at 120 and at 60 frames a second.
        Rb("x1").velocity = Vector3.zero;
        // 36 steps of 1/120 s make 0.3 s, matching the 18 default frames at 348. A ratio between
        // 0.8 and 1.25 keeps the pull within 25 percent across frame rates.
        Engine.Frames(36, 1f / 120);
        float fast = Rb("x1").velocity.z;
        Rb("x1").velocity = Vector3.zero;
        Play.Frames(18);
        Assert.InRange(fast / Rb("x1").velocity.z, 0.8f, 1.25f);
        Put("ball", V(3, 0.5f, 0));
        // Once the magnet is off, the metal box's velocity stays unchanged.
        Holds(() => Rb("x1").velocity);
        Play.Clean();
    }

    [Fact]
    public void Job19_GeneratorLaunchesAnObjectEachTimeSwitchedOn()
    {
        // The switch is made with true, so the generator is on only while something is on w1.
        Start(Play.Obj("generator", "g1", V(0, 0.5f, 10)), Play.Switch("w1", V(3, 0, 0), true, "g1"));
        GameObject gen = Play.ById("g1");
        Put("ball", V(3, 0.5f, 0));
        Assert.True(gen.GetComponentInChildren<ParticleSystem>().isPlaying && gen.GetComponent<AudioSource>().isPlaying);
        // Ending the generator's particles releases the object it builds.
        Play.Call("root/generator/parts", "OnParticleSystemStopped");
        phy_obj made = Assert.Single(Object.FindObjectsOfType<phy_obj>());
        // The new object appears at (0, 2, 10), 1.5 above the generator. It is a dynamic body, the
        // only phy_obj in the level.
        Assert.Equal(V(0, 2, 10), made.transform.position);
        Assert.False(made.GetComponent<Rigidbody>().isKinematic);
        Put("ball", Scenes.ball_start);
        // Leaving w1 and stepping on it again switches the generator on again, so a second object
        // is made.
        Put("ball", V(3, 0.5f, 0));
        Play.Call("root/generator/parts", "OnParticleSystemStopped");
        Assert.Equal(2, Object.FindObjectsOfType<phy_obj>().Length);
        Play.Clean();
    }

    [Fact]
    public void Job20_RotatingPlatformTurnsWhileOn()
    {
        Start(Play.Obj("rotatable", "r1", V(0, 0, 10)));
        Transform rot = Play.ById("r1").transform.Find("rot");
        Play.Frames(60);
        // 60 frames are one second, given the 18 frames equal to 0.3 s in Job18. An angle between
        // 25 and 35 degrees means roughly 30 degrees a second.
        Assert.InRange(rot.eulerAngles.y, 25, 35);
        Key(KeyCode.Escape);
        Holds(() => rot.eulerAngles.y, 30);
        float a = rot.eulerAngles.y;
        Key(KeyCode.Escape);
        Play.Frames(30);
        // Resuming turns it on again: more than 10 degrees in 30 frames, where about 15 are
        // expected.
        Assert.True(rot.eulerAngles.y > a + 10);
        Play.ById("r1").SendMessage("Off");
        Holds(() => rot.eulerAngles.y, 30);
        Play.Clean();
    }

    [Fact]
    public void Job21_TrampolineThrowsBodyUpWhenItLeaves()
    {
        Start(Play.Obj("trampoline", "t1", V(0, 0, 10)), Play.Obj("box", "b1", V(0, 2, 10), true));
        Rb("b1").velocity = V(0, -5, 0);
        Play.Until(() => Rb("b1").velocity.y > 0, 60);
        // The box falls at 5 and leaves with an upward speed of 5, to three decimals.
        Assert.Equal(5, Rb("b1").velocity.y, 3);
        Assert.True(Play.ById("t1").GetComponent<AudioSource>().isPlaying);
        Play.Clean();
    }

    [Fact]
    public void Job22_LaserBouncesOnMirrorAndLightsWhatItEndsOn()
    {
        LevelSimpleObject mir = Play.Obj("mirror", "m1", V(-10, 0.2f, 5));
        mir.rot_y = -45;
        // m1, turned by -45 degrees at z 5, sends the beam from the laser toward +x and onto w1,
        // which turns c1 on. m2 at x -20 is off the beam.
        Start(Play.Obj("laser", "l1", V(-10, 0.2f, 0)), mir, Play.Obj("conveyor", "c1", V(0, 0, 10)), Play.Switch("w1", V(-5, 0, 4.6f), true, "c1"),
            Play.Obj("mirror", "m2", V(-20, 0.2f, 0)));
        laser beam = Play.ById("l1").GetComponentInChildren<laser>();
        LineRenderer line = beam.GetComponent<LineRenderer>();
        // Two rays, one from the laser to m1 and one from m1 onward, need three line points.
        Assert.Equal(2, beam.rays.Count);
        Assert.Equal(3, line.positionCount);
        // The beam stops at x -5.5, half a unit before the centre of w1 at x -5.
        Assert.Equal(-5.5f, line.GetPosition(2).x, 3);
        Assert.True(beam.transform.Find("effect").gameObject.activeSelf);
        Assert.True(On("c1"));
        Put("m1", V(-20, 0.2f, 5));
        // With m1 moved out of the beam, a single ray remains, and w1, no longer lit, turns c1
        // off.
        Assert.Single(beam.rays);
        Assert.False(On("c1"));

        // A mirror at the laser's mouth and one facing it bounce the beam between them: the frame still ends.
        Play.ById("m1").transform.rotation = Quaternion.identity;
        Put("m1", V(-10, 0.2f, 0.6f));
        Put("m2", V(-10, 0.2f, 5));
        // The ray list grows past two while the line keeps one point more than the rays.
        Assert.True(beam.rays.Count > 2 && line.positionCount == beam.rays.Count + 1);
        Play.Clean();
    }

    [Fact]
    public void Job23_PhysicsObjectKeepsMotionThroughPauseAndSoundsOnHit()
    {
        Start(Play.Obj("box", "b1", V(0, 0.5f, 6), true), Play.Obj("static_cube", "s1", V(0, 0.5f, 10)));
        Rigidbody b = Rb("b1");
        b.velocity = V(0, 0, 3);
        Play.Frames(3);
        Key(KeyCode.Escape);
        // Pausing freezes the moving box in place for 10 frames by making it kinematic.
        Holds(() => b.position, 10);
        Assert.True(b.isKinematic);
        Key(KeyCode.Escape);
        // Resuming gives back exactly the velocity the box had before the pause.
        Assert.Equal(V(0, 0, 3), b.velocity);
        AudioSource aud = b.GetComponent<AudioSource>();
        Play.Until(() => aud.oneShots.Count > 0, 120);
        // The box hits s1 at z 10 and stops with z rounding to 9, and its first hit sound is
        // played there.
        Assert.Equal(9, b.position.z, 0);
        Play.Clean();
    }

    // Boxes are silent at impact 1 or below; the ball's voice speaks only from impact 3 up.
    [Fact]
    public void HitSounds_FollowImpactStrength_BallVoiceOnHardHits()
    {
        Start(Play.Obj("box", "b1", V(-4, 0.5f, 8.9f), true), Play.Obj("static_cube", "s1", V(-4, 0.5f, 10)),
            Play.Obj("box", "b2", V(4, 0.5f, 8.9f), true), Play.Obj("static_cube", "s2", V(4, 0.5f, 10)),
            Play.Obj("static_cube", "s3", V(0, 0.5f, -1.2f)), Play.Obj("static_cube", "s4", V(0, 0.5f, 1.2f)));
        // b1 starts 1.1 units before s1 and reaches it at a speed of only 0.5; b2 reaches s2 at
        // 10.
        Rb("b1").velocity = V(0, 0, 0.5f);
        Rb("b2").velocity = V(0, 0, 10);
        Rigidbody ball = Ball.GetComponent<Rigidbody>();
        // The ball at 2 hits one of the cubes s3 and s4, which are placed 1.2 units on either side
        // of z 0.
        ball.velocity = V(0, 0, -2);
        Play.Frames(30);
        Assert.Empty(Play.ById("b1").GetComponent<AudioSource>().oneShots);
        Assert.Single(Play.ById("b2").GetComponent<AudioSource>().oneShots);
        AudioSource voice = Ball.GetComponent<AudioSource>();
        // The soft hit plays one clip, ball_hit_1, and no voice.
        Assert.Equal("ball_hit_1", Assert.Single(voice.oneShots).name);
        ball.position = Scenes.ball_start;
        ball.velocity = V(0, 0, 5);
        Play.Frames(30);
        // The hit at 5 adds two clips to the earlier one. The voice comes second, before
        // ball_hit_2 at index 2.
        Assert.Equal(3, voice.oneShots.Count);
        Assert.Contains(voice.oneShots, c => c.name.StartsWith("ball_voice"));
        Assert.Equal("ball_hit_2", voice.oneShots[2].name);
        Play.Clean();
    }

    // Stopping an editor test play returns bodies, undoes dents and removes generated objects.
    [Fact]
    public void Reset_AfterTestPlayReturnsBodiesUndoesDentsRemovesGenerated()
    {
        Play.Boot();
        // The box starts above a corner of the soft cube and is thrown at it along (-5, -5, -5) at
        // 483.
        string path = Play.Level("l", Scenes.ball_start, far, Play.Obj("box", "b1", V(1.05f, 1.55f, 11.05f), true),
            Play.Obj("soft_cube", "s1", V(0, 0.5f, 10)), Play.Obj("generator", "g1", V(-5, 0.5f, 10)));
        Play.Editor();
        Play.Call("GUI", "LoadLevel", path);
        Play.Call("GUI", "TestGame");
        MeshFilter mesh = Play.ById("s1").GetComponent<MeshFilter>();
        Vector3[] start = mesh.mesh.vertices;
        Rb("b1").velocity = V(-5, -5, -5);
        Play.ById("g1").SendMessage("On");
        Play.Call("root/generator/parts", "OnParticleSystemStopped");
        Play.Frames(4);
        Vector3 dent = mesh.mesh.vertices[7] - start[7];
        Assert.InRange(dent.magnitude, 0.1f, 0.5001f);
        // Vertex 7 is pushed in along all three negative axes by 0.1 to 0.5 units.
        Assert.True(dent.x < 0 && dent.y < 0 && dent.z < 0);
        // The box plus one generated object.
        Assert.Equal(2, Object.FindObjectsOfType<phy_obj>().Length);
        // A shot is left pending when the test play stops.
        Play.ById("g1").SendMessage("On");
        Play.Call("GUI", "StopTest");
        Play.Frames(1);
        Assert.Equal(V(1.05f, 1.55f, 11.05f), Play.ById("b1").transform.position);
        Assert.Equal(Vector3.zero, Rb("b1").velocity);
        Assert.Equal(start, mesh.mesh.vertices);
        // Stopping removes the generated object, restores b1's start position and zero velocity,
        // and puts the soft cube's vertices back.
        Assert.Single(Object.FindObjectsOfType<phy_obj>());
        // The shot pending at the stop ends after it; the generator fires again in the next test play.
        Play.Call("root/generator/parts", "OnParticleSystemStopped");
        Play.Call("GUI", "TestGame");
        Play.ById("g1").SendMessage("On");
        // The generator's particles play again in the new test play.
        Assert.True(Play.ById("g1").GetComponentInChildren<ParticleSystem>().isPlaying);
        Play.Clean();
    }

    [Fact]
    public void Job24_FallenObjectsCountPerKindTwentyShowPopupSavedOnQuit()
    {
        // Twenty dynamic boxes in a row 2 units apart, plus one barrel, all at z 10 or beyond.
        object[] objs = new object[21];
        for (int i = 0; i < 20; i++)
        {
            objs[i] = Play.Obj("box", "b" + i, V(2 * i, 0.5f, 10), true);
        }
        objs[20] = Play.Obj("barrel", "r1", V(0, 0.5f, 14), true);
        Start(objs);
        steam_atchvments sa = Object.FindObjectOfType<steam_atchvments>();
        Animation popup = sa.GetComponentInChildren<Animation>();
        for (int i = 0; i < 19; i++)
        {
            Rb("b" + i).velocity = V(0, -200, 0);
        }
        Rb("r1").velocity = V(0, -200, 0);
        // Nineteen boxes and the barrel have fallen. The barrel counts for its own kind, so no
        // popup appears yet.
        Play.Frames(30);
        Assert.False(popup.isPlaying);
        Rb("b19").velocity = V(0, -200, 0);
        // The twentieth fallen box starts the popup within 60 frames.
        Play.Until(() => popup.isPlaying, 60);
        // The popup shows the second icon in the list.
        Assert.Same(sa.icos_images[1], sa.transform.Find("panel/Image/ico").GetComponent<Image>().sprite);
        Play.Call("GUI", "EitToMainMenu");
        Play.Until(() => Play.Scene == "main_menu");
        Play.Call("GUI", "QuaitGame");
        // Quitting writes the counts to atch.dat in Play.data: twenty box ids and the one barrel
        // id.
        AtchivmentsData saved = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText(Path.Combine(Play.data, "atch.dat")));
        Assert.Equal(20, saved.boxes.Count);
        Assert.Equal(new[] { "r1" }, saved.barrels);
        Play.Clean();
    }

    // Ids kept as caught cats in atch.dat are removed from a played level two seconds after it loads.
    [Fact]
    public void CaughtCats_AreRemovedFromLevels()
    {
        string dir = Play.NewFolder();
        // The file's cats list holds only c1, one of the two box ids below.
        File.WriteAllText(Path.Combine(dir, "atch.dat"), "{\"cats\":[\"c1\"]}");
        Play.Boot(null, dir);
        // The spawn effect is never ended here, so the removal does not wait for it.
        Play.PlayLevel(Play.Level("l", Scenes.ball_start, far, Play.Obj("box", "c1", V(0, 0.5f, 10)), Play.Obj("box", "c2", V(3, 0.5f, 10))));
        Play.Frames(100);
        // After 100 frames, about 1.7 s, c1 is still there.
        Assert.NotNull(Play.ById("c1"));
        Play.Frames(30);
        // After 30 more, about 2.2 s in, c1 is gone while c2, not in the list, stays.
        Assert.Null(Play.ById("c1"));
        Assert.NotNull(Play.ById("c2"));
        Play.Clean();
    }

    // A broken or empty atch.dat starts the achievements afresh: falls are still counted and saved on quit.
    [Fact]
    public void BrokenAchievementsFile_StartsAfresh()
    {
        // The same steps run once with unparseable text and once with an empty file, each in its
        // own folder.
        foreach (string text in new[] { "{broken", "" })
        {
            string dir = Play.NewFolder();
            File.WriteAllText(Path.Combine(dir, "atch.dat"), text);
            Play.Boot(null, dir);
            Play.PlayLevel(Play.Level("l", Scenes.ball_start, far, Play.Obj("box", "b1", V(0, 0.5f, 10), true)));
            // Ends the spawn effect, the same as Spawned.
            Play.Call("level_start/parts", "OnParticleSystemStopped");
            Rb("b1").velocity = V(0, -200, 0);
            // 150 frames give the box time to fall and be counted.
            Play.Frames(150);
            Play.Call("GUI", "EitToMainMenu");
            Play.Until(() => Play.Scene == "main_menu");
            Play.Call("GUI", "QuaitGame");
            // The box is saved even though the file it started from could not be read.
            Assert.Equal(new[] { "b1" }, JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText(Path.Combine(dir, "atch.dat"))).boxes);
            Play.Clean();
        }
    }
}
