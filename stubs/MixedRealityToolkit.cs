// Stand-in for the Mixed Reality Toolkit's buttons: the events the scripts listen to. Gaze, press and touch come
// from the headset; here the host raises them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Microsoft.MixedReality.Toolkit.UI
{
    public class Interactable : MonoBehaviour
    {
        public bool HasFocus { get; set; }
        public List<InteractableEvent> InteractableEvents = new();
    }

    public class InteractableEvent
    {
        public ReceiverBase Receiver;
    }

    public class ReceiverBase { }

    public class InteractableOnFocusReceiver : ReceiverBase
    {
        public UnityEvent OnFocusOn = new();
        public UnityEvent OnFocusOff = new();
    }

    public class InteractableOnPressReceiver : ReceiverBase
    {
        public UnityEvent OnPress = new();
        public UnityEvent OnRelease = new();
    }

    public class PressableButtonHoloLens2 : MonoBehaviour
    {
        public UnityEvent ButtonPressed = new();
        public UnityEvent ButtonReleased = new();
        public bool IsTouching { get; set; }
    }
}
