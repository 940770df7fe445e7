/*
 * xUnit tests that drive the player through a simulated Unity scene and check what he does. Each
 * test builds the scene through World.Load, usually by way of Load, then feeds input with
 * Engine.SetAxis, SetHeld, World.Tap and ClearInput. It advances frames with Engine.Run or Step
 * and asserts on PolishedMovement fields, the HUD, animator parameters and the objects left in the
 * scene. The fields player, hud and builds are filled inside the load callback, so they only hold
 * values once the scene has been built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's jobs: movement, jump, attack, stamina, lock-on, camera, animation, health, score, sound.</summary>
public class PlayerTests
{
    /// <summary>
    /// Reassigned on every build of the scene; once the player is destroyed it compares equal to
    /// null through Unity's overloaded ==.
    /// </summary>
    PolishedMovement player;
    World.Hud hud;
    /// <summary>
    /// Counts how many times the load callback has run, so the death and win tests can tell that
    /// the scene was reloaded (1 before, 2 after).
    /// </summary>
    int builds;

    /// <summary>Loads the player standing on the floor, with the HUD scripts if asked, and lets him settle.</summary>
    void Load(bool withHud = false, System.Action more = null, float cameraPitch = 0, float cameraYaw = 0)
    {
        // The setup goes in as a callback because it runs again on every rebuild of the scene;
        // builds is incremented inside it for that reason.
        World.Load(() =>
        {
            builds++;
            player = World.Player(cameraPitch, cameraYaw);
            // hud is only set when asked for; xUnit makes a new test-class instance per test, so
            // tests without the HUD leave it null.
            if (withHud) hud = World.AddHud(player.gameObject);
            // more runs after the player exists, so it can set his rotation, camTarget or other
            // fields before the first frame.
            more?.Invoke();
        });
        // The player gets 100 frames to settle before any assertion, and the frame counts in the
        // tests are measured from here.
        Engine.Run(100);
    }

    /// <summary>
    /// Skeletons are tagged "Skeleton" and carry EnemyIA; the lock-on tests expect them in
    /// player.Enemies in the order they were created.
    /// </summary>
    static GameObject Skeleton(float x) => World.Make("Skeleton", x, 1, 0, tag: "Skeleton").AddComponent<EnemyIA>().gameObject;

    [Fact]
    public void WalkEasesToNormalSpeedAlongTheFlattenedCameraAndTurnsTheWayItMoves()
    {
        // With the camera pitched 30° and turned 90°, forward input must still move along +x; z
        // staying 0 below shows that the camera direction is flattened onto the ground.
        Load(more: () => player.transform.rotation = Quaternion.Euler(0, 90, 0), cameraPitch: 30, cameraYaw: 90);
        Assert.Equal(1, player.transform.forward.x, 3);
        Engine.SetAxis("Vertical1", 1);
        // Holding Fire3 caps speed at 16, and releasing it brings the player back to 20.
        Engine.SetHeld("Fire3", true);
        Engine.Run(5);
        Assert.Equal(16, player.speedMagnitude, 3);
        Engine.SetHeld("Fire3", false);
        Engine.Run(20);
        Assert.Equal(20, player.speedMagnitude, 3);
        Assert.True(player.transform.position.x > 5);
        Assert.Equal(0, player.transform.position.z, 3);
        Assert.Equal(1, player.transform.forward.x, 3);
        Engine.ClearInput();
        // With the camera at yaw 90, Horizontal1 moves toward −z, and the player turns to face −z.
        Engine.SetAxis("Horizontal1", 1);
        Engine.Run(30);
        Assert.True(player.transform.position.z < -3);
        Assert.Equal(-1, player.transform.forward.z, 3);
    }

    [Fact]
    public void JumpLiftsThePlayerForTenStaminaAndHeLandsOnTheFloor()
    {
        Load();
        Assert.True(player.onGround);
        // Stamina falls straight to between 90 and 91, which is the jump's cost of ten with one
        // point of slack.
        World.Tap("Jump");
        Assert.InRange(player.staminaAmount, 90, 91);
        Engine.Run(20);
        Assert.False(player.onGround);
        Assert.True(player.transform.position.y > 6);
        Engine.Run(150);
        Assert.True(player.onGround);
        // He lands back at height 1, the height he was loaded at.
        Assert.Equal(1, player.transform.position.y, 3);
    }

    [Fact]
    public void AttackShowsTheHitboxHalfASecondLaterAndKillsTheEnemyItMeets()
    {
        GameObject enemy = null;
        Load(more: () =>
        {
            // The enemy stands 2.5 ahead with a collider so the hitbox can touch it, and its
            // EnemyDeath points at a particle prefab that lasts 0.5.
            enemy = World.Make("Skeleton", 0, 1, 2.5f, tag: "Skeleton");
            enemy.Box<BoxCollider>(1, 2, 1);
            var effect = Engine.Prefab(World.Make("Effect"));
            effect.AddComponent<ParticleSystem>().duration = 0.5f;
            effect.AddComponent<ParticleSystemController>();
            enemy.AddComponent<EnemyDeath>().pSystem = effect.GetComponent<ParticleSystem>();
        });
        World.Tap("Fire1");
        // The attack costs about 25 stamina, which leaves 75 to 76.
        Assert.InRange(player.staminaAmount, 75, 76);
        // The hitbox is still off after 23 frames and on by 26. The enemy is gone two frames after
        // that and leaves exactly one effect, the hitbox is off again 14 frames later, and the
        // effect clears itself within 20 more.
        Engine.Run(23);
        Assert.False(player.AttackHitbox.activeSelf);
        Engine.Run(3);
        Assert.True(player.AttackHitbox.activeSelf);
        Engine.Run(2);
        // Assert.True(x == null) is used because a destroyed Unity object only equals null through
        // the overloaded ==.
        Assert.True(enemy == null);
        Assert.Single(Engine.All<ParticleSystemController>());
        Engine.Run(14);
        Assert.False(player.AttackHitbox.activeSelf);
        Engine.Run(20);
        Assert.Empty(Engine.All<ParticleSystemController>());
    }

    [Fact]
    public void RunningDrainsStaminaAndAJumpLeavesTheGhostBarThatThenDrainsAway()
    {
        Load(withHud: true);
        Engine.SetAxis("Vertical1", 1);
        Engine.SetHeld("Fire3", true);
        // Fifty frames of holding run bring stamina down from full to 90, and the HUD bar tracks
        // the same value.
        Engine.Run(50);
        Assert.Equal(90, player.staminaAmount, 0.01);
        Assert.Equal(player.staminaAmount, hud.stamina.staminaBar.value);
        Engine.ClearInput();
        Engine.Run(20);
        World.Tap("Jump");
        float afterJump = player.staminaAmount;
        // Straight after the jump the ghost bar shows 100, above the current stamina. It holds
        // there for 45 frames, with stamina frozen too, then falls toward the new value and reads
        // 0 by frame 75, while stamina regenerates again.
        Assert.Equal(100, hud.stamina.ghostBar.value);
        Engine.Run(45);
        Assert.Equal(100, hud.stamina.ghostBar.value);
        Assert.Equal(afterJump, player.staminaAmount);
        Engine.Run(10);
        Assert.InRange(hud.stamina.ghostBar.value, afterJump, 99);
        Engine.Run(20);
        Assert.Equal(0, hud.stamina.ghostBar.value);
        Assert.True(player.staminaAmount > afterJump);
    }

    [Fact]
    public void LockOnMovesAtLockSpeedFacingTheTargetAndQStepsThroughTheSkeletons()
    {
        GameObject right = null, left = null;
        Transform camTarget = null;
        Load(more: () =>
        {
            (right, left) = (Skeleton(100), Skeleton(-100));
            player.camTarget = camTarget = World.Make("CamTarget").transform;
        });
        // Enemies holds the skeletons in creation order, right then left.
        Assert.Equal(new[] { right.transform, left.transform }, player.Enemies);
        World.Tap("Fire2");
        // One step lets the lock-on take effect.
        Engine.Step();
        Assert.True(player.lockTarget);
        // He is lifted 5 units; after 30 frames he is back at height 1, so he still falls while
        // locked on.
        player.transform.position += Vector3.up * 5;
        Engine.SetAxis("Vertical1", 1);
        Engine.Run(30);
        // Locked on, he moves at 10 instead of 20 and keeps facing the target at +x. The camera
        // target also moves out toward the skeleton.
        Assert.Equal(10, player.speedMagnitude, 3);
        Assert.Equal(1, player.transform.position.y, 3);
        Assert.True(player.transform.forward.x > 0.99f);
        Assert.True(camTarget.position.x > 90);
        Engine.ClearInput();
        // The first Q switches to the left skeleton and the second returns to the right one, so Q
        // cycles through the list.
        World.Tap("Q");
        Engine.Run(30);
        Assert.True(player.transform.forward.x < -0.99f);
        Assert.True(camTarget.position.x < -90);
        World.Tap("Q");
        Engine.Run(30);
        Assert.True(player.transform.forward.x > 0.99f);
        World.Tap("Fire2");
        // A second Fire2 drops the lock, and within 100 frames camTarget is back on the player.
        Engine.Run(100);
        Assert.False(player.lockTarget);
        Assert.True((camTarget.position - player.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void CameraTurnsWithTheMouseZoomsAndSpringsToItsOrbitWhileCamTargetFollows()
    {
        CameraMovement camera = null;
        GameObject target = null;
        Load(more: () =>
        {
            target = World.Make("CamTarget", 0, 1, 0);
            player.camTarget = target.transform;
            camera = GameObject.Find("Camera").AddComponent<CameraMovement>();
            camera.Player = target;
        });
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // At the start the camera sits 30 units behind the target along its own forward.
        Assert.True((camera.transform.position - (target.transform.position - camera.transform.forward * 30)).magnitude < 0.01f);
        Engine.SetAxis("Mouse X", 1);
        Engine.Run(10);
        // Ten frames of Mouse X turn the camera to yaw 20, and the same for Mouse Y turns its
        // pitch to 20. Five frames of scroll bring the distance from 30 to 20.
        Assert.Equal(20, camera.transform.eulerAngles.y, 2);
        Engine.ClearInput();
        Engine.SetAxis("Mouse Y", 1);
        Engine.Run(10);
        Assert.Equal(20, camera.transform.eulerAngles.x, 2);
        Engine.ClearInput();
        Engine.SetAxis("Mouse ScrollWheel", 1);
        Engine.Run(5);
        Assert.Equal(20, camera.distanceToPlayer, 3);
        Engine.ClearInput();
        Engine.SetAxis("Vertical1", 1);
        // While the player walks, camTarget lags 1 to 10 units behind; after he stops it closes to
        // under 0.01.
        Engine.Run(50);
        var gap = (player.transform.position - target.transform.position).magnitude;
        Assert.InRange(gap, 1, 10);
        Engine.ClearInput();
        Engine.Run(100);
        Assert.True((player.transform.position - target.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void AnimatorGetsVelocityIdleJumpAttackImpactAndTheLockOnMoveInThePlayersAxes()
    {
        GameObject spikes = null;
        Load(more: () =>
        {
            // The spikes wait far below and are later moved onto the player to cause an Impact.
            // The distant skeleton gives Fire2 something to lock onto.
            spikes = World.Make("Spikes", 0, -50, 0, tag: "Spikes");
            spikes.Box<BoxCollider>(1, 1, 1);
            Skeleton(1000);
        });
        var anim = player.GetComponent<Animator>();
        int still = 100;
        // The count starts at 100 to include Load's frames, and the loop stops at 800. Idle must
        // turn 1 or 2 after 750 to 752 frames of standing and reset to 0 on the next frame.
        for (; anim.GetInteger("Idle") == 0 && still < 800; still++) Engine.Step();
        Assert.InRange(anim.GetInteger("Idle"), 1, 2);
        Assert.InRange(still, 750, 752);
        Engine.Step();
        Assert.Equal(0, anim.GetInteger("Idle"));
        World.Tap("Jump");
        Engine.Run(10);
        Assert.True(anim.GetBool("Jump"));
        Engine.Run(150);
        Assert.False(anim.GetBool("Jump"));
        World.Tap("Fire1");
        // Attack and Impact are each true for only the frame they are set.
        Assert.True(anim.GetBool("Attack"));
        Engine.Step();
        Assert.False(anim.GetBool("Attack"));
        spikes.transform.position = player.transform.position;
        Engine.Step();
        Assert.True(anim.GetBool("Impact"));
        Engine.Step();
        Assert.False(anim.GetBool("Impact"));
        spikes.transform.position = new Vector3(0, -50, 0);
        Engine.SetAxis("Vertical1", 1);
        Engine.Run(20);
        // Walking sets Velocity to 20 and Forward to 1.
        Assert.Equal(20, anim.GetFloat("Velocity"), 3);
        Assert.Equal(1, anim.GetFloat("Forward"));
        Engine.ClearInput();
        World.Tap("Fire2");
        Engine.Run(30);
        Engine.SetAxis("Vertical1", 1);
        Engine.Run(10);
        // When locked on, the player faces the skeleton at +x while forward input moves along
        // world +z, which is his left, so the animator reads Sideways −1 and Forward 0.
        Assert.Equal(-1, anim.GetFloat("Sideways"), 1);
        Assert.Equal(0, anim.GetFloat("Forward"), 1);
    }

    [Fact]
    public void HazardsCostHealthTheBarAndNumbersFollowAndDeathReloadsTheScene()
    {
        GameObject hazard = null;
        // The hazard sits far away; World.Touch makes a contact carrying the given tag.
        Load(withHud: true, more: () => hazard = World.Make("Hazard", 0, -500, 0).Box<BoxCollider>(1, 1, 1).gameObject);
        var damageStart = hud.damage.transform.position;
        World.Touch(hazard, "Spikes", player.transform);
        // Spikes cost 33, so health goes from 100 to 67 and the label reads "- 33". The label
        // drifts down more than 10 over 25 frames, then empties and returns to where it started.
        Assert.Equal(67, hud.health.health);
        Assert.Equal("- 33", hud.damage.text);
        Engine.Run(25);
        Assert.True(hud.damage.transform.position.y < damageStart.y - 10);
        Engine.Run(30);
        Assert.Equal("", hud.damage.text);
        Assert.Equal(damageStart.y, hud.damage.transform.position.y);
        // Skeleton_Attack costs 25, taking health from 67 to 42. The 60 frames that follow outlast
        // the invulnerability, so the BearTrap's 10 lands and leaves 32.
        World.Touch(hazard, "Skeleton_Attack", player.transform);
        Assert.Equal(42, hud.health.slider.value);
        Assert.Equal("42", hud.health.HealthBarNumbers.text);
        Engine.Run(60);
        World.Touch(hazard, "BearTrap", player.transform);
        Assert.Equal(32, hud.health.health);
        // A pickup of 100 on 32 health stops at 100.
        hud.health.healthPerPickUp(100);
        Engine.Step();
        Assert.Equal(100, hud.health.health);
        // At zero health the next frame destroys the player and the canvas, shows "YOU DIED!" and
        // spawns the death effect and head. The scene is rebuilt 150 frames later, and not at 148.
        hud.health.health = 0;
        Engine.Step();
        Assert.True(player == null && hud.canvas == null);
        Assert.Equal("YOU DIED!", hud.deathText.text);
        Assert.NotNull(GameObject.Find("DeathEffect(Clone)"));
        Assert.NotNull(GameObject.Find("Head(Clone)"));
        Engine.Run(148);
        Assert.Equal(1, builds);
        Engine.Run(2);
        Assert.Equal(2, builds);
    }

    [Fact]
    public void ScoreWaitsForTheFirstBlockPickUpsRewardAndTheFinalTriggerWins()
    {
        GameObject trigger = null;
        Load(withHud: true, more: () => trigger = World.Make("Trigger", 0, -500, 0).Box<BoxCollider>(1, 1, 1).gameObject);
        // Before the first block the score stays "0". Forty-nine frames after NonInitialBlock it
        // reads "20", and the pickup lifts it to 270, which is 20 plus the 250.
        hud.score.ScorePerBlock(250);
        Engine.Step();
        Assert.Equal("0", hud.scoreText.text);
        World.Touch(trigger, "NonInitialBlock", player.transform);
        Engine.Run(49);
        Assert.Equal("20", hud.scoreText.text);
        player.staminaAmount = 40;
        hud.health.health = 50;
        World.Touch(trigger, "PickUp", player.transform);
        Assert.Equal("270", hud.scoreText.text);
        // The pickup also gives about 50 stamina (from 40 to 90–92), 10 health (from 50 to 60) and
        // a "+10" label that drifts and then clears.
        Assert.InRange(player.staminaAmount, 90, 92);
        Assert.Equal(60, hud.health.health);
        Assert.Equal("+10", hud.pickUp.text);
        Assert.NotNull(GameObject.Find("PickUpEffect(Clone)"));
        var labelStart = hud.pickUp.transform.position.y;
        Engine.Run(25);
        Assert.True(hud.pickUp.transform.position.y < labelStart - 10);
        Engine.Run(25);
        Assert.Equal("", hud.pickUp.text);
        // Winning removes the score canvas and shows a score of 290, so the score has kept rising.
        // The scene is rebuilt after 249 frames.
        World.Touch(trigger, "FinalGame", player.transform);
        Assert.True(hud.score.canvas == null);
        Assert.Equal("YOU'VE WON!", hud.final.finalText.text);
        Assert.Equal("Your score: 290", hud.final.scoreText.text);
        Engine.Run(247);
        Assert.Equal(1, builds);
        Engine.Run(2);
        Assert.Equal(2, builds);
    }

    [Fact]
    public void PlayerSoundsPlaysOneRandomClipEachTimeThePlayerComesDown()
    {
        AudioSource audio = null;
        PlayerSounds sounds = null;
        World.Load(() =>
        {
            // The player starts at height 3, and nothing plays while he stays there.
            var body = World.Make("Player", 0, 3, 0);
            audio = body.AddComponent<AudioSource>();
            sounds = body.AddComponent<PlayerSounds>();
            sounds.defaultAudio = new[] { new AudioClip { length = 0.5f }, new AudioClip { length = 0.5f } };
        });
        Engine.Run(5);
        Assert.False(audio.isPlaying);
        // Dropping to height 1 plays one of the two clips, and it stops within 30 frames.
        audio.transform.position = new Vector3(0, 1, 0);
        Engine.Step();
        Assert.True(audio.isPlaying);
        Assert.Contains(audio.clip, sounds.defaultAudio);
        Engine.Run(30);
        Assert.False(audio.isPlaying);
        audio.transform.position = new Vector3(0, 3, 0);
        Engine.Step();
        // Moving from 3 down to 2 also starts a clip, so any drop between frames is enough.
        audio.transform.position = new Vector3(0, 2, 0);
        Engine.Step();
        Assert.True(audio.isPlaying);
    }

    [Fact]
    public void InvulnerabilityBlocksASecondHitUntilItLapsesAndFallingBelow80Kills()
    {
        World.Load(() =>
        {
            player = World.Player();
            hud = World.AddHud(player.gameObject);
            // The spikes overlap the player when he spawns. The first frame costs 33, the next 45
            // frames cost nothing, and by 10 more a second 33 leaves 34.
            World.Make("Spikes", 0, 1, 0, tag: "Spikes").Box<BoxCollider>(1, 10, 1);
        });
        Engine.Step();
        Assert.Equal(67, hud.health.health);
        Engine.Run(45);
        Assert.Equal(67, hud.health.health);
        Engine.Run(10);
        Assert.Equal(34, hud.health.health);
        // Dropping to −81 counts as death.
        player.transform.position = new Vector3(0, -81, 0);
        Engine.Step();
        Assert.True(player == null);
        Assert.Equal("YOU DIED!", hud.deathText.text);
    }

    [Fact]
    public void NoJumpWithoutStaminaAndLockOnFollowsOnlyLiveTargets()
    {
        GameObject right = null, left = null;
        Load(more: () => (right, left) = (Skeleton(100), Skeleton(-100)));
        // With no stamina the jump is refused and he stays at height 1.
        player.staminaAmount = 0;
        World.Tap("Jump");
        Engine.Run(10);
        Assert.Equal(1, player.transform.position.y, 3);
        World.Tap("Fire2");
        World.Tap("Q");
        Engine.Run(30);
        Assert.True(player.transform.forward.x < -0.99f);
        // Destroying the left skeleton moves the lock to the right one. Destroying the last one
        // clears the lock within two frames.
        Object.Destroy(left);
        Engine.Run(30);
        Assert.True(player.transform.forward.x > 0.99f);
        Assert.True(player.lockTarget);
        Object.Destroy(right);
        Engine.Run(2);
        Assert.False(player.lockTarget);
    }
}
