/*
 * Drives a looping engine sound: OnValidate finds the AudioSource and sets it to loop, Play and
 * Stop change it only when its playing state differs, and SetSoundPitch maps an input onto a
 * clamped pitch range.
 */
using UnityEngine;

namespace Dordevel.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class EngineAudioController : MonoBehaviour
    {
        [Header("General Settings")]
        [SerializeField] private AudioSource engineAudioSource;

        [Header("Audio Settings")]
        [SerializeField] private float minPitchValue = 1f;
        [SerializeField] private float maxPitchValue = 2f;

        private void OnValidate()
        {
            if (engineAudioSource == null)
            {
                engineAudioSource = GetComponent<AudioSource>();
            }

            if (engineAudioSource != null)
            {
                engineAudioSource.loop = true;
            }
            else
            {
                Debug.LogErrorFormat("EngineAudioSource is null on {0}", name);
            }
        }

        public void Play()
        {
            if (!engineAudioSource.isPlaying)
            {
                engineAudioSource?.Play();
            }
        }

        public void Stop()
        {
            if (engineAudioSource.isPlaying)
            {
                engineAudioSource?.Stop();
            }
        }

        public void SetSoundPitch(float aNewValue)
        {
            // The input is an offset added to the minimum and then clamped; with the defaults 1
            // and 2, an input of 0.5 gives pitch 1.5, 3 gives 2, and -1 gives 1.
            aNewValue = Mathf.Clamp(minPitchValue + aNewValue, minPitchValue, maxPitchValue);
            engineAudioSource.pitch = aNewValue;
        }
    }
}
