/*
 * Drives the level's game scripts through the stub engine. Each test builds a scene inside
 * World.Load, or with Engine.AddScene and Engine.Start. It then advances one frame with
 * Engine.Step or many with Engine.Run, moves bodies or calls World.Touch, and asserts on
 * positions, rotations, colours, object counts and HUD text. Only LoadWithPlayer fills the player
 * and hud fields. Positions are mostly compared as ToString text, which keeps one decimal, so
 * small float error does not fail a check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The level's jobs: rooms, enemies, puzzles, traps, hazards, scenery and the menu.</summary>
public class LevelTests
{
    /// <summary>
    /// Set only inside LoadWithPlayer; xUnit makes a new LevelTests for each test, so this is null
    /// in tests that load through World.Load.
    /// </summary>
    PolishedMovement player;
    /// <summary>
    /// The room test parses scoreText.text as an integer, so the HUD must show a plain number
    /// there.
    /// </summary>
    World.Hud hud;

    /// <summary>The player with the HUD scripts, which rooms need, and whatever more makes.</summary>
    void LoadWithPlayer(System.Action more)
    {
        World.Load(() =>
        {
            player = World.Player();
            hud = World.AddHud(player.gameObject);
            more();
        });
    }

    /// <summary>A bare body tagged Player, for the scripts that only need something to touch them.</summary>
    static GameObject Body() => World.Make("Player", 0, -500, 0, tag: "Player").Box<CharacterController>(1, 2, 1, false).gameObject;

    /// <summary>
    /// A prefab for the spawner to copy; the Box's third size, 100, matches the z gap between the
    /// first two rooms checked below (-100, then -200).
    /// </summary>
    static GameObject Room(string name)
    {
        var room = Engine.Prefab(World.Make(name));
        room.AddComponent<BlockMovement>();
        room.Box<BoxCollider>(20, 10, 100, true, 5);
        return room;
    }

    /// <summary>
    /// Places the player one unit above the room's origin, then steps one frame so the engine can
    /// deliver the trigger entry.
    /// </summary>
    static void Enter(PolishedMovement player, BlockMovement room)
    {
        player.transform.position = room.transform.position + new Vector3(0, 1, 0);
        Engine.Step();
    }

    [Fact]
    public void RoomsDropInSpawnTheNextOnEntryDrainTheClockFallAwayAndStopAtTheLimit()
    {
        blockControl spawner = null;
        LoadWithPlayer(() =>
        {
            World.Make("NonInitialBlock", 0, 1, 0, tag: "NonInitialBlock").Box<BoxCollider>(1, 1, 1);
            spawner = World.Make("Blocks").AddComponent<blockControl>();
            spawner.maxNumberOfBlocks = 4;
            spawner.blocks = new[] { Room("A"), Room("B"), Room("C") };
        });
        var clock = GameObject.Find("Clock").GetComponent<Slider>();
        Engine.Step();
        var first = Engine.All<BlockMovement>().Single();
        // One step after loading, exactly one room exists, high above its rest height (y over
        // 299), at z -100.
        Assert.True(first.transform.position.y > 299);
        Assert.Equal(-100, first.transform.position.z);
        Engine.Run(60);
        // After 60 frames it has come down to y 0, to three decimals.
        Assert.Equal(0, first.transform.position.y, 3);
        int scoreBefore = int.Parse(hud.scoreText.text);
        Enter(player, first);
        // Two steps after the player is moved in (Enter's and this one), the score must be exactly
        // 250 higher.
        Engine.Step();
        Assert.Equal(scoreBefore + 250, int.Parse(hud.scoreText.text));
        Engine.Run(60);
        // The newest room is whichever is not first; it rests at z -200, one gap beyond the first,
        // and has a different name.
        var second = Engine.All<BlockMovement>().Single(room => room != first);
        Assert.Equal(new Vector3(0, 0, -200).ToString(), second.transform.position.ToString());
        Assert.NotEqual(first.name, second.name);
        // Counting Enter's step, 751 frames have passed since entry when the clock must read 50,
        // within 0.5.
        Engine.Run(689);
        Assert.Equal(50, clock.value, 0.5);
        Engine.Run(760);
        // After 760 more frames the first room has started to sink below 0.
        Assert.True(first.transform.position.y < 0);
        Engine.Run(60);
        // Assert.Null would fail here, because first still holds the reference; only the
        // overloaded == treats a destroyed object as null.
        Assert.True(first == null);
        Enter(player, second);
        Engine.Run(60);
        // With first gone, the one room other than second is the third.
        Enter(player, Engine.All<BlockMovement>().Single(room => room != second));
        Engine.Run(100);
        // After the third entry and 100 frames, two rooms remain and the spawner has switched
        // itself off.
        Assert.Equal(2, Engine.All<BlockMovement>().Length);
        Assert.False(spawner.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSpawnerNeverMakesTheSameRoomTwiceInARow()
    {
        LoadWithPlayer(() =>
        {
            var spawner = World.Make("Blocks").AddComponent<blockControl>();
            spawner.maxNumberOfBlocks = 40;
            spawner.blocks = new[] { Room("A"), Room("B"), Room("C"), Room("D") };
        });
        var names = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            Engine.Step();
            // Single demands exactly one room not yet marked playerIn, the one spawned this step;
            // setting the flag directly marks it entered without moving the player.
            var newest = Engine.All<BlockMovement>().Single(room => !room.playerIn);
            names.Add(newest.name);
            newest.playerIn = true;
        }
        // Zip with Skip(1) pairs each name with the next, so A,B,A gives (A,B) and (B,A). No pair
        // may match, and more than two distinct names over 30 rooms rules out a fixed two-room
        // alternation.
        Assert.All(names.Zip(names.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.True(names.Distinct().Count() > 2);
    }

    [Fact]
    public void EnemyRoomSkeletonsWaitChaseThePlayerAndTheLastDeathOpensTheDoorOnce()
    {
        GameObject door = null;
        Transform pickUpSpawn = null;
        LoadWithPlayer(() =>
        {
            var room = World.Make("EnemyRoom", 0, 0, -100);
            room.AddComponent<BlockMovement>();
            room.Box<BoxCollider>(20, 10, 100, true, 5);
            // The template is tagged Skeleton so that its spawned copies can be found by tag.
            var skeleton = Engine.Prefab(World.Make("Skeleton", tag: "Skeleton"));
            skeleton.Box<BoxCollider>(1, 2, 1);
            skeleton.AddComponent<EnemyIA>();
            var controller = room.AddComponent<EnemyBolockController>();
            controller.skeletonIA = skeleton;
            controller.PickUp = Engine.Prefab(World.Make("PickUp", tag: "PickUp"));
            // The three spawn points are children of the room; one to three skeletons are
            // accepted, so not every point must be used.
            controller.position = new[] { World.Make("Spawn1", -5, 1, 10, room), World.Make("Spawn2", 0, 1, 20, room), World.Make("Spawn3", 5, 1, 10, room) }
                .Select(spawn => spawn.transform).ToArray();
            controller.SpawnPosPickup = pickUpSpawn = World.Make("PickUpSpawn", 0, 1, 30, room).transform;
            controller.DoorEnd = door = World.Make("DoorEnd", 0, 0, 45, room);
        });
        Engine.Run(50);
        var skeletons = GameObject.FindGameObjectsWithTag("Skeleton");
        Assert.InRange(skeletons.Length, 1, 3);
        // Assert.Equal on sequences checks order too, so Enemies must list the skeletons in the
        // order the tag search returns.
        Assert.Equal(skeletons.Select(s => s.transform), player.Enemies);
        var waiting = skeletons.Select(s => s.transform.position.ToString()).ToList();
        Engine.Run(50);
        // While the player is elsewhere, 50 more frames leave every skeleton where it was, to one
        // decimal.
        Assert.Equal(waiting, skeletons.Select(s => s.transform.position.ToString()));
        // Puts the player at z -95, five units past the room's origin on the side of the spawn
        // points.
        player.transform.position = new Vector3(0, 1, -95);
        Engine.Run(200);
        foreach (var skeleton in skeletons)
        {
            var gap = skeleton.transform.position - player.transform.position;
            // Height is dropped so that only the ground-plane distance, 1.8 to 2, is tested.
            gap.y = 0;
            Assert.InRange(gap.magnitude, 1.8, 2);
        }
        Assert.Empty(GameObject.FindGameObjectsWithTag("PickUp"));
        // A Skeleton-tagged object far from this room outlives the others, so the checks below
        // show it does not stop this room from clearing.
        World.Make("OtherRoomsSkeleton", 0, 1, -300, tag: "Skeleton");
        // Destroy takes effect at the end of the frame; the 20 frames give the controller time to
        // react.
        foreach (var skeleton in skeletons) Object.Destroy(skeleton);
        Engine.Run(20);
        Assert.Empty(Engine.Errors);
        // Exactly one pickup, at PickUpSpawn, shows that the last death was handled once.
        Assert.Equal(pickUpSpawn.position.ToString(), GameObject.FindGameObjectsWithTag("PickUp").Single().transform.position.ToString());
        // The door has turned to 90 degrees about y, and Enemies is empty again.
        Assert.Equal(90, door.transform.eulerAngles.y, 3);
        Assert.Empty(player.Enemies);
    }

    [Fact]
    public void ColourPuzzleOpensBothDoorsOnceEveryBlockMatchesItsLamp()
    {
        GameObject body = null;
        BlockColorController puzzle = null;
        var lamps = new ControllerLamps[3];
        var blocks = new ColorPuzzle[3];
        // Lamps and blocks share one array, so equal indexes mean equal colours.
        var materials = new[] { new Material { color = Color.red }, new Material { color = Color.green }, new Material { color = Color.blue } };
        World.Load(() =>
        {
            body = Body();
            puzzle = World.Make("Puzzle").AddComponent<BlockColorController>();
            puzzle.door1 = World.Make("Door1").transform;
            puzzle.door2 = World.Make("Door2").transform;
            // The light prefab; each lamp must end up with exactly one Light child, coloured from
            // its index.
            var lightPrefab = Engine.Prefab(World.Make("LampLight")).AddComponent<Light>();
            for (int i = 0; i < 3; i++)
            {
                var lamp = World.Make("Lamp", i * 10, 5, 0);
                lamp.AddComponent<MeshRenderer>();
                lamps[i] = lamp.AddComponent<ControllerLamps>();
                lamps[i].material = materials;
                lamps[i].lightPrefab = lightPrefab;
                lamps[i].colorBlock = puzzle.gameObject;
                var block = World.Make("Block", i * 10, 1, 10);
                block.AddComponent<MeshRenderer>();
                block.Box<BoxCollider>(2, 2, 2);
                blocks[i] = block.AddComponent<ColorPuzzle>();
                blocks[i].lamp = lamp;
                blocks[i].material = materials;
            }
            (puzzle.lamp1, puzzle.lamp2, puzzle.lamp3) = (lamps[0].gameObject, lamps[1].gameObject, lamps[2].gameObject);
            (puzzle.trigger1, puzzle.trigger2, puzzle.trigger3) = (blocks[0].gameObject, blocks[1].gameObject, blocks[2].gameObject);
        });
        Engine.Step();
        foreach (var lamp in lamps)
            Assert.Equal(materials[lamp.index].color, lamp.GetComponentsInChildren<Light>().Single().color);
        // Each block is touched until its index equals its lamp's; the loop is capped at three
        // touches, the length of the material cycle.
        for (int i = 0; i < 3; i++)
            for (int touches = 0; touches < 3 && blocks[i].index != lamps[i].index; touches++)
            {
                World.Touch(body, "Player", blocks[i].transform);
                // Each touch must show the new index's material on the renderer at once, without a
                // step.
                Assert.Equal(materials[blocks[i].index], blocks[i].GetComponent<MeshRenderer>().sharedMaterial);
                // There are 40 frames between touches, the gap a block needs before it takes
                // another touch, as the next test shows.
                Engine.Run(40);
            }
        Engine.Run(10);
        // With every block matched, door1 must stand at 210 degrees and door2 at 150 degrees about
        // y.
        Assert.Equal(210, puzzle.door1.eulerAngles.y, 2);
        Assert.Equal(150, puzzle.door2.eulerAngles.y, 2);
    }

    [Fact]
    public void AColourBlockIgnoresATouchWithinEightTenthsOfASecond()
    {
        GameObject body = null;
        ColorPuzzle block = null;
        World.Load(() =>
        {
            body = Body();
            var lamp = World.Make("Lamp");
            block = World.Make("Block", 0, 1, 10).AddComponent<ColorPuzzle>();
            block.gameObject.AddComponent<MeshRenderer>();
            block.gameObject.Box<BoxCollider>(2, 2, 2);
            block.lamp = lamp;
            block.material = new[] { new Material(), new Material(), new Material() };
        });
        Engine.Step();
        int start = block.index;
        World.Touch(body, "Player", block.transform);
        // A second touch in the same frame is ignored, so the index moves by one and wraps by % 3:
        // a start of 2 reads 0.
        World.Touch(body, "Player", block.transform);
        Assert.Equal((start + 1) % 3, block.index);
        Engine.Run(40);
        // After 40 frames a touch counts again; from a start of 2, (2 + 2) % 3 gives 1.
        World.Touch(body, "Player", block.transform);
        Assert.Equal((start + 2) % 3, block.index);
    }

    [Fact]
    public void SpikeTrapsLoopOnTheirTimersOrRiseOnceAfterThePlayerEnters()
    {
        GameObject body = null, counted = null, automatic = null, triggered = null, trap = null;
        World.Load(() =>
        {
            body = Body();
            var room = World.Make("Room", 50);
            // Each spike script sits on the parent and drives a Spikes child that starts at local
            // y -1.
            counted = World.Make("Spikes", 0, -1, 0, World.Make("CounterTrap", parent: room));
            counted.transform.parent.gameObject.AddComponent<Trap_Spike_Counter>().Spikes = counted;
            automatic = World.Make("Spikes", 0, -1, 0, World.Make("AutoTrap", parent: room));
            var auto = automatic.transform.parent.gameObject.AddComponent<Trap_Spike_Movement>();
            auto.Spikes = automatic;
            auto.isAutomatic = true;
            // The triggered trap is in a second room at x -50 and has its own trigger box.
            trap = World.Make("Trap", parent: World.Make("Room", -50));
            trap.Box<BoxCollider>(2, 2, 2);
            triggered = World.Make("Spikes", 0, -1, 0, trap);
            trap.AddComponent<Trap_Spike_Movement>().Spikes = triggered;
        });
        // The raised local position; as ToString text it reads (0.0, 0.5, -0.3), so only that
        // rounding must match.
        var up = new Vector3(0, 0.5f, -0.293844f).ToString();
        var down = new Vector3(0, -1, 0).ToString();
        string[] Spikes() => new[] { counted, automatic, triggered }.Select(s => s.transform.localPosition.ToString()).ToArray();
        // The counter and automatic traps stay down through frame 45, are up by 55 and down again
        // by 80; the triggered trap does not move on its own.
        Engine.Run(45);
        Assert.Equal(new[] { down, down, down }, Spikes());
        Engine.Run(10);
        Assert.Equal(new[] { up, up, down }, Spikes());
        Engine.Run(25);
        Assert.Equal(new[] { down, down, down }, Spikes());
        // After the touch the triggered trap is down at 45 frames, up at 55, still up at 145 and
        // down at 155.
        World.Touch(body, "Player", trap.transform);
        Engine.Run(45);
        Assert.Equal(down, Spikes()[2]);
        Engine.Run(10);
        Assert.Equal(up, Spikes()[2]);
        Engine.Run(90);
        Assert.Equal(up, Spikes()[2]);
        Engine.Run(10);
        Assert.Equal(down, Spikes()[2]);
        Assert.Equal(0.625f, trap.transform.localPosition.y);
    }

    [Fact]
    public void BearTrapHoldsThePlayerOnItsCentreForTwoSecondsThenCannotHoldForOne()
    {
        GameObject body = null;
        World.Load(() =>
        {
            body = Body();
            var trap = World.Make("BearTrap", 5, 0, 5);
            trap.Box<BoxCollider>(4, 4, 4);
            trap.AddComponent<BearTrap>();
        });
        // Moves the body to (x, 1, z), steps once and returns where it ended, as text.
        string At(float x, float z)
        {
            body.transform.position = new Vector3(x, 1, z);
            Engine.Step();
            return body.transform.position.ToString();
        }
        string centre = new Vector3(5, 1, 5).ToString();
        // Stepping into the 4-unit box at (6, 6) pulls the body to the trap's x and z, keeping its
        // height of 1.
        Assert.Equal(centre, At(6, 6));
        Engine.Run(50);
        // After 51 more frames it still holds: (6, 4) is pulled back too.
        Assert.Equal(centre, At(6, 4));
        Engine.Run(50);
        // About 100 frames after the first catch the hold has ended, and the body stays where it
        // was placed.
        Assert.Equal(new Vector3(6, 1, 6).ToString(), At(6, 6));
        At(20, 20);
        // Stepping out to (20, 20) and back in at (6, 4) is not caught right after the release.
        Assert.Equal(new Vector3(6, 1, 4).ToString(), At(6, 4));
        Engine.Run(5);
        Assert.Equal(new Vector3(6, 1, 4).ToString(), body.transform.position.ToString());
        Engine.Run(50);
        // The body has not moved, yet within these 50 frames it is pulled to the centre, so the
        // trap catches what is already inside once it can hold again.
        Assert.Equal(centre, body.transform.position.ToString());
    }

    [Fact]
    public void MovingHazardsFallSwingAndRiseAsTheyAreTouched()
    {
        GameObject body = null, box = null;
        FallBlock fallBlock = null;
        officeBlockFloor floor = null;
        Transform jail = null;
        Grid_Platform first = null, second = null;
        PendulumMotion pendulum = null;
        var stripes = new[] { new Material(), new Material() };
        World.Load(() =>
        {
            body = Body();
            fallBlock = World.Make("FallBlock", 0, 0, 0).AddComponent<FallBlock>();
            fallBlock.gameObject.Box<BoxCollider>(2, 2, 2);
            // There are two material slots; slot 1 must hold stripes[0] before a touch and
            // stripes[1] after.
            fallBlock.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
            fallBlock.stripes = stripes;
            floor = World.Make("OfficeFloor", 20, 0, 0).AddComponent<officeBlockFloor>();
            floor.gameObject.Box<BoxCollider>(2, 2, 2);
            var platform = World.Make("JailPlatform", 40, 0, 0);
            platform.Box<BoxCollider>(2, 2, 2);
            jail = World.Make("Jail", 0, 10, -2, platform).transform;
            platform.AddComponent<Jail_Platform>().jail = jail;
            // The Box-tagged body starts at y -500, so it touches nothing until World.Touch makes
            // it.
            box = World.Make("Box", 60, -500, 0, tag: "Box");
            box.Box<BoxCollider>(1, 1, 1, false);
            box.AddComponent<Rigidbody>();
            // Builds a grid platform at x with its grid, cog and spot light; there are two, so the
            // second can be touched after the first has finished.
            Grid_Platform GridPlatform(float x)
            {
                var gridPlatform = World.Make("GridPlatform", x, 0, 0).AddComponent<Grid_Platform>();
                gridPlatform.gameObject.Box<BoxCollider>(2, 2, 2);
                gridPlatform.grid = World.Make("Grid", x, 1, 10);
                gridPlatform.ballButtonCog = World.Make("Cog");
                gridPlatform.spotLight = World.Make("Spot").AddComponent<Light>();
                return gridPlatform;
            }
            (first, second) = (GridPlatform(60), GridPlatform(100));
            pendulum = World.Make("Pendulum", 80, 0, 0).AddComponent<PendulumMotion>();
        });
        Engine.Run(25);
        // At 25 frames the z angle is 80; at 75 it is 280, that is -80, because eulerAngles wraps
        // into the range 0 to 360.
        Assert.Equal(80, pendulum.transform.localEulerAngles.z, 1);
        Engine.Run(50);
        Assert.Equal(280, pendulum.transform.localEulerAngles.z, 1);
        Assert.Same(stripes[0], fallBlock.GetComponent<MeshRenderer>().materials[1]);
        World.Touch(body, "Player", fallBlock.transform);
        Assert.Same(stripes[1], fallBlock.GetComponent<MeshRenderer>().materials[1]);
        Engine.Run(20);
        // Once touched, the block stays at y 0 for 20 frames and is falling by frame 30.
        Assert.Equal(0, fallBlock.transform.position.y);
        Engine.Run(10);
        Assert.True(fallBlock.transform.position.y < 0);
        World.Touch(body, "Player", floor.transform);
        // jail.parent is the platform, so this touches the platform, not the jail.
        World.Touch(body, "Player", jail.parent);
        World.Touch(box, "Box", first.transform);
        Engine.Run(10);
        Assert.True(first.grid.transform.position.y > 1);
        Assert.True(first.ballButtonCog.transform.eulerAngles.y > 0);
        // Ten frames in, r below 1 with g above 0.92 lies between the stub's yellow (1, 0.92,
        // 0.016) and green (0, 1, 0), the colour checked 300 frames later.
        Assert.True(first.spotLight.color.r < 1 && first.spotLight.color.g > 0.92f);
        Engine.Run(300);
        // By then both the fall block and the office floor are destroyed, as the overloaded ==
        // reports.
        Assert.True(fallBlock == null && floor == null);
        // The jail has gone from local (0, 10, -2) to (0, -3, -2), 13 down on y.
        Assert.Equal(new Vector3(0, -3, -2).ToString(), jail.localPosition.ToString());
        // The grid stops between 50 and 51, far above its start at 1.
        Assert.InRange(first.grid.transform.position.y, 50, 51);
        Assert.Equal(0, first.spotLight.color.r, 3);
        Assert.Equal(1, first.spotLight.color.g, 3);
        World.Touch(box, "Box", second.transform);
        // This is checked right after the touch with no step, so the second spot's red must change
        // within the touch itself.
        Assert.Equal(0.99, second.spotLight.color.r, 3);
    }

    [Fact]
    public void BallButtonSinksUnderThePlayerAndSpawnsABallEveryFiveSeconds()
    {
        GameObject body = null, button = null;
        World.Load(() =>
        {
            body = Body();
            // The button rests at local y 0.23 under a Pad parent; it is this local height that
            // sinks.
            button = World.Make("Button", 0, 0.23f, 0, World.Make("Pad"));
            button.Box<BoxCollider>(2, 2, 2);
            var spawner = button.AddComponent<BallSpawn>();
            spawner.Ball = Engine.Prefab(World.Make("Ball"));
            spawner.ballSpawn = World.Make("BallSpawn", 0, 10, 5).transform;
        });
        // Copies of the Ball prefab are found by the name Ball(Clone).
        GameObject[] Balls() => Engine.All<Transform>().Where(t => t.name == "Ball(Clone)").Select(t => t.gameObject).ToArray();
        Engine.Step();
        body.transform.position = new Vector3(0, 1, 0);
        Engine.Step();
        // One step with the body on the button sinks it to -0.3 and at once spawns a ball at
        // BallSpawn.
        Assert.Equal(-0.3f, button.transform.localPosition.y);
        Assert.Equal(new Vector3(0, 10, 5).ToString(), Balls().Single().transform.position.ToString());
        Engine.Run(240);
        // No second ball appears through frame 240; one appears by frame 255.
        Assert.Single(Balls());
        Engine.Run(15);
        Assert.Equal(2, Balls().Length);
        body.transform.position = new Vector3(0, -500, 0);
        Engine.Run(2);
        // Two frames after the body leaves, the button is back at 0.23, and 300 more frames bring
        // no new ball.
        Assert.Equal(0.23f, button.transform.localPosition.y);
        Engine.Run(300);
        Assert.Equal(2, Balls().Length);
    }

    [Fact]
    public void SceneryTurnsFollowsHidesAndStaysAheadOfThePlayer()
    {
        // These locals shadow the player field; here player is a bare Transform at (0, 1, 5) with
        // no movement script.
        Transform player = null, air = null, fan = null, turned = null, lamp = null, master = null, seats = null;
        MeshRenderer mesh = null;
        World.Load(() =>
        {
            player = World.Make("Player", 0, 1, 5).transform;
            var spin = World.Make("Air").AddComponent<AirRotation>();
            (spin.rotationX, spin.rotationZ, air) = (false, false, spin.transform);
            fan = World.Make("Fan").AddComponent<Rotate_Fan>().transform;
            turned = World.Make("Turned").AddComponent<ChangeRotation>().transform;
            lamp = World.Make("Lamp", 0, 2, 0).AddComponent<light>().transform;
            var follower = World.Make("Master", 10, 0, 0).AddComponent<MasterMovement>();
            (follower.player, master) = (player, follower.transform);
            var invisible = World.Make("Invisible").AddComponent<Invisible>();
            invisible.master = master;
            mesh = invisible.gameObject.AddComponent<MeshRenderer>();
            var seatRow = World.Make("Seats").AddComponent<Seats>();
            (seatRow.player, seats) = (player, seatRow.transform);
        });
        // ChangeRotation has already turned its object to 90 degrees about y by the end of
        // loading, before any frame runs.
        Assert.Equal(90, turned.eulerAngles.y, 3);
        Engine.Run(50);
        // After 50 frames the air has turned 25 degrees about y and the fan 10 about local z; the
        // lamp is at height 24.2 and tipped to 90 on x.
        Assert.Equal(25, air.eulerAngles.y, 2);
        Assert.Equal(10, fan.localEulerAngles.z, 2);
        Assert.Equal(24.2f, lamp.position.y, 3);
        Assert.Equal(90, lamp.eulerAngles.x, 2);
        Assert.Equal(5, master.position.z, 3);
        // The follower has matched the player's z of 5, so the player lies straight along -x from
        // x 10, which eulerAngles gives as 270 rather than -90.
        Assert.Equal(270, master.eulerAngles.y, 2);
        // The mesh shows while the player is at z 5, and it is hidden within 3 frames of the
        // player moving to z 20.
        Assert.True(mesh.enabled);
        Assert.Equal(new Vector3(0, 0, 112).ToString(), seats.position.ToString());
        player.position = new Vector3(0, 1, 20);
        Engine.Run(3);
        Assert.False(mesh.enabled);
        // The seats stay at z 112 both before and after the player moves.
        Assert.Equal(new Vector3(0, 0, 112).ToString(), seats.position.ToString());
    }

    [Fact]
    public void MenuButtonLoadsTheLevelWithABarAndKeepsWhatMustStay()
    {
        ClickToLoadAsync loader = null;
        GameObject kept = null;
        // Scenes are added by hand here, so the engine is reset first instead of going through
        // World.Load.
        Engine.Reset();
        Engine.AddScene("Menu", () =>
        {
            var canvas = World.Make("Menu");
            loader = canvas.AddComponent<ClickToLoadAsync>();
            loader.loadingImage = World.Make("LoadingImage", parent: canvas);
            loader.loadingImage.SetActive(false);
            loader.loadingBar = World.Make("LoadingBar", parent: canvas).AddComponent<Slider>();
            kept = World.Make("Music");
            kept.AddComponent<DontDestroy>();
        });
        Engine.AddScene("Level", () => World.Make("Level"));
        Engine.Start();
        Assert.True(Engine.All<StandaloneInputModule>().Single().forceModuleActive);
        Engine.Step();
        // Index 1 is expected to be Level, the second scene added, as the active-scene check below
        // requires.
        loader.ClickAsync(1);
        // The loading image must appear as soon as the click runs, with no step.
        Assert.True(loader.loadingImage.activeSelf);
        Engine.Run(3);
        // After 3 frames the bar is strictly between 0 and 1; after 5 the level is active.
        Assert.True(loader.loadingBar.value > 0 && loader.loadingBar.value < 1);
        Engine.Run(2);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        // The loader belonged to the Menu scene and went with it, while the DontDestroy object
        // survives.
        Assert.True(loader == null);
        Assert.NotNull(GameObject.Find("Level"));
        Assert.True(kept != null);
        // Exactly one EventSystem exists after the switch.
        Assert.Single(Engine.All<EventSystem>());
    }

    [Fact]
    public void MenuSlidersSetTheMixerAndTheQuitControlsQuit()
    {
        var mixer = new AudioMixer("musicVol", "sfxVol");
        SetAudioLevels levels = null;
        QuitApplication quit = null;
        World.Load(() =>
        {
            levels = World.Make("Menu").AddComponent<SetAudioLevels>();
            levels.mainMixer = mixer;
            quit = levels.gameObject.AddComponent<QuitApplication>();
            levels.gameObject.AddComponent<ApplicationQuit>();
        });
        levels.SetMusicLevel(-20);
        levels.SetSfxLevel(-10);
        // Both GetFloat calls must succeed and give back exactly the levels that were set.
        Assert.True(mixer.GetFloat("musicVol", out var music) && mixer.GetFloat("sfxVol", out var sfx) && music == -20 && sfx == -10);
        quit.Quit();
        Assert.True(Engine.QuitRequested);
        // A fresh engine, so QuitRequested starts false again for the key test.
        Engine.Reset();
        var log = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured to find the quit message; the finally block restores the
        // console even if an assertion inside fails.
        System.Console.SetOut(log);
        try
        {
            Engine.AddScene("Menu", () => World.Make("Menu").AddComponent<ApplicationQuit>());
            Engine.Start();
            // Three frames without Escape must not request quit.
            Engine.Run(3);
            Assert.False(Engine.QuitRequested);
            // Holding Escape for one step must request quit and print Exiting application.
            Engine.SetHeld("Escape", true);
            Engine.Step();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.True(Engine.QuitRequested);
        Assert.Contains("Exiting application", log.ToString());
    }
}
