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
        status += $" | rooms {Engine.All<BlockMovement>().Length} | skeletons {GameObject.FindGameObjectsWithTag("Skeleton").Length}";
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
        var spawner = Make("Blocks").AddComponent<blockControl>();
        spawner.maxNumberOfBlocks = 4;
        spawner.blocks = new[] { Room("PlainRoom"), SpikeRoom(), EnemyRoom() };
        var endFloor = Make("EndFloor", null, 0, 0, -400);
        Box<BoxCollider>(endFloor, 20, 1, 100, false, -0.5f);
        Box<BoxCollider>(Make("FinalGame", endFloor, 0, 1, 40, "FinalGame"), 20, 4, 2, true);
    }

    static GameObject Room(string name)
    {
        var room = Engine.Prefab(Make(name));
        room.AddComponent<BlockMovement>();
        Box<BoxCollider>(room, 20, 10, 100, true, 5);
        Box<BoxCollider>(Make("Floor", room), 20, 1, 100, false, -0.5f);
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
