using System;

namespace VallezaFramework
{
    /// <summary>Marks the methods that other components call through ListenerFrameComponent.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AddListenerEventAttribute : Attribute { }
}
