// Stand-in for FMOD's RESULT codes returned by the low-level and Studio calls.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }
}
