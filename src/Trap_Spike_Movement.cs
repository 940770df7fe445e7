/*
 * Spike trap with two modes. Automatic mode cycles on a timer; otherwise the player's entry starts
 * one cycle that raises the spikes after timeToAppear, holds them 2 s, then lowers them.
 */
using UnityEngine;

public class Trap_Spike_Movement : MonoBehaviour
{
    public GameObject Spikes;

    public bool isAutomatic;

    Transform spikesTrans;

    Vector3 objectivePos = new Vector3(0, 0.5f, -0.293844f);
    Vector3 spikesOrigin;

    bool count;

    float counter_Up;
    float counter_Down;
    public float delay;
    public float timeToAppear = 1.0f;
    public float frequency = 1.0f;

    void Start()
    {
        spikesTrans = Spikes.transform;
        spikesOrigin = spikesTrans.localPosition;
        // Starting the counter at delay shortens only the first wait in either mode: with delay
        // 0.5 and frequency 1, the first rise comes at 0.5 s.
        counter_Up = delay;
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;

        if (isAutomatic == true)
        {
            UpdateSpikesAuto(dt);
        }

        else if (count == true)
        {
            UpdateSpikes(dt);
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            count = true;          
        }
    }

    void UpdateSpikes(float dt)
    {
        counter_Up += dt;
        // Each active frame puts this object back at the parent's origin, so the 0.625 lift below
        // remains only while idle.
        transform.localPosition = new Vector3(0, 0, 0);

        if(counter_Up >= timeToAppear)
        {
            spikesTrans.localPosition = objectivePos;
            counter_Down+= dt;

            if (counter_Down >= 2)
            {
                transform.localPosition = new Vector3 (0, .625f, 0);
                counter_Down = 0;
                counter_Up = 0f;
                // Clearing count stops updates until the player enters again.
                count = false;
                spikesTrans.localPosition = spikesOrigin;
            }
        }
    }

    void UpdateSpikesAuto(float dt)
    {
        counter_Up += dt;
        transform.localPosition = new Vector3(0, 0, 0);

        if (counter_Up >= frequency)
        {
            spikesTrans.localPosition = objectivePos;
            // The counter advances twice per frame while raised, so the spikes stay up about half
            // of frequency.
            counter_Up += dt;

            if (counter_Up >= frequency * 2)
            {
                counter_Up = 0;
                spikesTrans.localPosition = spikesOrigin;
            }

        }
    }
}
