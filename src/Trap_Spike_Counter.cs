/*
 * Raises and lowers spikes on a fixed timer, keeping this object at its parent's origin each
 * frame.
 */
using UnityEngine;

public class Trap_Spike_Counter : MonoBehaviour
{
    public GameObject Spikes;

    Transform spikesTrans;

    Vector3 objectivePos = new Vector3(0, 0.5f, -0.293844f);
    Vector3 spikesOrigin;

    float counter_Up;
    public float Frequency = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        spikesTrans = Spikes.transform;
        spikesOrigin = spikesTrans.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

            UpdateSpikes(dt);
    }

    void UpdateSpikes(float dt)
    {
        counter_Up += dt;
        transform.localPosition = new Vector3(0, 0, 0);

        if(counter_Up >= Frequency)
        {
            spikesTrans.localPosition = objectivePos;
            // The counter gains dt twice per frame while raised, so with Frequency 1 the spikes
            // are down about 1 s and up about 0.5 s.
            counter_Up += dt;

            if (counter_Up >= Frequency * 2)
            {
                counter_Up = 0;
                spikesTrans.localPosition = spikesOrigin;
            }

        }
    }
}
