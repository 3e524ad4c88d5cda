/*
 * Drives the window for a mixed-reality walkthrough that has a return button and two step buttons,
 * one for gas and one for water. Init wires MRTK focus and press events to handlers and reads the
 * fields that InitView binds by name. Releasing a step button plays a sound, waits 245 ms and asks
 * the shared NormalRunSceneComponent to run its timed sequence. That component calls back into
 * SetGasHighLightState and SetWaterHighLightState to decide which step button is visible and
 * blinking. Hiding the view unhooks the same delegates, resets the images and ends the scene.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using VallezaFramework;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class NormalRun : BaseWindow
{
    /// <summary>
    /// Each image pair below (Select/NoSelect) is toggled so one of the two shows, and the
    /// ClickHint image alternates with NoSelect while a button blinks.
    /// </summary>
    GameObject _return;
    Interactable _returnInteractable;
    PressableButtonHoloLens2 _returnPressableButtonHoloLens2;
    Image _returnSelect;
    Image _returnNoSelect;
    Image _enterGasSelect;
    Image _enterGasNoSelect;
    Image _enterGasClickHint;
    GameObject _enterGas;
    Interactable _enterGasInteractable;
    PressableButtonHoloLens2 _enterGasPressableButtonHoloLens2;
    Image _enterWaterSelect;
    Image _enterWaterNoSelect;
    Image _enterWaterClickHint;
    GameObject _enterWater;
    Interactable _enterWaterInteractable;
    PressableButtonHoloLens2 _enterWaterPressableButtonHoloLens2;
    private bool feedSelected;
    private bool steamSelected;
    private bool refluxSelected;

    /// <summary>
    /// Events[0] is cast to a focus receiver and Events[1] to a press receiver, so the Return
    /// Interactable must list them in that order or the casts throw. Return is hooked through these
    /// receivers and also through its HoloLens 2 pressable button, so both routes reach the same
    /// handlers.
    /// </summary>
    public override void Init()
    {
        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOn.AddListener(OnReturnEnter);
        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOff.AddListener(OnReturnExit);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnPress.AddListener(OnReturnPressed);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnRelease.AddListener(OnReturnRelease);

        _returnPressableButtonHoloLens2.ButtonPressed.AddListener(OnReturnPressed);
        _returnPressableButtonHoloLens2.ButtonReleased.AddListener(OnReturnRelease);

        // The step buttons reuse OnReturnPressed for the press, which only plays the press sound;
        // enter, exit and release have their own handlers.
        MRTKButtonListener.AddListener(_enterGasInteractable, _enterGasPressableButtonHoloLens2,
            OnEnterGasEnter, OnEnterGasExit, OnReturnPressed, OnEnterGasRelease);
        MRTKButtonListener.AddListener(_enterWaterInteractable, _enterWaterPressableButtonHoloLens2,
            OnEnterWaterEnter, OnEnterWaterExit, OnReturnPressed, OnEnterWaterRelease);

        // Through OnInit this ends with the gas button shown and blinking and the water button
        // hidden.
        ListenerFrameComponent.Instance.normalRunSceneComponent.OnInit();
    }

    protected override void InitView()
    {
        // Return, its Interactable and its pressable button are bound under one name, as are
        // EnterGas and EnterWater with theirs.
        BindUi(ref _return, "Return");
        BindUi(ref _returnInteractable, "Return");
        BindUi(ref _returnPressableButtonHoloLens2, "Return");
        BindUi(ref _returnSelect, "ReturnSelect");
        BindUi(ref _returnNoSelect, "ReturnNoSelect");
        BindUi(ref _enterGasSelect, "EnterGasSelect");
        BindUi(ref _enterGasNoSelect, "EnterGasNoSelect");
        BindUi(ref _enterGasClickHint, "EnterGasClickHint");
        BindUi(ref _enterGas, "EnterGas");
        BindUi(ref _enterGasInteractable, "EnterGas");
        BindUi(ref _enterGasPressableButtonHoloLens2, "EnterGas");
        BindUi(ref _enterWaterSelect, "EnterWaterSelect ");
        BindUi(ref _enterWaterNoSelect, "EnterWaterNoSelect ");
        BindUi(ref _enterWaterClickHint, "EnterWaterClickHint");
        BindUi(ref _enterWater, "EnterWater");
        BindUi(ref _enterWaterInteractable, "EnterWater");
        BindUi(ref _enterWaterPressableButtonHoloLens2, "EnterWater");
    }

    protected override void InitListener()
    {
    }

    #region 右上角返回
    private void OnReturnEnter()
    {
        DisPlayObj(true, _returnSelect);
        DisPlayObj(false, _returnNoSelect);
    }

    private void OnReturnExit()
    {
        DisPlayObj(false, _returnSelect);
        DisPlayObj(true, _returnNoSelect);
    }

    private void OnReturnPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }

    /// <summary>
    /// Runs for a release from either input route.
    /// </summary>
    private async void OnReturnRelease()
    {
        // A release counts only while the button still has focus or is being touched, so letting
        // go after moving off the button does nothing.
        if (!_returnInteractable.HasFocus && !_returnPressableButtonHoloLens2.IsTouching) return;

        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        // Waits 245 ms on the Update loop in scaled time before switching to DeviceRun.
        await UniTask.Delay(245, false, PlayerLoopTiming.Update);

        HideThisView();
        ShowView(typeof(DeviceRun));
    }
    #endregion

    #region 选择甲烷
    /// <summary>
    /// StartCoroutine runs SetGasHotHighLightTask(false) up to its end at once: it stops the blink
    /// and shows NoSelect. The next line hides NoSelect again, so the net state is Select shown,
    /// hint and NoSelect hidden.
    /// </summary>
    private void OnEnterGasEnter()
    {
        DisPlayObj(false, _enterGasClickHint);
        DisPlayObj(true, _enterGasSelect);
        gasHotCoroutine = StartCoroutine(SetGasHotHighLightTask(false));
        DisPlayObj(false, _enterGasNoSelect);
    }

    /// <summary>
    /// Leaving the button restores NoSelect and restarts the blink.
    /// </summary>
    private void OnEnterGasExit()
    {
        DisPlayObj(false, _enterGasSelect);
        DisPlayObj(true, _enterGasNoSelect);
        gasHotCoroutine = StartCoroutine(SetGasHotHighLightTask(true));
    }

    private async void OnEnterGasRelease()
    {
        if (!_enterGasInteractable.HasFocus && !_enterGasPressableButtonHoloLens2.IsTouching) return;

        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(245, false, PlayerLoopTiming.Update);

        // Starts the gas sequence, whose last step enables the water button.
        ListenerFrameComponent.Instance.normalRunSceneComponent.EnterGas1();

        // The gas button is hidden after use, so it can be released only once per showing.
        DisPlayObj(false, _enterGasPressableButtonHoloLens2.gameObject);
        DisPlayObj(false, _enterGasSelect);
    }
    #endregion

    #region 选择水蒸气
    /// <summary>
    /// Same as the gas handlers, for the water button.
    /// </summary>
    private void OnEnterWaterEnter()
    {
        DisPlayObj(false, _enterWaterClickHint);
        DisPlayObj(true, _enterWaterSelect);
        waterHotCoroutine = StartCoroutine(SetWaterHotHighLightTask(false));
        DisPlayObj(false, _enterWaterNoSelect);
    }

    private void OnEnterWaterExit()
    {
        DisPlayObj(false, _enterWaterSelect);
        DisPlayObj(true, _enterWaterNoSelect);
        waterHotCoroutine = StartCoroutine(SetWaterHotHighLightTask(true));
    }

    private async void OnEnterWaterRelease()
    {
        if (!_enterWaterInteractable.HasFocus && !_enterWaterPressableButtonHoloLens2.IsTouching) return;

        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(245, false, PlayerLoopTiming.Update);

        ListenerFrameComponent.Instance.normalRunSceneComponent.EnterWater1();

        DisPlayObj(false, _enterWaterPressableButtonHoloLens2.gameObject);
        DisPlayObj(false, _enterWaterSelect.gameObject);
    }
    
    /// <summary>
    /// Resets both step buttons to the unselected look with no hint, whatever state a blink left
    /// them in.
    /// </summary>
    private void ButtonIdle()
    {
        DisPlayObj(false, _enterGasSelect);
        DisPlayObj(true, _enterGasNoSelect);
        DisPlayObj(false, _enterGasClickHint);

        DisPlayObj(false, _enterWaterSelect);
        DisPlayObj(true, _enterWaterNoSelect);
        DisPlayObj(false, _enterWaterClickHint);
    }
    #endregion

    /// <summary>
    /// Removes exactly the delegates Init added, so showing the view again does not stack duplicate
    /// listeners.
    /// </summary>
    public override void OnViewHide()
    {
        base.OnViewHide();

        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOn.RemoveListener(OnReturnEnter);
        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOff.RemoveListener(OnReturnExit);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnPress.RemoveListener(OnReturnPressed);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnRelease.RemoveListener(OnReturnRelease);

        _returnPressableButtonHoloLens2.ButtonPressed.RemoveListener(OnReturnPressed);
        _returnPressableButtonHoloLens2.ButtonReleased.RemoveListener(OnReturnRelease);

        MRTKButtonListener.RemoveListener(_enterGasInteractable, _enterGasPressableButtonHoloLens2,
            OnEnterGasEnter, OnEnterGasExit, OnReturnPressed, OnEnterGasRelease);
        MRTKButtonListener.RemoveListener(_enterWaterInteractable, _enterWaterPressableButtonHoloLens2,
            OnEnterWaterEnter, OnEnterWaterExit, OnReturnPressed, OnEnterWaterRelease);

        ButtonIdle();

        // Ends the scene: hides step entities, restores model B and deletes pending sequence
        // tasks.
        ListenerFrameComponent.Instance.normalRunSceneComponent.OnEnd();
    }


    #region 实时高亮
    /// <summary>
    /// Hold the running blink coroutines so the next start can stop the previous one.
    /// </summary>
    private Coroutine waterHotCoroutine;
    private Coroutine gasHotCoroutine;

    /// <summary>
    /// 开始所有实时高亮
    /// </summary>
    private void StartSs()
    {
        waterHotCoroutine = StartCoroutine(SetWaterHotHighLightTask(true));
        gasHotCoroutine = StartCoroutine(SetGasHotHighLightTask(true));
    }

    /// <summary>
    /// StopCoroutine runs inside StartCoroutine before the caller reassigns the field, so it stops
    /// the old blink. With isOn, hint and NoSelect swap every 0.25 s (a 0.5 s cycle) until stopped.
    /// Otherwise it returns without yielding, leaving NoSelect on.
    /// </summary>
    private IEnumerator SetWaterHotHighLightTask(bool isOn)
    {
        if (waterHotCoroutine != null) StopCoroutine(waterHotCoroutine);

        if (isOn)
        {
            while (true)
            {
                DisPlayObj(false, _enterWaterClickHint);
                DisPlayObj(true, _enterWaterNoSelect);
                yield return new WaitForSeconds(0.25f);

                DisPlayObj(true, _enterWaterClickHint);
                DisPlayObj(false, _enterWaterNoSelect);
                yield return new WaitForSeconds(0.25f);
            }
        }
        else
        {
            DisPlayObj(false, _enterWaterClickHint);
            DisPlayObj(true, _enterWaterNoSelect);
        }
    }

    /// <summary>
    /// Gas counterpart of SetWaterHotHighLightTask, with the same stop, blink and steady behaviour.
    /// </summary>
    private IEnumerator SetGasHotHighLightTask(bool isOn)
    {
        if (gasHotCoroutine != null) StopCoroutine(gasHotCoroutine);

        if (isOn)
        {
            while (true)
            {
                DisPlayObj(false, _enterGasClickHint);
                DisPlayObj(true, _enterGasNoSelect);
                yield return new WaitForSeconds(0.25f);

                DisPlayObj(true, _enterGasClickHint);
                DisPlayObj(false, _enterGasNoSelect);
                yield return new WaitForSeconds(0.25f);
            }
        }
        else
        {
            DisPlayObj(false, _enterGasClickHint);
            DisPlayObj(true, _enterGasNoSelect);
        }
    }

    /// <summary>
    /// With true: water button hidden, gas button shown and blinking. With false: gas blink stopped
    /// and gas button hidden. Either way it then calls SetWaterHighLightState(false), so the water
    /// button ends hidden with NoSelect steady.
    /// </summary>
    [AddListenerEvent]
    public void SetGasHighLightState(bool isOn)
    {
        if (isOn)
        {
            DisPlayObj(false, _enterWaterPressableButtonHoloLens2.gameObject);
            DisPlayObj(true, _enterGasPressableButtonHoloLens2.gameObject);
        }

        gasHotCoroutine = StartCoroutine(SetGasHotHighLightTask(isOn));
        DisPlayObj(isOn, _enterGasPressableButtonHoloLens2.gameObject);
        SetWaterHighLightState(false);
    }

    /// <summary>
    /// With true, the water button is shown and blinks. With false, it is hidden and left with
    /// NoSelect showing.
    /// </summary>
    [AddListenerEvent]
    public void SetWaterHighLightState(bool isOn)
    {
        waterHotCoroutine = StartCoroutine(SetWaterHotHighLightTask(isOn));
        DisPlayObj(isOn, _enterWaterPressableButtonHoloLens2.gameObject);
        SetGasHotHighLightTask(false);
    }
    #endregion

}
