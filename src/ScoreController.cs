/*
 * Tracks the player's score and the floating health-pickup text. The score stays at zero until the
 * player enters a "NonInitialBlock" trigger. After that it gains 20 each second, plus pickup
 * bonuses and any amount passed to ScorePerBlock. A pickup shows "+N" text that slides down for
 * one second and then resets. Entering the "FinalGame" trigger destroys the canvas and hands the
 * score to FinalCheck.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScoreController : MonoBehaviour
{
    public GameObject finalCheckerObject;
    public GameObject pickUpEffect;
    public Canvas canvas;
    public Text scoreTextScore;
    public Text healthNumbers;

    private HealthPlayer healthPlayer;
    private FinalCheck finalCheck;
    Vector3 positionHealthNumbers;

    private int score;
    private float counterTime_ScorePerSecond, counterTime_Health;
    public int scorePerPickUp = 250;
    public float ammountOfHealth = 10;
    bool onInitialBlock = true;
    private float currTextVel; // Velocidad actual del texto
    public float accelText = 480f;// Aceleración de movimiento del texto
    public float maxTextVel = 180f; // Velocidad máxima de movimiento del texto
    private bool pickedUp;

    // Use this for initialization
    void Start()
    {
        // Saved so the health text can be put back at its start point after each pickup animation.
        positionHealthNumbers = healthNumbers.transform.position;
        healthPlayer = gameObject.GetComponent<HealthPlayer>();
        finalCheck = finalCheckerObject.GetComponent<FinalCheck>();
        score = 0;
        scoreTextScore.text = score.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        if (!onInitialBlock)
        {
            counterTime_ScorePerSecond += dt;
            if (counterTime_ScorePerSecond >= 1)
            {
                // Setting this to zero rather than subtracting one drops any leftover time, so an
                // accumulated 1.03 s loses 0.03 s.
                counterTime_ScorePerSecond = 0;
                score += 20;
            }
        }
        else if(onInitialBlock)
        {
            // Running every frame, this also discards pickup or ScorePerBlock points gained while
            // still on the starting block.
            score = 0;
        }
        if (pickedUp)
        {
            UpdateTextMovement(healthNumbers, dt);
            counterTime_Health += dt;
            // A second pickup during the animation does not restart this one-second timer.
            if(counterTime_Health >= 1)
            {                
                healthNumbers.transform.position = positionHealthNumbers;
                currTextVel = 0;
                counterTime_Health = 0;
                healthNumbers.text = string.Empty;
                pickedUp = false;
            }
        }
        else if (!pickedUp)
        {
            currTextVel = 0;
        }
        scoreTextScore.text = score.ToString();
    }

    void UpdateTextMovement(Text text, float dt)
    {
        float velError = maxTextVel - currTextVel;
        // Speed rises by at most accelText*dt per frame: with the defaults at 60 fps that is 8 per
        // frame, reaching 180 after about 0.375 s.
        velError = Mathf.Clamp(velError, -accelText*dt, accelText*dt);
        currTextVel += velError;
        text.transform.Translate(0.0f, -currTextVel*dt, 0.0f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("NonInitialBlock"))
        {
            onInitialBlock = false;
        }
        if (other.gameObject.CompareTag("PickUp"))
        {
            pickedUp = true;
            // +50 de aguante por recogerlo, se puede ajustar a on gusto
            gameObject.GetComponent<PolishedMovement>().staminaAmount += 50;
            Instantiate(pickUpEffect, other.transform.position, Quaternion.identity);
            score += scorePerPickUp;
            healthPlayer.healthPerPickUp(ammountOfHealth);
            healthNumbers.text = "+" + ammountOfHealth.ToString();
        }
        if(other.gameObject.CompareTag("FinalGame"))
        {
            Destroy(canvas);
            finalCheck.finalScore = score;
            finalCheck.finalGameActivated = true;
        }
    }

    public void ScorePerBlock(int scorePerBlock)
    {
        // There is no bounds check, so a negative argument lowers the score.
        score += scorePerBlock;
    }
}
