/*
 * Once finalGameActivated is set, shows the win message and finalScore every frame, and after
 * maxTime seconds loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FinalCheck : MonoBehaviour
{
    public Text finalText;
    public Text scoreText;
    public float maxTime = 5;
    public float finalScore;
    private float counterTime;
    public bool finalGameActivated;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;
        if (finalGameActivated)
        {
            finalText.text = "YOU'VE WON!";
            scoreText.text = "Your score: " + finalScore.ToString();
            // counterTime grows only while the game is won, and is zeroed before the load.
            counterTime += dt;
            if(counterTime >= maxTime)
            {
                counterTime = 0;
                SceneManager.LoadScene(0);
            }
        }
    }
}
