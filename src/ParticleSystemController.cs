using UnityEngine;

public class ParticleSystemController : MonoBehaviour
{
    ParticleSystem pSystem;

    // Start is called before the first frame update
    void Start()
    {
        pSystem = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Removes the effect object once the system stops playing. A looping system keeps playing,
        // so it is never removed.
        if (pSystem.isPlaying == false)
            Destroy(gameObject);
    }
}
