// Stand-in for FMOD for Unity's StudioEventEmitter: plays its Event as an EventInstance that keeps its playing state.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";

        private EventInstance instance;

        public EventInstance EventInstance => instance;

        /// <summary>Starts the current instance; forced, a one-shot or a first play starts a new instance of Event in its place.
        /// Callers name the flag either way.</summary>
        public void Play(bool force = false, bool isOneShot = false)
        {
            if (string.IsNullOrEmpty(Event)) return;
            if (force || isOneShot || !instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance = RuntimeManager.CreateInstance(Event);
            }
            instance.start();
        }

        public void Stop()
        {
            instance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public bool IsPlaying() => instance.Playing;
    }
}
