/*
 * A floor tile that switches its second material to a warning stripe when the player steps on it.
 * After fallRetard seconds it accelerates downward, and it destroys itself below y = -50.
 */
using UnityEngine;

public class FallBlock : MonoBehaviour
{
    // Start is called before the first frame update
    public float maxTargetFall = 100;
    public float accel = 9.8f;
    public Material[] stripes;
    Rigidbody rb;
    private float currVel;
    
    public float fallRetard = 0.5f;
    private float counter;
    private bool active;
    private MeshRenderer render;

    void Start()
    {
        render = gameObject.GetComponent<MeshRenderer>();
        var startMaterials = render.materials;
        // Needs at least two materials on the renderer and at least two entries in stripes.
        startMaterials[1] = stripes[0];
        render.materials = startMaterials;
    }

    // Update is called once per frame
    void Update()
    {
        var deltaT = Time.deltaTime;
        if(active){
            var activeMaterials = render.materials;
            activeMaterials[1] = stripes[1];
            render.materials = activeMaterials;
            counter += deltaT;
            if(counter >= fallRetard){
                
                var rate = maxTargetFall - currVel;
                // Velocity grows toward maxTargetFall by at most accel * dt per frame. With 9.8
                // and 100, it takes about 10 seconds to reach full speed.
                rate = Mathf.Clamp(rate,-accel * deltaT,accel * deltaT);
                currVel += rate;
                transform.Translate(0, -currVel * deltaT ,0);
            }
        }
        UpdateFall();
        
    }


    void UpdateFall(){
        if(transform.position.y <= -50f){
            Destroy(this.gameObject);
        }
    }
    void OnTriggerEnter(Collider collision) {
        if (collision.gameObject.CompareTag("Player")) {
            active = true;
        }
    }
}
