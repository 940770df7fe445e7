using UnityEngine;

/// <summary>
/// Disables this hitbox 0.3 seconds after it becomes active. The reset gives every reactivation a
/// full 0.3 seconds.
/// </summary>
public class HitboxDestroy : MonoBehaviour
{
    float counterTime;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

        counterTime += dt;

        if (counterTime >= 0.3f)
        {
            counterTime = 0;
            gameObject.SetActive(false);
        }
    }
}
