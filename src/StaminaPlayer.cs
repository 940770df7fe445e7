/*
 * Every frame, copies the stamina and ghost stamina of the PolishedMovement on this GameObject
 * into two sliders. Start shows a full bar of 100 and an empty ghost until the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaPlayer : MonoBehaviour
{
    public Slider staminaBar;
    public Slider ghostBar;
    public GameObject canvas;
    private float stamina;
    private float lastStaminaAmount;

    void Start()
    {
        staminaBar.value = 100f;
        ghostBar.value = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        stamina = gameObject.GetComponent<PolishedMovement>().staminaAmount;
        lastStaminaAmount = gameObject.GetComponent<PolishedMovement>().lastStaminaAmount;
        staminaBar.value = stamina;
        ghostBar.value = lastStaminaAmount;
    }
}
