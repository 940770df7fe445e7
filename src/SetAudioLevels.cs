using UnityEngine;
using UnityEngine.Audio;

public class SetAudioLevels : MonoBehaviour
{
    // Reference to Audio Mixer
    public AudioMixer mainMixer;

    // Function to set Music Volume (to be called from the slider)
    public void SetMusicLevel(float musicLvl)
    {
        // SetFloat works only if the mixer exposes a parameter with exactly this name.
        mainMixer.SetFloat("musicVol", musicLvl);
    }

    // Function to set SFX Volume (to be called from the slider)
    public void SetSfxLevel(float sfxLevel)
    {
        mainMixer.SetFloat("sfxVol", sfxLevel);
    }

}
