using UnityEngine;

/// <summary>
/// A skeleton that, while activeMovement is on, turns to the player on the ground plane and walks up
/// to him, stopping at stopDistance so that its attack collider reaches him. It stays in the player's
/// lock-on list from Start until it is destroyed.
/// </summary>
public class EnemyIA : MonoBehaviour
{
    public bool activeMovement;
    public float walkSpeed = 8;
    public float stopDistance = 2;

    Transform player;
    PolishedMovement playerMovement;

    void Start()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        player = playerObject.transform;
        playerMovement = playerObject.GetComponent<PolishedMovement>();
        playerMovement.Enemies.Add(transform);
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

        // The player may already be destroyed.
        if (activeMovement && player != null)
        {
            Vector3 toPlayer = player.position - transform.position;
            toPlayer.y = 0;
            transform.rotation = Quaternion.LookRotation(toPlayer);
            if (toPlayer.magnitude > stopDistance)
            {
                transform.position += toPlayer.normalized * walkSpeed * dt;
            }
        }
    }

    void OnDestroy()
    {
        if (playerMovement != null)
        {
            playerMovement.Enemies.Remove(transform);
        }
    }
}
