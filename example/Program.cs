// The start: does the engine's part and no more. It registers the two scenes with the engine stand-in
// (stubs/UnityEngine) and builds them in code from the project's scripts, with plain boxes for art;
// then each line of standard input runs frames with the keys and axes it names, or presses a menu
// control, and one status line is printed after it.
//   50 Vertical1=1 Fire3   50 frames of 0.02 s holding those axes and buttons (a name alone is held)
//   click 1 | music -20 | sfx -10 | quit   the menu's button, sliders and quit button
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly AudioMixer mixer = new AudioMixer("musicVol", "sfxVol");
    static ClickToLoadAsync loader;
    static SetAudioLevels audioLevels;
    static QuitApplication quitButton;

    static void Main()
    {
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        Engine.Start();
        Console.WriteLine(Status());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "click" || words[0] == "music" || words[0] == "sfx" || words[0] == "quit")
            {
                if (loader == null) Console.WriteLine("The menu is not loaded.");
                else if (words[0] == "click") loader.ClickAsync(int.Parse(words[1]));
                else if (words[0] == "music") audioLevels.SetMusicLevel(Number(words[1]));
                else if (words[0] == "sfx") audioLevels.SetSfxLevel(Number(words[1]));
                else quitButton.Quit();
            }
            else
            {
                Engine.ClearInput();
                foreach (var word in words.Skip(1))
                {
                    var parts = word.Split('=');
                    if (parts.Length == 2) Engine.SetAxis(parts[0], Number(parts[1]));
                    else Engine.SetHeld(word, true);
                }
                Engine.Run(int.Parse(words[0]));
            }
            Console.WriteLine(Status());
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static string Status()
    {
        var status = SceneManager.GetActiveScene().name;
        if (loader != null)
        {
            mixer.GetFloat("musicVol", out var music);
            mixer.GetFloat("sfxVol", out var sfx);
            return status + $" | loading {loader.loadingBar.value:0.0} | musicVol {music} | sfxVol {sfx}";
        }
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            status += $" | position {player.transform.position} | health {player.GetComponent<HealthPlayer>().health}"
                + $" | stamina {player.GetComponent<PolishedMovement>().staminaAmount:0}";
        var clock = GameObject.Find("Clock");
        if (clock != null) status += $" | clock {clock.GetComponent<Slider>().value:0}";
        status += $" | rooms {string.Join(" ", Engine.All<BlockMovement>().Select(room => room.name.Replace("(Clone)", "")))} | skeletons {GameObject.FindGameObjectsWithTag("Skeleton").Length}";
        foreach (var text in Engine.All<Text>().Where(t => t.text != "")) status += $" | {text.name} \"{text.text}\"";
        return status;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    static T Box<T>(GameObject gameObject, float width, float height, float length, bool trigger, float centerY = 0) where T : Collider, new()
    {
        var box = gameObject.AddComponent<T>();
        box.size = new Vector3(width, height, length);
        box.center = new Vector3(0, centerY, 0);
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Effect(string name)
    {
        var effect = Engine.Prefab(Make(name));
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<ParticleSystemController>();
        return effect;
    }

    static void BuildMenu()
    {
        var canvas = Make("MenuCanvas");
        canvas.AddComponent<Canvas>();
        var loadingImage = Make("LoadingImage", canvas);
        loader = canvas.AddComponent<ClickToLoadAsync>();
        loader.loadingImage = loadingImage;
        loader.loadingBar = Make("LoadingBar", loadingImage).AddComponent<Slider>();
        loadingImage.SetActive(false);
        audioLevels = canvas.AddComponent<SetAudioLevels>();
        audioLevels.mainMixer = mixer;
        quitButton = canvas.AddComponent<QuitApplication>();
        canvas.AddComponent<ApplicationQuit>();
        Make("Music").AddComponent<DontDestroy>();
    }

    static void BuildGame()
    {
        var hud = Make("HUD");
        Slider Bar(string name) => Make(name, hud).AddComponent<Slider>();
        Text Label(string name, GameObject canvas) => Make(name, canvas).AddComponent<Text>();
        var deathCanvas = Make("DeathCanvas");
        deathCanvas.AddComponent<PlayerDeathText>().deathText = Label("DeathText", deathCanvas);
        var finalCanvas = Make("FinalCanvas");
        var finalCheck = finalCanvas.AddComponent<FinalCheck>();
        finalCheck.finalText = Label("FinalText", finalCanvas);
        finalCheck.scoreText = Label("FinalScore", finalCanvas);

        var camTarget = Make("CamTarget", null, 0, 1, 0);
        var camera = Make("Main Camera", null, 0, 9, 30, "MainCamera");
        camera.transform.rotation = Quaternion.Euler(15, 180, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>().Player = camTarget;

        var player = Make("Player", null, 0, 1, 0, "Player");
        Box<CharacterController>(player, 1, 2, 1, false);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var hitbox = Make("AttackHitbox", player, 0, 0, 1.5f, "Player_Attack");
        Box<BoxCollider>(hitbox, 2, 2, 2, true);
        hitbox.AddComponent<HitboxDestroy>();
        hitbox.SetActive(false);
        var movement = player.AddComponent<PolishedMovement>();
        movement.canMove = true;
        movement.AttackHitbox = hitbox;
        movement.camTarget = camTarget.transform;
        var health = player.AddComponent<HealthPlayer>();
        health.slider = Bar("HealthBar");
        health.HealthBarNumbers = Label("HealthNumbers", hud);
        health.DamagePerHit = Label("DamagePerHit", hud);
        health.canvas = hud;
        health.canvasDeath = deathCanvas;
        health.head = Engine.Prefab(Make("Head"));
        health.deathEffect = Effect("DeathEffect");
        var score = player.AddComponent<ScoreController>();
        score.finalCheckerObject = finalCanvas;
        score.pickUpEffect = Effect("PickUpEffect");
        score.canvas = hud.AddComponent<Canvas>();
        score.scoreTextScore = Label("Score", hud);
        score.healthNumbers = Label("PickUpNumbers", hud);
        var stamina = player.AddComponent<StaminaPlayer>();
        stamina.staminaBar = Bar("StaminaBar");
        stamina.ghostBar = Bar("StaminaGhost");
        stamina.canvas = hud;
        player.AddComponent<PlayerSounds>().defaultAudio = new[] { new AudioClip { name = "Land1" }, new AudioClip { name = "Land2" } };
        Bar("Clock");

        Box<BoxCollider>(Make("StartFloor"), 20, 1, 100, false, -0.5f);
        Box<BoxCollider>(Make("NonInitialBlock", null, 0, 1, -45, "NonInitialBlock"), 20, 4, 2, true);
        Make("BlocksLight").AddComponent<Light>();
        Scenery(player.transform);
        var spawner = Make("Blocks").AddComponent<blockControl>();
        spawner.maxNumberOfBlocks = 7;
        spawner.blocks = new[] { Room("PlainRoom"), SpikeRoom(), EnemyRoom(), PuzzleRoom(), TrapRoom(), PlatformRoom() };
        var endFloor = Make("EndFloor", null, 0, 0, -700);
        Box<BoxCollider>(endFloor, 20, 1, 100, false, -0.5f);
        Box<BoxCollider>(Make("FinalGame", endFloor, 0, 1, 40, "FinalGame"), 20, 4, 2, true);
    }

    static void Scenery(Transform player)
    {
        Make("Balloon", null, -8, 6, -10).AddComponent<AirRotation>();
        Make("Fan", null, 8, 6, -10).AddComponent<Rotate_Fan>();
        Make("Statue", null, -8, 0, -20).AddComponent<ChangeRotation>();
        var spot = Make("Spotlight", null, 0, 0, -20);
        spot.AddComponent<Light>();
        spot.AddComponent<light>();
        var master = Make("Master", null, -15, 5, 0);
        master.AddComponent<MasterMovement>().player = player;
        var shadow = Make("MasterShadow", null, 15, 5, 0);
        shadow.AddComponent<MeshRenderer>();
        shadow.AddComponent<Invisible>().master = master.transform;
        Make("Seats").AddComponent<Seats>().player = player;
    }

    static GameObject Room(string name, bool floor = true)
    {
        var room = Engine.Prefab(Make(name));
        room.AddComponent<BlockMovement>();
        Box<BoxCollider>(room, 20, 10, 100, true, 5);
        if (floor) Floor("Floor", room, 0, 100);
        return room;
    }

    /// <summary>A floor piece whose top is the room's y 0; with trigger, a trigger box over it tells what steps on it.</summary>
    static GameObject Floor(string name, GameObject room, float z, float length, bool trigger = false)
    {
        var floor = Make(name, room, 0, 0, z);
        Box<BoxCollider>(floor, 20, 1, length, false, -0.5f);
        if (trigger) Box<BoxCollider>(floor, 20, 2, length, true, 0.5f);
        return floor;
    }

    static GameObject PuzzleRoom()
    {
        var room = Room("PuzzleRoom");
        var colours = new[] { new Material { color = Color.red }, new Material { color = Color.green }, new Material { color = Color.blue } };
        var lampLight = Engine.Prefab(Make("LampLight")).AddComponent<Light>();
        var puzzle = room.AddComponent<BlockColorController>();
        puzzle.door1 = Make("Door1", room, -5, 0, -45).transform;
        puzzle.door2 = Make("Door2", room, 5, 0, -45).transform;
        var lamps = new GameObject[3];
        var blocks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            lamps[i] = Make("Lamp", room, -9, 5, 20 - 20 * i);
            lamps[i].AddComponent<MeshRenderer>();
            var lamp = lamps[i].AddComponent<ControllerLamps>();
            (lamp.material, lamp.lightPrefab, lamp.colorBlock) = (colours, lampLight, room);
            blocks[i] = Make("ColourBlock", room, 0, 0, 20 - 20 * i);
            blocks[i].AddComponent<MeshRenderer>();
            Box<BoxCollider>(blocks[i], 4, 2, 4, true, 1);
            var block = blocks[i].AddComponent<ColorPuzzle>();
            (block.lamp, block.material) = (lamps[i], colours);
        }
        (puzzle.lamp1, puzzle.lamp2, puzzle.lamp3) = (lamps[0], lamps[1], lamps[2]);
        (puzzle.trigger1, puzzle.trigger2, puzzle.trigger3) = (blocks[0], blocks[1], blocks[2]);
        return room;
    }

    static GameObject TrapRoom()
    {
        var room = Room("TrapRoom", false);
        Floor("Floor", room, 20, 60);
        Floor("Floor", room, -40, 20);
        var trap = Make("SpikeTrap", Make("SpikeSpot", room, 0, 0, 25));
        Box<BoxCollider>(trap, 20, 2, 4, true, 1);
        var spikes = Make("Spikes", trap, 0, -3, 0, "Spikes");
        Box<BoxCollider>(spikes, 20, 1, 46, true);
        trap.AddComponent<Trap_Spike_Movement>().Spikes = spikes;
        var bearTrap = Make("BearTrap", room, 0, 0, 0, "BearTrap");
        Box<BoxCollider>(bearTrap, 4, 2, 4, true, 1);
        bearTrap.AddComponent<BearTrap>();
        for (int i = 0; i < 2; i++)
        {
            var fallBlock = Floor("FallBlock", room, -12.5f - 5 * i, 5, true);
            fallBlock.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
            fallBlock.AddComponent<FallBlock>().stripes = new[] { new Material { color = Color.grey }, new Material { color = Color.yellow } };
        }
        Floor("OfficeFloor", room, -25, 10, true).AddComponent<officeBlockFloor>();
        Box<BoxCollider>(Make("Beam", room, 0, 0, -25), 1, 1, 10, false, -0.5f);
        var pendulum = Make("Pendulum", room, 0, 12, -40);
        pendulum.AddComponent<PendulumMotion>();
        Box<BoxCollider>(Make("Blade", pendulum, 0, -10, 0, "Spikes"), 1, 2, 4, true);
        return room;
    }

    static GameObject PlatformRoom()
    {
        var room = Room("PlatformRoom");
        var platform = Make("JailPlatform", room, 0, 0, 30);
        Box<BoxCollider>(platform, 6, 2, 6, true, 1);
        platform.AddComponent<Jail_Platform>().jail = Make("Jail", platform, 0, 10, -2).transform;
        var button = Make("BallButton", Make("ButtonPad", room, 0, 0, 10));
        Box<BoxCollider>(button, 4, 2, 4, true, 1);
        var ballSpawn = button.AddComponent<BallSpawn>();
        ballSpawn.Ball = Engine.Prefab(Make("Ball", null, 0, 0, 0, "Box"));
        Box<BoxCollider>(ballSpawn.Ball, 1, 1, 1, false);
        ballSpawn.Ball.AddComponent<Rigidbody>();
        ballSpawn.ballSpawn = Make("BallSpawn", room, 6, 1, -10).transform;
        var pad = Make("GridPad", room, 6, 0, -10);
        Box<BoxCollider>(pad, 2, 2, 2, true, 1);
        var gridPlatform = pad.AddComponent<Grid_Platform>();
        gridPlatform.grid = Make("Grid", room, 0, 0, -15);
        Box<BoxCollider>(gridPlatform.grid, 20, 10, 1, false, 5);
        gridPlatform.ballButtonCog = Make("Cog", room, 6, 0, -12);
        gridPlatform.spotLight = Make("Spot", room, 6, 8, -10).AddComponent<Light>();
        return room;
    }

    static GameObject SpikeRoom()
    {
        var room = Room("SpikeRoom");
        var trap = Make("SpikeTrap", room);
        var spikes = Make("Spikes", trap, 0, -3, 0, "Spikes");
        Box<BoxCollider>(spikes, 20, 1, 10, true);
        trap.AddComponent<Trap_Spike_Counter>().Spikes = spikes;
        return room;
    }

    static GameObject EnemyRoom()
    {
        var room = Room("EnemyRoom");
        var skeleton = Engine.Prefab(Make("Skeleton", null, 0, 0, 0, "Skeleton"));
        Box<BoxCollider>(skeleton, 1, 2, 1, true);
        skeleton.AddComponent<EnemyIA>();
        skeleton.AddComponent<EnemyDeath>().pSystem = Effect("SkeletonDeath").GetComponent<ParticleSystem>();
        var attack = Make("SkeletonAttack", skeleton, 0, 0, 1.25f, "Skeleton_Attack");
        Box<BoxCollider>(attack, 1, 2, 1.5f, true);
        var pickUp = Engine.Prefab(Make("PickUp", null, 0, 0, 0, "PickUp"));
        Box<BoxCollider>(pickUp, 2, 2, 2, true);
        var controller = room.AddComponent<EnemyBolockController>();
        controller.skeletonIA = skeleton;
        controller.PickUp = pickUp;
        controller.position = new[] { Make("Spawn1", room, -5, 1, 10).transform, Make("Spawn2", room, 0, 1, 20).transform, Make("Spawn3", room, 5, 1, 10).transform };
        controller.SpawnPosPickup = Make("PickUpSpawn", room, 0, 1, 30).transform;
        controller.DoorEnd = Make("DoorEnd", room, 0, 0, 45);
        return room;
    }
}
