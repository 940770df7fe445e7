/*
 * Drops a jail once the player enters the trigger, accelerating it downward until it reaches world
 * height -3, then snaps it into place and stops.
 */
using UnityEngine;

public class Jail_Platform : MonoBehaviour
{
    public Transform jail;
    bool onPosition;
    bool collided;
    float currVel;
    public float accel = 1000.0f;
    public float maxTargetVel = 500.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

        if (collided == true && onPosition == false)
        {
            UpdateJail(dt);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            collided = true;
        }
    }

    void UpdateJail(float dt)
    {
        if (onPosition == false)
        {
            // Speed climbs by at most accel*dt toward maxTargetVel; with the defaults and dt 0.02
            // that is 20 per frame, reaching full speed after 0.5 s.
            var extraVel = maxTargetVel - currVel;
            extraVel = Mathf.Clamp(extraVel, -accel * dt, accel * dt);
            currVel += extraVel;

            jail.transform.Translate(0, -currVel * dt, 0);

            if (jail.transform.position.y <= -3f)
            {
                // The stop test reads world y, but the snap sets the local position relative to
                // the parent.
                jail.transform.localPosition = new Vector3(0, -3, -2);
                onPosition = true;
            }
        }
    }
}
