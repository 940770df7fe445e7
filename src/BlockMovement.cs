/*
 * Runs one level block: it lowers itself into place, awards the player's score once on first
 * entry, drains the shared "Clock" slider while the player stays, and then drops away for good
 * once timeToEnd seconds have been spent inside. The trigger callback sets playerIn, which Update
 * reads each frame. fallUpdate reads timeIn to choose between settling into place and falling
 * away.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockMovement : MonoBehaviour
{
    #region Init Variables
    
    public float maxValueTime = 100f;
    public int timeToEnd = 30;
    public int puntuationPerBlock = 250;
    public bool playerIn;
    public bool designDecision;
    
    private GameObject player;
  
    private ScoreController scoreController;
    private Slider sliderClock;
    
    private float actualTimePerBlock = 100f;
    private float speed;
    private float accel = 1000f;
    private float maxSpeed = 500f;
    private float timeIn;
    private float speedTimePerBlock;
    private float counterTime;
    private bool scoreStop;
    #endregion

    // Start is called before the first frame update
    void Start(){
        sliderClock = GameObject.Find("Clock").GetComponent<Slider>();
        // Clock drain per second. With the default values of 100 and 30 this is about 3.33, so the
        // clock empties after timeToEnd seconds.
        speedTimePerBlock = maxValueTime/timeToEnd;
        sliderClock.value = maxValueTime;
        player = GameObject.FindGameObjectWithTag("Player");
        scoreController = player.GetComponent<ScoreController>();
        GameObject lightBlock;

        // Copies the scene object named BlocksLight and parents the copy to this block so that it
        // moves with it.
        lightBlock = Instantiate(GameObject.Find("BlocksLight"),transform.position,Quaternion.identity);
        lightBlock.transform.SetParent(this.gameObject.transform);
    }

    // Update is called once per frame
    void Update()
    {
        var deltaT = Time.deltaTime;
        
        fallUpdate(deltaT);

        if(playerIn){
            // scoreStop makes the score award happen once per block, even though playerIn stays
            // true.
            if(!scoreStop){
                scoreStop = true;
                scoreController.ScorePerBlock(puntuationPerBlock);
            }
            timeIn += deltaT;
            counterTime += deltaT;
            

            if(designDecision){
                if(counterTime >= 1){
                    // This resets to zero rather than subtracting one, so any fraction past the
                    // full second is dropped.
                    counterTime = 0;
                    
                    actualTimePerBlock -= speedTimePerBlock;
                }
            }
            else if(!designDecision){
                actualTimePerBlock -= speedTimePerBlock * deltaT;
            }
            

            sliderClock.value = actualTimePerBlock;
            

            // Once time is up, fallUpdate runs a second time in this frame, so the block moves
            // down twice per frame.
            if(timeIn >= timeToEnd){
                fallUpdate(deltaT);
                
            }
        }
    }
    void fallUpdate(float dt){
        if(timeIn >= timeToEnd){

            var targetSpeed = maxSpeed;
            var diff = targetSpeed - speed;
            // Speed rises toward maxSpeed by at most accel * dt per frame. At dt = 0.02 that is 20
            // per frame, so 500 is reached after 25 frames, which is half a second.
            diff = Mathf.Clamp(diff, -accel * dt, accel * dt);
            speed += diff;
            transform.Translate(Vector3.down * speed * dt);
        }
        else if (transform.localPosition.y > speed * dt){
            
            var targetSpeed = maxSpeed;
            var diff = targetSpeed - speed;
            diff = Mathf.Clamp(diff, -accel * dt, accel * dt);
            speed += diff;
            transform.Translate(Vector3.down * speed * dt);
           
        }
        else{
            // Once the remaining height is within one frame's step, the block moves down by its
            // world y, which lands it at y = 0 while it is untilted.
            transform.Translate(Vector3.down * transform.position.y);
        }

    }

    void OnTriggerEnter(Collider other){
        if (other.gameObject.CompareTag("Player")){
            // playerIn is never set back to false in this class.
            playerIn = true;
        }
    }

    
}
