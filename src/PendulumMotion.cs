using UnityEngine;

public class PendulumMotion : MonoBehaviour{
    public float delay;					
    public float period = 2.0f;		
    public float magnitude = 80f;		

    float yAxisAngle;			
    float currRot;							
    float realTime;							
    public float revert = 1f;
    Vector3 axisOfRotation;	


    void Awake () {
        // revert is reduced to a sign, ±1, so it only flips the swing direction.
        if (revert < 0f){
            revert = -1; 
        }
        else if(revert >= 0f){
            revert = 1f;
        }
        currRot = 0.0f;
        yAxisAngle = transform.localEulerAngles.y;	//store the orientation of Y axis
    }
    // Use this for initialization
    void Start () {
        //set the axis of rotation as "forward", you can replace with the axis you want
        axisOfRotation = Vector3.forward;

        // delay offsets the starting phase of the swing.
        realTime = delay;
    }
	
    // Update is called once per frame
    void Update () {
		float deltaT = Time.deltaTime;

        realTime += deltaT;
        // Angle is revert·sin(2π·t/period)·magnitude; with defaults it peaks at 80° after 0.5 s.
        realTime = realTime % period;

        //ecuation to calculate the variation of the rotation
        currRot = revert * Mathf.Sin(realTime * 2.0f * Mathf.PI / period) * magnitude;

        //rotation movement of the axis
        transform.localEulerAngles = new Vector3(0.0f, yAxisAngle, currRot);
    }
}
