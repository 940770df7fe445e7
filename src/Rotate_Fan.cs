using UnityEngine;
using UnityEngine.UI;
public class Rotate_Fan : MonoBehaviour
{
    // Start is called before the first frame update
    public float speedOfRotation = 10f;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        var deltaT = Time.deltaTime;

        // Scaled by deltaT, so speedOfRotation is degrees per second about local Z.
        transform.Rotate(0f, 0f, speedOfRotation * deltaT);
    }
}
