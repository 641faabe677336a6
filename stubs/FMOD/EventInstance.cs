// Stand-in for FMOD Studio's EventInstance handle: keeps whether the event plays and its pitch (no sound).
namespace FMOD.Studio
{
    public struct EventInstance
    {
        internal sealed class State
        {
            public bool Playing;
            public float Pitch = 1f;
        }

        internal State state;

        internal bool Playing => isValid() && state.Playing;

        public bool isValid() => state != null;

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.Playing = true;
            FMODUnity.RuntimeManager.Playing.Add(state);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.Playing = false;
            FMODUnity.RuntimeManager.Playing.Remove(state);
            return RESULT.OK;
        }

        // FMOD frees a released instance once it has stopped; the stand-in holds nothing to free.
        public RESULT release() => isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public RESULT setPitch(float pitch)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.Pitch = pitch;
            return RESULT.OK;
        }
    }
}
