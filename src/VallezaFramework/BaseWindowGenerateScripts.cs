using UnityEngine;

namespace VallezaFramework
{
    /// <summary>The editor-side companion that every view requires; it does nothing while the game runs.</summary>
    public class BaseWindowGenerateScripts : MonoBehaviour { }
}
