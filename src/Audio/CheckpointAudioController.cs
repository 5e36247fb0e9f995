/*
 * Plays this object's AudioSource each time the CheckpointManager on the same GameObject raises
 * CheckpointPassed, subscribing in Awake, while OnValidate keeps the object at the world origin.
 */
using Dordevel.InGameEnvironments;
using UnityEngine;

namespace Dordevel.Audio
{
    [RequireComponent(typeof(CheckpointManager))]
    [RequireComponent(typeof(AudioSource))]
    public class CheckpointAudioController : MonoBehaviour
    {
        private CheckpointManager checkpointManager;
        private AudioSource audioSource;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            checkpointManager = GetComponent<CheckpointManager>();
            checkpointManager.CheckpointPassed += PlaySoundEventHandler;
        }

        private void OnValidate()
        {
            // OnValidate runs in the editor when the component loads or a value changes, so any
            // inspector move is reset to (0,0,0).
            transform.position = Vector3.zero;
        }

        private void PlaySoundEventHandler(object aSender) => audioSource?.Play();
    }
}
