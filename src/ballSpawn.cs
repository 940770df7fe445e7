/*
 * Works as a floor button. While the player stands in its trigger, it sinks to pos2 and spawns a
 * Ball at ballSpawn, then waits maxTimeToRespawnBall seconds before another ball can appear.
 */
using UnityEngine;

public class BallSpawn : MonoBehaviour
{
    // Start is called before the first frame update
    public Transform ballSpawn;
    public GameObject Ball;
    public float maxTimeToRespawnBall = 5;
    
    private float timer;
    

    public bool pressed;
    public bool canInstantiate;
    public bool hasSpawned;

    Vector3 pos1 = new Vector3(0,0.23f,0);
    Vector3 pos2 = new Vector3(0,-0.3f,0);
    void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {
        if(pressed){
            canInstantiate = true;
            transform.localPosition = pos2;
        }else{
            
            transform.localPosition = pos1;
        }
        
        
        // hasSpawned blocks spawning during the cooldown. Because pressed re-arms canInstantiate
        // each frame, a player who stays on the button gets a new ball every 5 seconds with the
        // default value.
        if(canInstantiate && !hasSpawned){
            Instantiate(Ball, ballSpawn.position , Quaternion.identity);
            hasSpawned = true;
        }
        if (hasSpawned){
            // Clearing this here means no ball is spawned after the cooldown if the player has
            // stepped off.
            canInstantiate = false;
            timer += Time.deltaTime;
            if(timer >= maxTimeToRespawnBall){
                
                hasSpawned = false;
                timer = 0;
            }
        }
        
    }
    void OnTriggerEnter(Collider collision){
        if (collision.gameObject.CompareTag("Player")){
            pressed = true;
        }
    }

    void OnTriggerExit(Collider collision){
        if (collision.gameObject.CompareTag("Player")){
            pressed = false;
        }
    }
}
