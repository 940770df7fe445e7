using UnityEngine;

public class EnemyDeath : MonoBehaviour
{
    public ParticleSystem pSystem;

    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// An object tagged Player_Attack spawns the particle effect here and removes the enemy.
    /// </summary>
    void OnTriggerEnter(Collider other)//CAso o player ataque o inimigo este explode
    {
         if (other.gameObject.CompareTag("Player_Attack"))
         {
            Instantiate(pSystem, transform.position, Quaternion.identity);
            Destroy(gameObject);
         }
    }
}
