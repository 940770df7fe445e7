/*
 * Third-person orbit camera. Mouse axes turn it, the scroll wheel changes its distance, and a
 * spring pulls it toward the point that distance behind the player along the camera's own forward
 * direction.
 */
using UnityEngine;
public class CameraMovement : MonoBehaviour
{
    public GameObject Player;
    Transform PlayerTransform;

    public Vector3 targetOffset = new Vector3(0, 5, 0);

    //INPUTS DO JOGADOR
    public float horizontalSensitivity;
    public float verticalSensitivity;
    public float distanceSensitivity = 100.0f;

    bool controllerInput;

    public float distanceToPlayer = 30.0f;

    public float maxHorSpeed = 100.0f;
    public float accelHor = 500.0f;
    public float maxVerSpeed = 100.0f;
    public float accelVer = 500.0f;

    //VARIAVGEIS DA MOLA
    public float springK = 500.0f;
    public float dampingK = 100.0f;

    Vector3 speed = new Vector3 (0.0f, 0.0f, 0.0f);

    private void Awake()
    {
        PlayerTransform = Player.transform;
    }

    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// LateUpdate runs after every Update, so the camera follows the player's position from the
    /// current frame.
    /// </summary>
    private void LateUpdate()
    {
        var dt = Time.deltaTime;

        var zoomAxis = Input.GetAxisRaw("Mouse ScrollWheel");
        var movementHorAxis = Input.GetAxisRaw("Mouse X");
        var movementVerAxis = Input.GetAxisRaw("Mouse Y");

        //CONDIÇÕES CASO ESTEJA A USAR O CONTROLADOR
        if (controllerInput == true)
        {
            // Controller mode eases the turn speed toward its target, changing it by at most
            // accelHor*dt per frame, e.g. 500*0.02 = 10.
            var targetHorSpeed = maxHorSpeed * movementHorAxis;
            var extraHorSpeed = targetHorSpeed - horizontalSensitivity;
            extraHorSpeed = Mathf.Clamp(extraHorSpeed, -accelHor * dt, accelHor * dt);
            horizontalSensitivity += extraHorSpeed;


            var targetVerSpeed = maxVerSpeed * movementVerAxis;
            var extraVerSpeed = targetVerSpeed - verticalSensitivity;
            extraVerSpeed = Mathf.Clamp(extraVerSpeed, -accelVer * dt, accelVer * dt);
            verticalSensitivity += extraVerSpeed;
        }

        else
        {
            // Mouse mode sets the speed straight from the axis, with no easing.
            horizontalSensitivity = maxHorSpeed * movementHorAxis;
            verticalSensitivity = maxVerSpeed * movementVerAxis;

        }

        // Yaw turns around world up so the horizon stays level, while pitch turns around the
        // camera's own right axis.
        transform.Rotate(horizontalSensitivity * Vector3.up * dt, Space.World);
        transform.Rotate(verticalSensitivity * Vector3.right * dt, Space.Self);


        distanceToPlayer -= zoomAxis * distanceSensitivity * dt;

        Vector3 forwardsPosition = PlayerTransform.position  - transform.forward * distanceToPlayer;

        //CONDIÇÕES PARA O MOVIMENTO DA CAMERA
        Vector3 currPos = transform.position - forwardsPosition;
        // Clamped at zero so a long frame cannot flip the velocity; with dampingK 100, any dt of
        // 0.01 s or more zeroes it.
        float dampingCoef = Mathf.Max(1.0f - dampingK * dt, 0.0f);

        speed *= dampingCoef;
        // Spring force grows with the offset from the goal. With the old speed zeroed, a 0.02 s
        // frame moves the camera 500*0.02*0.02 = 0.2 of that offset.
        Vector3 springAccel = - springK * currPos;
        speed += springAccel * dt;
        transform.position += speed * dt;
    }

}
