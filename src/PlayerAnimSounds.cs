/*
 * Starts the hydraulic clip after stopping any current clip, or stops the clip. Both methods go
 * through AudioManager.instance.
 */
using UnityEngine;

public class PlayerAnimSounds : MonoBehaviour
{

    public void PlayTowSound()
    {
        AudioManager.instance.StopSoundClip();
        AudioManager.instance.PlaySoundClip("hydraulic",true);
    }

    public void StopTowSound()
    {
        AudioManager.instance.StopSoundClip();
    }
}
