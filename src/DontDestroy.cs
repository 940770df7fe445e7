using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start(){
        // Keeps this object alive across scene loads from Start onward.
        DontDestroyOnLoad(this.gameObject);
        }
}
