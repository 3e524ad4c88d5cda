/*
 * Attaches or detaches one set of four button handlers across the two event sources of an MRTK
 * button. AddListener and RemoveListener share Wire and differ only in the operation passed in, so
 * a removal undoes exactly the pairs an earlier add made, provided the same delegate instances are
 * passed. The pressed and released handlers each go to two events, the Interactable press receiver
 * and the HoloLens 2 pressable, so both a press and a touch reach the same handler.
 */
using System;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine.Events;

namespace VallezaFramework
{
    /// <summary>
    /// Wires a button's hover, press and release handlers to both its Interactable events (focus receiver at
    /// events[0], press receiver at events[1]) and its HoloLens 2 pressable button.
    /// </summary>
    public static class MRTKButtonListener
    {
        public static void AddListener(Interactable interactable, PressableButtonHoloLens2 pressable,
            UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
            => Wire((e, call) => e.AddListener(call), interactable, pressable, enter, exit, pressed, released);

        public static void RemoveListener(Interactable interactable, PressableButtonHoloLens2 pressable,
            UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
            => Wire((e, call) => e.RemoveListener(call), interactable, pressable, enter, exit, pressed, released);

        private static void Wire(Action<UnityEvent, UnityAction> wire, Interactable interactable, PressableButtonHoloLens2 pressable,
            UnityAction enter, UnityAction exit, UnityAction pressed, UnityAction released)
        {
            // The casts depend on the focus receiver sitting at index 0 and the press receiver at
            // index 1. Any other receiver type in either slot throws InvalidCastException before
            // anything is wired.
            var focus = (InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver;
            var press = (InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver;
            wire(focus.OnFocusOn, enter);
            wire(focus.OnFocusOff, exit);
            wire(press.OnPress, pressed);
            wire(press.OnRelease, released);
            wire(pressable.ButtonPressed, pressed);
            wire(pressable.ButtonReleased, released);
        }
    }
}
