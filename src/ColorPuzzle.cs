/*
 * Color block that the player cycles through three colors by touching it; its index is what
 * BlockColorController compares against a lamp's index.
 */
using UnityEngine;

public class ColorPuzzle : MonoBehaviour
{
    public GameObject lamp;

    public Material[] material;

    public int numberOfTrigger;
    public int index;

    ControllerLamps controllerLamps;
    MeshRenderer render;

    float timerController;

    bool activated;

    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so the starting index is 0, 1 or 2, and
        // material needs at least three entries.
        index = Random.Range(0, 3);
        controllerLamps = lamp.GetComponent<ControllerLamps>();
        render = gameObject.GetComponent<MeshRenderer>();
        render.sharedMaterial = material[index];
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;
        if (activated == true)
        {
            timerController += dt;

            // A 0.8 s lockout so one touch advances the color only once.
            if (timerController >= 0.8f)
            {
                timerController = 0;
                activated = false;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && activated == false)
        {
            index++;

            if (index >= 3)
            {
                index = 0;
            }
           
            render.sharedMaterial = material[index];
            activated = true;
        }
    }
}
