// Stand-in for the Unity engine's script attributes: SerializeField, which the stand-in's
// Instantiate and JsonUtility read, and the stand-in's own PlaceholderComponent marker.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// Stand-in only: marks a component class as part of the engine/UI stand-in (e.g. the NGUI
    /// widgets), so placeholder objects add a blank one on GetComponent and blank-wire fields of it.
    /// Types in a UnityEngine* namespace count without it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PlaceholderComponentAttribute : Attribute { }
}
