using UnityEngine;

/// <summary>
/// At start, lifts the object 22.2 units and tilts it 90 degrees so it faces down.
/// </summary>
public class light : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + 22.2f, transform.position.z);
        transform.Rotate(90, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
