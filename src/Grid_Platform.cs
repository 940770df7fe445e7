/*
 * Raises a grid once a Box enters the trigger. Its speed eases up to maxGridVel while a cog turns
 * and the spotlight fades from yellow to green, until the grid reaches world height 50 or 0.
 */
using UnityEngine;

public class Grid_Platform : MonoBehaviour
{
    public GameObject grid;
    public GameObject ballButtonCog;
    public Light spotLight;
    bool active;
    bool movementGrid;
    Color yellow = Color.yellow;
    Color green = Color.green;
    float duration = 1f;
    /// <summary>
    /// This platform's own fade value, so each grid starts its spotlight at yellow.
    /// </summary>
    float t = 0;
    float currGridVel;
    public float accelGrid = 30.0f;
    public float maxGridVel = 10.0f;
    public float cogRotationSpeed = 40f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;
        var sign = -1.0f;

        // active is the only input to sign: +1 moves the grid up, -1 moves it down.
        if (active == true)
        {
            sign = 1.0f;
        }
        else if (active == false)
        {
            sign = -1.0f;
        }

        if (movementGrid == true)
        {
            UpdateGrid(dt, sign);
            ballButtonCog.transform.Rotate(0, cogRotationSpeed * dt, 0);
            spotLight.color = Color.Lerp(yellow, green, t);
            // t reaches 1 after 2 s; Color.Lerp clamps t, so the light then stays green.
            t += 0.5f * dt;
        }
    }
    
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Box"))
        {
            movementGrid = true;
            active = true;
        }
    }

    void UpdateGrid(float dt, float sign)
    {
        // Speed approaches maxGridVel by at most accelGrid*dt per frame; with the defaults 30 and
        // 10 it reaches full speed after about 0.33 s.
        var extraGridVel = maxGridVel - currGridVel;
        extraGridVel = Mathf.Clamp(extraGridVel, -accelGrid * dt, accelGrid * dt);
        currGridVel += extraGridVel;

        grid.transform.Translate(0, currGridVel * dt * sign, 0);

        if (grid.transform.position.y <= 0)
        {
            movementGrid = false;
        }

        if (grid.transform.position.y >= 50)
        {
            movementGrid = false;
        }
    }
}
