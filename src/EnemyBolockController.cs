/*
 * Fills an enemy block with one to three skeletons that move only while the player is inside its
 * trigger. Once they are all destroyed and the player has entered, it spawns a pickup and turns
 * the end door. Start creates the Skeletons array, the trigger callbacks toggle each living
 * skeleton's activeMovement, and Update watches the array for the room being cleared.
 */
using UnityEngine;

public class EnemyBolockController : MonoBehaviour
{
    public GameObject skeletonIA;
    public Transform[] position = new Transform[3];
    public GameObject PickUp;
    public Transform SpawnPosPickup;
    public GameObject DoorEnd;

    private GameObject[] SkeletonsLeft;

    private GameObject[] Skeletons;

    private bool canInstantiate;

    void Awake() {
        // Sets the block's yaw to 180 degrees, so it faces backward before Start spawns anything.
        transform.eulerAngles = Vector3.up * 180.0f;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes its maximum, so this yields 1, 2 or 3, and position needs
        // at least that many entries.
        int randomSkeletons = Random.Range(1, 4);

        Skeletons = new GameObject[randomSkeletons];

        for(int i = 0; i < randomSkeletons; i++){
            Skeletons[i] = Instantiate(skeletonIA, position[i].position, Quaternion.identity);
            Skeletons[i].GetComponent<EnemyIA>().activeMovement = false;

            Skeletons[i].transform.SetParent(gameObject.transform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts this room's skeletons still alive; a destroyed one compares equal to null.
        SkeletonsLeft = System.Array.FindAll(Skeletons, skeleton => skeleton != null);
      
        
        // canInstantiate makes the pickup spawn and the door turn happen only once. The check
        // reads playerIn from the BlockMovement on this same object.
        if(!canInstantiate && SkeletonsLeft.Length < 1 && gameObject.GetComponent<BlockMovement>().playerIn == true){
            Instantiate(PickUp, SpawnPosPickup.position, PickUp.transform.rotation);
            DoorEnd.transform.eulerAngles = Vector3.up * 90.0f;
            canInstantiate = true;
        }
    }


    void OnTriggerStay(Collider collision) {
        if (collision.gameObject.CompareTag("Player")) {
            for(int i = 0; i < Skeletons.Length; i++){
                // Skeletons the player has killed stay in the array as destroyed (null) entries.
                if(Skeletons[i] != null){
                    Skeletons[i].GetComponent<EnemyIA>().activeMovement = true;
                }
            }
        }
    }
    void OnTriggerExit(Collider collision) {
        if (collision.gameObject.CompareTag("Player")) {
            for(int i = 0; i < Skeletons.Length; i++){
                if(Skeletons[i] != null){
                    Skeletons[i].GetComponent<EnemyIA>().activeMovement = false;
                }
            }
        }
    }
}
