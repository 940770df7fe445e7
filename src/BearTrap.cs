/*
 * Holds the player in place over the trap. While the player is inside and the trap is armed, the
 * player's x and z are snapped to the trap each frame for maxActiveTime seconds. The trap then
 * disarms for maxWaitTime seconds before it can hold again.
 */
using UnityEngine;

public class BearTrap : MonoBehaviour
{
    Transform player;

    bool active;
    bool waitTrigger = true;
    float activeTime;
    float waitTime;

    public float maxActiveTime = 2;
    public float maxWaitTime = 1;
    // Start is called before the first frame update
    void Start()
    {
        waitTrigger = true;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

        if (active == true && waitTrigger == true)
        {
            player.transform.position = new Vector3(transform.position.x, player.transform.position.y, transform.position.z);
            activeTime += dt;

            if (activeTime >= maxActiveTime)
            {
                // Because active is cleared after the hold, a player who stays inside is not held
                // again until they re-enter.
                active = false;
                waitTrigger = false;
                activeTime = 0;
            }
        }

        if (waitTrigger == false)
        {
            waitTime += dt;

            if (waitTime >= maxWaitTime)
            {
                waitTrigger = true;
                waitTime = 0;
            }
        } 
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            active = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Any collider leaving clears active, not only the player.
        active = false;
    }
}
