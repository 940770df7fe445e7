/*
 * A floor piece that starts falling once the player touches its trigger and is destroyed below y =
 * -300.
 */
using UnityEngine;

public class officeBlockFloor : MonoBehaviour
{
    float speed;
    float maxSpeed = 500f;
    float accel = 1000f;
    bool fall;
    // Start is called before the first frame update
    void Start(){
    }

    // Update is called once per frame
    void Update(){
        var deltaT = Time.deltaTime;
        if(fall){
            Fall(deltaT);
        }
        if (transform.position.y < -300){
            Destroy(this.gameObject);
        }
    }
    void OnTriggerEnter(Collider other){
        if(other.CompareTag("Player")){
            fall = true;
        }
    }
    void Fall(float dt){
        var targetSpeed = maxSpeed;
        var diff = targetSpeed - speed;
        // Speed climbs by at most accel * dt per frame. At dt = 0.02 that is 20 per frame,
        // reaching 500 after 25 frames.
        diff = Mathf.Clamp(diff, -accel * dt, accel * dt);
        speed += diff;
        transform.Translate(Vector3.down * speed * dt);
    }
}
