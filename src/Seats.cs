using UnityEngine;

public class Seats : MonoBehaviour
{
    // Start is called before the first frame update

    public Transform player;
    void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {
        // While the player is below z = 17, seats are placed 107 units past the player in z, with
        // x and y at 0.
        if (player.position.z < 17)
        {
            transform.position = new Vector3(0,0,player.position.z+107);
        }
    }
}
