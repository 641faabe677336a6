// Stand-in for FMOD for Unity's RuntimeManager: buses by path and event instances, no sound.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        // Bus paths are matched without case ("Bus:/" and "bus:/" are the master bus).
        private static readonly Dictionary<string, Bus.State> buses = new Dictionary<string, Bus.State>(StringComparer.OrdinalIgnoreCase);

        internal static readonly HashSet<EventInstance.State> Playing = new HashSet<EventInstance.State>();

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out Bus.State s))
            {
                s = new Bus.State();
                buses[path] = s;
            }
            return new Bus { state = s };
        }

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance { state = new EventInstance.State() };
        }

        // One-shots play out on their own and are released at once, so nothing is kept.
        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
        }

        internal static void StopAll()
        {
            foreach (EventInstance.State s in Playing)
            {
                s.Playing = false;
            }
            Playing.Clear();
        }
    }
}
