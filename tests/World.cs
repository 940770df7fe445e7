using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the few objects a test needs, joined as the scenes join them, and loads them.</summary>
static class World
{
    /// <summary>A new run whose one scene, "Test", is made by build; the scene is loaded.</summary>
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.AddScene("Test", build);
        Engine.Start();
    }

    public static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    public static T Box<T>(this GameObject gameObject, float x, float y, float z, bool trigger = true, float centerY = 0) where T : Collider, new()
    {
        var box = gameObject.AddComponent<T>();
        box.size = new Vector3(x, y, z);
        box.center = new Vector3(0, centerY, 0);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>Holds a button or key for one frame; it is released on the next.</summary>
    public static void Tap(string name)
    {
        Engine.SetHeld(name, true);
        Engine.Step();
        Engine.SetHeld(name, false);
    }

    /// <summary>Brings a trigger with this tag onto the target for one frame, then takes it away.</summary>
    public static void Touch(GameObject trigger, string tag, Transform target)
    {
        trigger.tag = tag;
        trigger.transform.position = target.position;
        Engine.Step();
        trigger.transform.position = new Vector3(0, -500, 0);
        Engine.Step();
    }

    /// <summary>
    /// A camera tagged MainCamera, a floor whose top is y 0, and the player standing at (0, 1, 0):
    /// CharacterController, Animator, an inactive "Player_Attack" hitbox and PolishedMovement with
    /// canMove on, as the inspector sets it.
    /// </summary>
    public static PolishedMovement Player(float cameraPitch = 0, float cameraYaw = 0)
    {
        var camera = Make("Camera", 0, 5, -20, tag: "MainCamera");
        camera.transform.rotation = Quaternion.Euler(cameraPitch, cameraYaw, 0);
        camera.AddComponent<Camera>();
        Make("Floor").Box<BoxCollider>(1000, 1, 1000, false, -0.5f);
        var player = Make("Player", 0, 1, 0, tag: "Player");
        player.Box<CharacterController>(1, 2, 1, false);
        player.AddComponent<Animator>();
        var hitbox = Make("AttackHitbox", 0, 0, 1.5f, player, "Player_Attack");
        hitbox.Box<BoxCollider>(2, 2, 2);
        hitbox.AddComponent<HitboxDestroy>();
        hitbox.SetActive(false);
        var movement = player.AddComponent<PolishedMovement>();
        movement.canMove = true;
        movement.AttackHitbox = hitbox;
        return movement;
    }

    public class Hud
    {
        public HealthPlayer health;
        public ScoreController score;
        public StaminaPlayer stamina;
        public FinalCheck final;
        public GameObject canvas;
        public Text damage, pickUp, scoreText, deathText;
    }

    /// <summary>HealthPlayer, ScoreController and StaminaPlayer on the player, with their canvases.</summary>
    public static Hud AddHud(GameObject player)
    {
        var hud = new Hud { canvas = Make("HUD") };
        Slider Bar(string name) => Make(name, parent: hud.canvas).AddComponent<Slider>();
        Text Label(string name, GameObject canvas) => Make(name, parent: canvas).AddComponent<Text>();
        var deathCanvas = Make("DeathCanvas");
        hud.deathText = deathCanvas.AddComponent<PlayerDeathText>().deathText = Label("DeathText", deathCanvas);
        var finalCanvas = Make("FinalCanvas");
        hud.final = finalCanvas.AddComponent<FinalCheck>();
        hud.final.finalText = Label("FinalText", finalCanvas);
        hud.final.scoreText = Label("FinalScore", finalCanvas);
        hud.health = player.AddComponent<HealthPlayer>();
        hud.health.slider = Bar("HealthBar");
        hud.health.HealthBarNumbers = Label("HealthNumbers", hud.canvas);
        hud.damage = hud.health.DamagePerHit = Label("Damage", hud.canvas);
        hud.health.canvas = hud.canvas;
        hud.health.canvasDeath = deathCanvas;
        hud.health.head = Engine.Prefab(Make("Head"));
        hud.health.deathEffect = Engine.Prefab(Make("DeathEffect"));
        hud.score = player.AddComponent<ScoreController>();
        hud.score.finalCheckerObject = finalCanvas;
        hud.score.pickUpEffect = Engine.Prefab(Make("PickUpEffect"));
        hud.score.canvas = hud.canvas.AddComponent<Canvas>();
        hud.scoreText = hud.score.scoreTextScore = Label("Score", hud.canvas);
        hud.pickUp = hud.score.healthNumbers = Label("PickUpNumbers", hud.canvas);
        hud.stamina = player.AddComponent<StaminaPlayer>();
        hud.stamina.staminaBar = Bar("StaminaBar");
        hud.stamina.ghostBar = Bar("GhostBar");
        Bar("Clock");
        Make("BlocksLight").AddComponent<Light>();
        return hud;
    }
}
