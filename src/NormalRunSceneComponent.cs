/*
 * Runs the scene side of the normal-run window. OnInit swaps model B out for model A and the
 * effect entity, then sets the window's buttons. EnterGas1 and EnterWater1 reveal step entities,
 * start animations and schedule later steps as named tasks. OnEnd hides them, restores model B and
 * deletes those tasks by name. The window reaches these methods through the shared
 * ListenerFrameComponent, and EnterGas1's last step calls back into the window.
 */
using System;
using Cysharp.Threading.Tasks;
using VallezaFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Object = System.Object;

public class NormalRunSceneComponent:SceneComponent
{
    /// <summary>
    /// Looked up by entity name once in StartComponent.
    /// </summary>
    private Transform tx4;
    private Transform tx10_1;
    private Transform tx10_2;
    public override void StartComponent()
    {
        tx4 = this.GetEntity<Transform>("tx4");
        tx10_1 = this.GetEntity<Transform>("tx10_1");
        tx10_2 = this.GetEntity<Transform>("tx10_2");
    }

    /// <summary>
    /// 场景初始化
    /// </summary>
    [AddListenerEvent]
    public async void OnInit()
    { 
        DisplayEntity(false,"TypeOfModelBTarget","TypeOfModelB");
        DisplayEntity(true,"ghc-2024-MR_effec","TypeOfModelA");
        // Leaves gas as the only selectable step.
        ListenerFrameComponent.Instance.normalRun.SetGasHighLightState(true);
        ListenerFrameComponent.Instance.normalRun.SetWaterHighLightState(false);
    }

    [AddListenerEvent]
    public void EnterGas1()
    {
        DisplayEntity(true,"tx4", "tx10_1", "tx10_2");
        // Each later step is a named task so OnEnd can delete it; the second argument, rising from
        // 2 to 9.5, staggers the steps.
        AddTask("EnterGas2", 2, 1, null, null, () => { DisplayEntity(true,"tx5"); });
        AddTask("EnterGas3", 3.2f, 1, null, null,() =>
        {
            DisplayEntity(true,"tx6", "tx10_3", "tx10_3 (1)", "tx10_3 (2)", "tx10_3 (3)", "tx10_3 (4)");
            GetEntity<Animator>("tx6_1").Play("3 3");
        }); 
        AddTask("EnterGas4", 6.3f, 1, null, null, () => { DisplayEntity(true,"tx7"); });
        AddTask("EnterGas5", 8, 1, null, null, () => { DisplayEntity(true,"tx8", "tx10_4", "tx10_2 (1)"); });
        // Final gas step: shows the water button and starts its blink, so water becomes selectable
        // only after the gas sequence.
        AddTask("EnterGas6", 9.5f, 1, null, null, () => { ListenerFrameComponent.Instance.normalRun.SetWaterHighLightState(true); });
    }

    [AddListenerEvent]
    public void EnterWater1()
    {
        DisplayEntity(true,"tx1", "tx11_1 (2)");
        GetEntity<Animator>("tx1_1").Play("3 1");
        // Water steps follow the same named-task pattern, at 2 and 8.2.
        AddTask("EnterWater2", 2, 1, null, null, () =>
        {
            DisplayEntity(true,"tx2", "tx2_1");
            GetEntity<Animator>("tx2_1").Play("1");
        });
        AddTask("EnterWater3", 8.2f, 1, null, null,
            () =>
            {
                DisplayEntity(true,"tx3", "tx11_1");
                GetEntity<Animator>("tx3_1").Play("3");
            });
    }

    public override void EndComponent()
    {
    }

    [AddListenerEvent]
    public void OnEnd()
    {
        // Hides model A and the step entities that both sequences reveal.
        DisplayEntity(false,
            "TypeOfModelA",
            "TypeOfModelBTarget",
            "tx1",
            "tx2",
            "tx3",
            "tx4",
            "tx5",
            "tx6",
            "tx7",
            "tx8",
            "tx9",
            "tx10_1",
            "tx10_2",
            "tx10_3",
            "tx10_4",
            "tx10_3 (1)",
            "tx10_3 (2)",
            "tx10_2 (1)",
            "tx10_3 (3)",
            "tx10_3 (4)",
            "tx11_1",
            "tx11_1 (2)",
            "tx10_4",
            "tx10_2 (1)"
        );
        DisplayEntity(true,"TypeOfModelB");

        // Deleting the pending tasks by name stops steps still scheduled when the view hides from
        // appearing later.
        DeleteTask("EnterGas2");
        DeleteTask("EnterGas3");
        DeleteTask("EnterGas4");
        DeleteTask("EnterGas5");
        DeleteTask("EnterGas6");
        DeleteTask("EnterWater2");
        DeleteTask("EnterWater3");
    }
}
