using UnityEngine;

public class AirRotation : MonoBehaviour
{
    // Start is called before the first frame update
       public bool rotationX = true;
    public bool rotationY = true;
    public bool rotationZ = true;

    public float rotationSpeed = 0.5f;
    void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {
        // Not scaled by deltaTime: rotationSpeed is degrees per frame, so spin varies with frame
        // rate.
        transform.Rotate(rotationX ? rotationSpeed: 0,
            rotationY ? rotationSpeed : 0, 
            rotationZ ? rotationSpeed : 0);
    }
}
