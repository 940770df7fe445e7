using UnityEngine;

/// <summary>
/// Hides this mesh while master is beyond world z 17 and shows it otherwise.
/// </summary>
public class Invisible : MonoBehaviour
{
    public Transform master;

    MeshRenderer mesh;

    // Start is called before the first frame update
    void Start()
    {
        mesh = gameObject.GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (master.position.z > 17)
        {
            mesh.enabled = false;
        }
        else
        {
            mesh.enabled = true;
        }
    }
}
