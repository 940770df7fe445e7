using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks player health, drives the bar and the falling damage number, and handles invulnerability
/// and death.
/// </summary>
public class HealthPlayer : MonoBehaviour
{
    public Slider slider;
    public Text HealthBarNumbers;
    public Text DamagePerHit;
    PlayerDeathText playerDeathText;

    public GameObject canvas;
    public GameObject canvasDeath;
    public GameObject head;
    public GameObject deathEffect;

    CapsuleCollider capsuleCollider;
    CharacterController characterController;

    Vector3 positionDamagePerHit;

    bool invulnerability;
    bool hittedText;

    float invulnerabilityCounter;
    float timeCounterDamagePerHit;
    float currTextVel;

    public float health = 100;
    public float invulnerabilityTime = 2;
    public float accelText = 480f;
    public float maxTextVel = 180f;
    /// <summary>
    /// With 100 health, three spike hits leave 1 and the fourth kills.
    /// </summary>
    public float damageSpikes = 33;
    public float damageBearTrap = 10;
    public float damageSkeletonAttack = 25;
    // Start is called before the first frame update
    void Start()
    {
        playerDeathText = canvasDeath.GetComponent<PlayerDeathText>();
        positionDamagePerHit = DamagePerHit.transform.position;
        capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
        characterController = gameObject.GetComponent<CharacterController>();
        slider.value = 100;
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;
        // The bar follows health every frame, after any trigger damage from the physics step.
        slider.value = health;
        UpdateConditions(dt);
        UpdateHealthNumbers();
        UpdateInvencibility(dt);
    }

    /// <summary>
    /// Runs on every physics step while overlapping. The invulnerability window stops one hazard
    /// from draining health on each step.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        var dt = Time.deltaTime;
        if (invulnerability == false)//Caso nao esteja invensivel verifica as condicoes e ataca
        {
            // The three checks are independent, so touching two hazards in the same step applies
            // both damages.
            if (other.gameObject.CompareTag("Spikes"))//Ataque de espinhos
            {                
                health -= damageSpikes;

                Hit(dt, damageSpikes);
                // Each hit type overwrites invulnerabilityTime, so the last hit sets the window: 1
                // second for spikes and skeletons, 2.5 seconds for bear traps.
                invulnerabilityTime = 1;
                invulnerability = true;
            }
            if (other.gameObject.CompareTag("Skeleton_Attack"))//Ataque de iemigo
            {
                health -= damageSkeletonAttack;
                Hit(dt, damageSkeletonAttack);
                invulnerabilityTime = 1;
                invulnerability = true;
            }
            if (other.gameObject.CompareTag("BearTrap"))//Ataque de urso
            {
                health -= damageBearTrap;
                Hit(dt, damageBearTrap);
                invulnerabilityTime = 2.5f;
                invulnerability = true;
            }
        }
    }
        void UpdateInvencibility(float dt)//CASo esteja invensivel conta o tempo
        {
        if (invulnerability == true)
        {
            invulnerabilityCounter += dt;

            if (invulnerabilityCounter >= invulnerabilityTime)
            {
                invulnerabilityCounter = 0;
                invulnerability = false;
            }
        }
    }

        void UpdateConditions(float dt)
        {
            // Falling below world height -80 also counts as death.
            if (health <= 0 || transform.position.y <= -80)
            {
                Death(dt);//CAso a vida chegue a 0 ou abaixo da 0 ou o jogador sej mandado para abaixo do mapa o jogador morre
            }

            // Pickups can push health past 100. It is capped here on the next frame.
            if (health >= 100)//Caso a vida chega a 100 ou mais volta a 100
            {
                health = 100;
            }

            if (hittedText == true)//UMa variavel responsavel por mostar o numero por onde a vida do jogador baixou
            {
                // The damage text falls for 1 second, then returns to its start and clears.
                timeCounterDamagePerHit += dt;
                UpdateMovement(DamagePerHit, dt);

            if (timeCounterDamagePerHit >= 1)//Conta tempo e esconde o texto
            {
                hittedText = false;
                timeCounterDamagePerHit = 0;
                DamagePerHit.transform.position = positionDamagePerHit;
                DamagePerHit.text = string.Empty;

                currTextVel = 0;
            }
        }
        else if (hittedText == false)
        {
            DamagePerHit.transform.position = positionDamagePerHit;
            currTextVel = 0f;
        }
    }

    void UpdateMovement(Text text, float dt)//Responsavel pelo movimento do texto de dano
    {
        // With accelText 480, the text reaches maxTextVel 180 after 0.375 seconds.
        var extraTextVel = maxTextVel - currTextVel;
        extraTextVel = Mathf.Clamp(extraTextVel, -accelText * dt, accelText * dt);
        currTextVel += extraTextVel;
        text.transform.Translate(0f, -currTextVel * dt, 0);
    }

    void UpdateHealthNumbers()//Esta variavel serve para que a barra de vida nao fique negativa
    {
        // Negative health is not written, so the number keeps the last non-negative value.
        if (health >= 0)
        {
            HealthBarNumbers.text = health.ToString();
        }
    }

    void Death(float dt)//Esta variavel serve para quando o jogador morre, caso a animacao seja chamada
    {
        Destroy(canvas);
        Destroy(capsuleCollider);
        Destroy(characterController);
        // Tells the death canvas to show before the player object is removed.
        playerDeathText.death = true;
        Instantiate(deathEffect, transform.position, Quaternion.identity);
        Instantiate(head, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void Hit(float dt, float damageDone)
    {
        // A hit of 33 shows as "- 33".
        DamagePerHit.text = "- " +  damageDone.ToString();
        hittedText = true;
    }
    public void healthPerPickUp(float amountOfHealth)//Funcao para curar a vida
    {
        // No cap here. UpdateConditions brings health back to 100 on the next frame.
        health += amountOfHealth;
    }
}
