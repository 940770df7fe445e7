using UnityEngine;

/// <summary>
/// Opens both doors once every trigger block's colour index matches the index of its paired lamp.
/// </summary>
public class BlockColorController : MonoBehaviour
{
    public Transform door1;
    public Transform door2;

    public GameObject lamp1;
    public GameObject lamp2;
    public GameObject lamp3;

    public GameObject trigger1;
    public GameObject trigger2;
    public GameObject trigger3;

    public bool isClosed = true;

    Vector3 positionDoor1;
    Vector3 positionDoor2;

    bool active1;
    bool active2;
    bool active3;

    // Start is called before the first frame update
    void Start()
    {
        positionDoor1 = door1.transform.position;
        positionDoor2 = door2.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Check runs every frame, so a match that is lost later clears its flag again. Nothing in
        // this class sets isClosed back to true.
        Check();
        CheckLamps();
    }

    void Check()//Compara o index do trigger com o index do cubo, caso aconteca e ativado o bool correspondente, caso nao desliga
    {
        if (trigger1.GetComponent<ColorPuzzle>().index == lamp1.GetComponent<ControllerLamps>().index)
        {
            active1 = true;
        }
        else if (trigger1.GetComponent<ColorPuzzle>().index != lamp1.GetComponent<ControllerLamps>().index)
        {
            active1 = false;
        }

        if (trigger2.GetComponent<ColorPuzzle>().index == lamp2.GetComponent<ControllerLamps>().index)
        {
            active2 = true;
        }
        else if (trigger2.GetComponent<ColorPuzzle>().index != lamp2.GetComponent<ControllerLamps>().index)
        {
            active2 = false;
        }

        if (trigger3.GetComponent<ColorPuzzle>().index == lamp3.GetComponent<ControllerLamps>().index)
        {
            active3 = true;
        }
        else if (trigger3.GetComponent<ColorPuzzle>().index != lamp3.GetComponent<ControllerLamps>().index)
        {
            active3 = false;
        }
    }

    void CheckLamps()//Caso os 3 boleans estejam ativos a porta abre
    {
        // isClosed limits the swing to one time. Without it, the doors would turn another 150
        // degrees every frame while all three match.
        if (active1 == true && active2 == true && active3 == true && isClosed == true)
        {
            isClosed = false;
            // Opposite signs swing the two doors apart.
            door1.transform.Rotate(0, -150f, 0);
            door2.transform.Rotate(0, 150, 0);
        }
    }
}
