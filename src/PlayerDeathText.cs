/*
 * Picks one of six random colors for the death text at start. Once death is set, it shows the
 * message and reloads the current scene by name after timeUntilReload seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerDeathText : MonoBehaviour
{
    public bool death = false;
    public Text deathText;
    public float timeUntilReload = 3;
    private Color white;
    private Color blue;
    private Color red;
    private Color green;
    private Color Yellow;
    private Color grey;
    private int randomColor;
    private float counterTime;

    void Start()
    {
        #region COLORS
        white = Color.white;
        blue = Color.blue;
        red = Color.red;
        green = Color.green;
        Yellow = Color.yellow;
        grey = Color.grey;
        #endregion COLORS
        // Integer Random.Range excludes its maximum, so this yields 0 to 5 to match the six cases;
        // the default branch would leave the text's own color.
        randomColor = Random.Range(0, 6);
        switch (randomColor)
        {
            case 0:
                deathText.color = white;
                break;
            case 1:
                deathText.color = blue;
                break;
            case 2:
                deathText.color = red;
                break;
            case 3:
                deathText.color = green;
                break;
            case 4:
                deathText.color = Yellow;
                break;
            case 5:
                deathText.color = grey;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        if (death)
        {
            deathText.text = "YOU DIED!";
            // The timer runs only while death is true, so at the default the reload comes 3
            // seconds after death is first seen here; it is zeroed before the reload.
            counterTime += dt;
            if(counterTime >= timeUntilReload)
            {
                counterTime = 0;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
