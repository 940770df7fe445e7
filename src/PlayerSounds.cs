using UnityEngine;

/// <summary>
/// Plays a random clip once each time the player passes from above height 2.5 to below it.
/// </summary>
public class PlayerSounds : MonoBehaviour
{
    public AudioClip[] defaultAudio;

    AudioSource playerAudio;

    bool canPlay;

    // Start is called before the first frame update
    void Start()
    {
        playerAudio = GetComponent<AudioSource>();
        // defaultAudio needs at least two clips.
        playerAudio.clip = defaultAudio[1];
    }

    // Update is called once per frame
    void Update()
    {
        int r = Random.Range(0, defaultAudio.Length);

        if (transform.position.y > 2.5f)
        {
            canPlay = true;
        }

        // canPlay is set again only after rising above 2.5, so each descent plays one clip.
        if(transform.position.y < 2.5f && canPlay == true)
        {
            playerAudio.clip = defaultAudio[r];
            playerAudio.Play();
            canPlay = false;
        }
    }
}
