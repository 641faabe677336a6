// Stand-in for FMOD Studio's Bus handle: a handle onto the volume kept per bus path (no sound).
namespace FMOD.Studio
{
    public struct Bus
    {
        internal sealed class State
        {
            public float Volume = 1f;
        }

        internal State state;

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = state == null ? 0f : state.Volume;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // Events are not routed to buses here, so any bus stops every playing event.
        public RESULT stopAllEvents(STOP_MODE mode)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            FMODUnity.RuntimeManager.StopAll();
            return RESULT.OK;
        }
    }
}
