// Stand-in for FMOD for Unity's [EventRef] marker on event path fields.
using System;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
