using UnityEngine;

/// <summary>
/// The start of the step: holds the view and the scene components under its object, for the others to reach
/// through Instance, and opens the NormalRun view.
/// </summary>
public class ListenerFrameComponent : MonoBehaviour
{
    public static ListenerFrameComponent Instance;
    public NormalRun normalRun;
    public NormalRunSceneComponent normalRunSceneComponent;
    public ButtonAudioSceneComponent buttonAudioSceneComponent;

    private void Awake()
    {
        Instance = this;
        normalRun = GetComponentInChildren<NormalRun>(true);
        normalRunSceneComponent = GetComponentInChildren<NormalRunSceneComponent>(true);
        buttonAudioSceneComponent = GetComponentInChildren<ButtonAudioSceneComponent>(true);
    }

    private void Start()
    {
        normalRun.ShowThisView();
    }
}
