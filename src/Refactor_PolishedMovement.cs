/*
 * Moves a third-person player with a CharacterController each frame. Update reads input and
 * advances a pending attack. Only while canMove is true does it run either free movement with jump
 * and attack, or, with lockTarget set and enemies listed, movement capped at lockSpeed with
 * jumping off, followed by the stamina step. The movement step writes the x and z of the shared
 * speed vector, HandleJump then writes its y, and UpdateAnimation reads both even when movement is
 * blocked. Stamina and its ghost value are public fields that a display can read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Refactor_PolishedMovement : MonoBehaviour
{
    State state;
    private Rigidbody rigidBody;
    private Animator anim;
    private CapsuleCollider capCol;
    private Transform cam;
    private CharacterController charCon;
    /// <summary>
    /// Set to the main camera's transform in Start; movement directions come from its right and
    /// forward with the vertical part removed.
    /// </summary>
    [HideInInspector]
    public Transform camHolder;
    public GameObject AttackHitbox;

    [Header("Movement Speeds")]
    [SerializeField]
    private float lockSpeed = 10;
    [SerializeField]
    private float normalSpeed = 20;
    [SerializeField]
    private float acceleration = 100;
    [SerializeField]
    private float gravity = 20;
    [SerializeField]
    private float jumpValue = 60;
    public bool running;
    public bool canJump;
    /// <summary>
    /// Top horizontal speed for the frame: normalSpeed or lockSpeed from Update, times the running
    /// bonus in free movement.
    /// </summary>
    private float maxSpeed;
    public float speedMagnitude;
    public float normalDistanceToGround = 4;
    public float jumpForceCompensation = 12;
    /// <summary>
    /// Set to jumpValue when a jump starts and eased back to 0 by HandleJump.
    /// </summary>
    private float jumpForce = 0;
    public float maxJumpAngle = 75;
    public bool onGround = true;
    public Vector3 axisDirection;
    /// <summary>
    /// x and z are velocity along camera right and forward; y is jumpForce minus gravity, written
    /// by HandleJump.
    /// </summary>
    public Vector3 speed = new Vector3(0, 0, 0);
    public float runningMult = 1;
    
    [Header("Rotation Speeds")]
    [SerializeField]
    private float turnSpeed = 50;
    [SerializeField]
    [Range(75, 200)]
    private float angAcceleration = 100;
    public float angSpeed;
    [Header("")]
    [SerializeField]
    private float staminaPoolSize = 100;
    public float staminaAmount = 100;
    private float timerToDecrease = 1;
    private float ghostDecreaseRate = 50;
    private bool canSet = true;
    private float staminaRegenRate = 50;
    private float timerToRise = 1.3f;
    private bool canRegenerate = true;
    /// <summary>
    /// Ghost stamina: the amount from before a cost. It holds for a while, then drains to the
    /// current amount and is set to 0.
    /// </summary>
    public float lastStaminaAmount;
    private float staminaDecRun = 10;
    private float staminaDecAttack = 25;
    private float staminaDecJump = 10;
    private float staminaDecEvade = 15;
    private bool canSetJump;
    private bool canSetEvade;
    private bool canSetAttack;
    /// <summary>
    /// Marks a recent jump, attack or evade: passive refill waits and countUp and countDown run
    /// while it is set.
    /// </summary>
    private bool onTriggerEvent;
    /// <summary>
    /// Facing kept when there is no stick input.
    /// </summary>
    private Quaternion lookHere;
    private Vector3 directionPos;
    private Vector3 storeForwardDir;
    private float countUp;
    private float countDown;
    private float attackTimer;
    private bool isAttacking;

    [HideInInspector]
    public float horizontal;
    [HideInInspector]
    public float vertical;
    [HideInInspector]
    public bool canEvade;
    private bool OnInput;
    public bool jumpInput;
    public bool attackInput;
    public bool esc;
    public bool lockTarget;
    public List<Transform> Enemies = new List<Transform>();
    private int currTarget;
    private bool changeTarget;
    private float targetTurnAmount;
    private float currTurnAmount;
    /// <summary>
    /// Nothing in Update moves, jumps or spends stamina unless this is already true.
    /// </summary>
    public bool canMove;
    public Transform camTarget;
    public float camTargetSpeed = 5;
    private Vector3 targetPos;
    public float timeToChangeIdle;

    private float dt;

    private void Start()
    {
        charCon = GetComponent<CharacterController>();
        rigidBody = GetComponent<Rigidbody>();
        cam = Camera.main.transform;
        camHolder = cam;
        capCol = GetComponent<CapsuleCollider>();
        lookHere = transform.rotation;
        SetupAnimator();
    }

    private void Update()
    {
        dt = Time.deltaTime;
        HandleInput();
        // Runs before movement, so it sees the player's position from the end of the previous
        // frame.
        HandleCameraTarget();
        // Runs before HandleAttack, so the 0.5 s hitbox delay starts counting on the frame after
        // the press.
        UpdateAttack();
        if (canMove)
        {
            if (!lockTarget)
            {
                maxSpeed = normalSpeed;
                HandleMovementNormal();
                // Must follow the movement step, which sets speed.y to 0; HandleJump then writes
                // the vertical speed the animation reads.
                HandleJump();
                HandleAttack();
            }
            else if (Enemies.Count > 0)
            {
                maxSpeed = lockSpeed;
                HandleMovementOnLock();
                // Lock-on has no jump, but HandleJump's gravity still brings the player down.
                jumpInput = false;
                HandleJump();
                HandleRotationOnLock();
            }
            else
            {
                // Lock-on with no enemies switches itself off here, while stamina still updates
                // below.
                lockTarget = false;
            }
            HandleStamina();
        }

        UpdateAnimation(dt);
    }

    private void HandleInput()
    {
        horizontal = Input.GetAxisRaw("Horizontal1");
        vertical = Input.GetAxisRaw("Vertical1");
        // Button-down reads last one frame, so attacks and jumps happen once per press; running
        // and evading hold while pressed.
        attackInput = Input.GetButtonDown("Fire1");
        running = Input.GetButton("Fire3");
        jumpInput = Input.GetButtonDown("Jump");
        canEvade = Input.GetKey(KeyCode.E);
        // Read once so both movement modes share this frame's camera forward.
        storeForwardDir = camHolder.forward;
        if (horizontal != 0 || vertical != 0)
        {
            OnInput = true;
        }
        else
        {
            OnInput = false;
        }
        ChangeTargetsLogic();
    }

    private void ChangeTargetsLogic()
    {
        if (Input.GetButtonUp("Fire2"))
        {
            lockTarget = !lockTarget;
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            // Q release steps to the next enemy and wraps: with two enemies 0, 1, 0. An empty list
            // leaves currTarget at 0, since Count - 1 is -1.
            if (currTarget < Enemies.Count - 1)
            {
                currTarget += 1;
            }
            else
            {
                currTarget = 0;
            }
        }
    }

    /// <summary>
    /// Spends stamina for running (10/s), a jump (10), an attack (25) and evading (15/s), and
    /// refills at 50/s once the pause after an event ends. Example: jumping at 100 leaves 90 with
    /// the ghost at 100. After 1 s of countDown the ghost falls 50/s, reaches 90 at about 1.2 s and
    /// is zeroed, just before refill resumes at 1.3 s.
    /// </summary>
    private void HandleStamina()
    {
        if (running)
        {
            staminaAmount -= staminaDecRun * dt;
        }
        else if(!running && !onTriggerEvent)
        {
            staminaAmount += staminaRegenRate * dt;
        }
        if (canSetJump)
        {
            canSetJump = false;
            // Only the first jump before the ghost catches up records it, so a chain of jumps
            // keeps the highest earlier amount.
            if (canSet)
            {
                lastStaminaAmount = staminaAmount;
            }
            staminaAmount -= staminaDecJump;
            onTriggerEvent = true;
            // The pause restarts only while stamina is left; at zero, the countUp already running
            // carries on.
            if (staminaAmount > 0)
            {
                countUp = 0;
            }
            canSet = false;                
        }
        // attackInput is read directly, so a press costs stamina in lock-on too. A press lasts
        // one frame, so it costs the whole staminaDecAttack.
        if (attackInput)
        {
            lastStaminaAmount = staminaAmount;
            staminaAmount -= staminaDecAttack;
            onTriggerEvent = true;
            if (staminaAmount > 0)
            {
                countUp = 0;
            }
        }
        if (canEvade)
        {
            // Re-recorded every frame E is held, so the ghost sits just one frame's cost above the
            // real amount.
            lastStaminaAmount = staminaAmount;
            staminaAmount -= staminaDecEvade * dt;
            onTriggerEvent = true;
            if (staminaAmount > 0)
            {
                countUp = 0;
            }
        }
        if (onTriggerEvent)
        {
            countUp += dt;
            countDown += dt;
        }
        // Ends the pause with one frame of refill; passive refill at the top continues from the
        // next frame.
        if(countUp >= timerToRise)
        {
            staminaAmount += staminaRegenRate * dt;
            countUp = 0;
            onTriggerEvent = false;
        }
        if (countDown >= timerToDecrease)
        {
            lastStaminaAmount -= ghostDecreaseRate * dt;
        }
        // Once the ghost meets the real amount it is zeroed, and the next jump may record a new
        // one.
        if(lastStaminaAmount <= staminaAmount)
        {
            countDown = 0;
            canSet = true;
            lastStaminaAmount = 0;
        }
        lastStaminaAmount = Mathf.Clamp(lastStaminaAmount, 0, staminaPoolSize);
        // Clamped last, so the costs above can only take the values below zero within this frame.
        staminaAmount = Mathf.Clamp(staminaAmount, 0, staminaPoolSize);
    }

    private void HandleMovementNormal()
    {
        canMove = true;
        float runningBonus = 1;
        if (running && staminaAmount > 0)
        {
            runningBonus = runningMult;
            // Fixed values replace the serialized ones every frame; lock-on movement keeps the
            // last set.
            acceleration = 160;
            angAcceleration = 150;
            turnSpeed = 80;
        }
        else
        {
            runningBonus = 1;
            acceleration = 100;
            angAcceleration = 100;
            turnSpeed = 50;
        }
        maxSpeed = normalSpeed * runningBonus;
        Vector3 forward = storeForwardDir;
        forward.y = 0;
        forward.Normalize();
        Vector3 right = camHolder.right;
        right.y = 0;
        right.Normalize();
        // Diagonal input (1, 1) asks for (20, 0, 20); its length of 28.3 is later clamped to
        // maxSpeed.
        Vector3 moveDirInput = new Vector3(maxSpeed * horizontal, 0, maxSpeed * vertical);
        // The y part is not clamped, so it cancels the vertical speed left by HandleJump and
        // speed.normalized stays horizontal.
        var extraSpeed = moveDirInput - speed;
        // Each axis closes at most acceleration * dt per frame: at 100/s, reaching 20 from rest
        // takes 0.2 s.
        extraSpeed.x = Mathf.Clamp(extraSpeed.x, -acceleration * dt, acceleration * dt);
        extraSpeed.z = Mathf.Clamp(extraSpeed.z, -acceleration * dt, acceleration * dt);
        speed += extraSpeed;
        Vector3 normalize = speed.normalized;
        axisDirection = normalize.x * right + normalize.z * forward;
        speedMagnitude = speed.magnitude;
        speedMagnitude = Mathf.Clamp(speedMagnitude, 0, maxSpeed);
        if (canMove == true)
        {
            // Horizontal move; the vertical one happens in HandleJump.
            charCon.Move(axisDirection * speedMagnitude * dt);
        }
        directionPos = transform.position + axisDirection;
        Vector3 targetDir = directionPos - transform.position;
        targetDir.y = 0;
        float angle = Vector3.Angle(transform.forward, targetDir);
        float positiveInput = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
        positiveInput = Mathf.Clamp01(positiveInput);
        anim.SetFloat("Forward", positiveInput);
        float desiredAngSpeed = 0;
        if (OnInput)
        {
            desiredAngSpeed = turnSpeed;
        }
        else
        {
            desiredAngSpeed = 0;
            // Without input the player is held at lookHere while angSpeed eases toward 0.
            transform.rotation = lookHere;
        }
        float extraAngSpeed = desiredAngSpeed - angSpeed;
        extraAngSpeed = Mathf.Clamp(extraAngSpeed, -angAcceleration * dt, angAcceleration * dt);
        angSpeed += extraAngSpeed;
        if ((OnInput && (angle != 0) && canMove))
        {
            // Slerp clamps its fraction; at angSpeed 50 and 60 fps it covers about 0.83 of the
            // remaining turn per frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetDir), angSpeed * dt);
            lookHere = transform.rotation;
        }
    }

    /// <summary>
    /// Tests for ground with two downward rays and moves the player vertically. jumpForce falls
    /// toward 0 by 80 * dt per frame: from 60 it gives upward speed for 0.5 s, then the player
    /// falls, and from 0.75 s the fall is a steady 20.
    /// </summary>
    private void HandleJump()
    {
        Vector3 rayOffset = new Vector3(0, 0, -2);
        float desJumpForce = 80;
        float realJumpForce = 0;
        Ray ray = new Ray(transform.localPosition, Vector3.down);
        Ray groundRay;
        RaycastHit hitInfo;
        // Offset by 2 units along world +z; this ray's hit normal supplies the slope tested
        // against maxJumpAngle.
        groundRay = new Ray(transform.localPosition - rayOffset, Vector3.down);
        Physics.Raycast(groundRay, out hitInfo);
        float angle = Vector3.Angle(Vector3.up, hitInfo.normal);
        // Ground counts as reached when either ray hits within normalDistanceToGround.
        onGround = Physics.Raycast(ray, normalDistanceToGround) || Physics.Raycast(groundRay, normalDistanceToGround);
        if (jumpInput && onGround && angle <= maxJumpAngle && staminaAmount > 0)
        {
            canJump = true;
            jumpForce = jumpValue;
            canSetJump = true;
        }

        float extraJumpForce = jumpForce - realJumpForce;
        extraJumpForce = Mathf.Clamp(extraJumpForce, -desJumpForce * dt, desJumpForce * dt);
        jumpForce -= extraJumpForce;
        speed.y = jumpForce - gravity;
        // Applied on the ground as well; the CharacterController's collision holds the player on
        // the floor.
        charCon.Move(Vector3.up * speed.y * dt);
    }

    /// <summary>
    /// Moves the same eased, camera-relative way as free movement at lockSpeed, without turning
    /// toward the move direction.
    /// </summary>
    private void HandleMovementOnLock()
    {
        Vector3 forward = storeForwardDir;
        forward.y = 0;
        forward.Normalize();
        Vector3 right = camHolder.right;
        right.y = 0;
        right.Normalize();
        Vector3 moveDirInput = new Vector3(maxSpeed * horizontal, 0, maxSpeed * vertical);
        var extraSpeed = moveDirInput - speed;
        extraSpeed.x = Mathf.Clamp(extraSpeed.x, -acceleration * dt, acceleration * dt);
        extraSpeed.z = Mathf.Clamp(extraSpeed.z, -acceleration * dt, acceleration * dt);
        speed += extraSpeed;
        Vector3 normalize = speed.normalized;
        axisDirection = normalize.x * right + normalize.z * forward;
        speedMagnitude = speed.magnitude;
        speedMagnitude = Mathf.Clamp(speedMagnitude, 0, maxSpeed);
        if (canMove == true)
        {
            charCon.Move(axisDirection * speedMagnitude * dt);
        }
        ConvertMoveInputAndPassItToAnimator(axisDirection);
    }

    /// <summary>
    /// Called only in free movement, so attacking during lock-on starts no hitbox delay.
    /// </summary>
    private void HandleAttack()
    {
        if (attackInput)
        {
            isAttacking = true;
        }
    }

    private void UpdateAttack()
    {
        if (isAttacking)
        {
            attackTimer += dt;

            // Switches the hitbox on 0.5 s after the press; extra presses meanwhile do not restart
            // the count.
            if (attackTimer >= 0.5f)
            {
                AttackHitbox.SetActive(true);
                attackTimer = 0;
                isAttacking = false;
            }
        }
        

    }

    private void ConvertMoveInputAndPassItToAnimator(Vector3 moveInput)
    {
    }

    private void HandleRotationOnLock()
    {
    }

    private void HandleCameraTarget()
    {
    }

    #region AnimatorFunctions

    [SerializeField]
    enum State
    {
        Ground,
        Air,
        Hold,
        Attack,
        Evasion,
        Climb,
        count
    }
    /// <summary>
    /// Copies the avatar of the first other Animator in the children onto this object's Animator
    /// and destroys the child one. The self-check is needed because GetComponentsInChildren
    /// includes this object.
    /// </summary>
    private void SetupAnimator()
    {
        anim = GetComponent<Animator>();

        foreach (var childAnim in GetComponentsInChildren<Animator>())
        {
            if (childAnim != anim)
            {
                anim.avatar = childAnim.avatar;
                Destroy(childAnim);
                break;
            }
        }
    }

    private void UpdateAnimation(float dt)
    {
        // Cleared each frame, so an idle variant is requested for one frame only.
        anim.SetInteger("Idle", 0);

        anim.SetFloat("Velocity", speedMagnitude);
        
        if(speedMagnitude == 0)
        {
            timeToChangeIdle += dt;
        }
        else
        {
            timeToChangeIdle = 0;
        }
        // After more than 15 s at exactly zero speed, requests idle variant 1 or 2, since the
        // integer Random.Range excludes 3.
        if(timeToChangeIdle > 15)
        {
            anim.SetInteger("Idle", Random.Range(1, 3));
            timeToChangeIdle = 0;
        }
        
        // True while rising in the air, false on the ground, unchanged while falling.
        if (speed.y > 0 && !onGround)
        {
            anim.SetBool("Jump", true);
        }
        else if (onGround)
        {
            anim.SetBool("Jump", false);
        }
        if (attackInput)
        {
            anim.SetBool("Attack", true);
        }
        // Raised flags are cleared once the Animator reaches the matching state, so each
        // transition fires once.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            anim.SetBool("Attack", false);
        }
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Impact"))
        {
            anim.SetBool("Impact", false);
        }
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Skeleton_Attack") || other.gameObject.CompareTag("Spikes"))
        {
            // Hits during the attack animation trigger no impact reaction.
            if(!anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                anim.SetBool("Impact", true);
            }
        }
    }

    #endregion AnimatorFunctions

}
