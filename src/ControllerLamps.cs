/*
 * Lamp that picks a random color index from 0 to 2, shows the matching material and spawns a child
 * light tinted the same color; BlockColorController compares its index with a block's.
 */
using UnityEngine;

public class ControllerLamps : MonoBehaviour
{
    public GameObject colorBlock;

    public Material[] material;

    public int numberOfLamp;
    public int index;

    public Light lightPrefab; 

    Vector3 pos = new Vector3(0, -.643f, 0.292f);

    BlockColorController blockColorController;

    bool correctColor;

    MeshRenderer render;

    Light light;

    // Start is called before the first frame update
    void Start()
    {
        index = Random.Range(0, 3);
        blockColorController = colorBlock.GetComponent<BlockColorController>();
        render = gameObject.GetComponent<MeshRenderer>();
        render.sharedMaterial = material[index];

        // The offset is added in world axes, not rotated with the lamp.
        light = Instantiate (lightPrefab, transform.position + pos, transform.rotation);
        light.transform.SetParent(gameObject.transform);
        light.color = material[index].color;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
