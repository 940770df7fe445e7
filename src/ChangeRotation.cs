using UnityEngine;

public class ChangeRotation : MonoBehaviour
{
    void Awake() {
        // Adds 90° about local Y once, in Awake, before Start.
        transform.Rotate(0f,90,0f);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
