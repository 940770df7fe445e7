using UnityEngine;

public class MasterMovement : MonoBehaviour
{
    public Transform player;

    Vector3 MasterPosition;

    MeshRenderer mesh;

    // Start is called before the first frame update
    void Start()
    {
        MasterPosition = transform.position;
        mesh = gameObject.GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = MasterPosition;
        transform.LookAt(player);
        // The new z is applied at the start of the next Update, so the follow lags one frame
        // behind the player.
        MasterPosition.z = player.position.z;

    }
        
}
