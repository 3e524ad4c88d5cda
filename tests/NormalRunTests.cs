/*
 * Tests of the NormalRun view, driven through Host and Engine. The constructor reloads the scene
 * through Host.Load, so each test starts clean even though Host and Engine keep static state. Each
 * test raises named input events on buttons with Host.Raise and advances simulated time with
 * Engine.Play. It then checks which objects are active, the state an Animator reports and how
 * often an AudioSource played. Times in the asserts add up across Engine.Play calls within one
 * test.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so all the tests stay in this one class and run one at a time.
public class NormalRunTests
{
    /// <summary>
    /// Runs before every test; without it, objects shown and timers started by one test would carry
    /// over into the next.
    /// </summary>
    public NormalRunTests() => Host.Load();

    static bool Shown(string name) => Host.Find(name).gameObject.activeSelf;
    static string State(string animator) => Host.Find(animator).GetComponent<Animator>().PlayedState;
    static int Plays(string sound) => Host.Find(sound).GetComponent<AudioSource>().PlayCount;

    /// <summary>
    /// The word picks the event (focus, unfocus, press, release, touch, untouch) and the button
    /// names the object it is raised on.
    /// </summary>
    static void Input(string word, string button) => Host.Raise(word, button);

    [Fact]
    public void OpeningShowsModelAAndABlinkingGasButton()
    {
        Assert.True(Shown("TypeOfModelA") && Shown("ghc-2024-MR_effec") && Shown("EnterGas"));
        Assert.False(Shown("TypeOfModelB") || Shown("TypeOfModelBTarget") || Shown("EnterWater"));
        // The hint blinks on a 0.25 s period: it is shown after 0.25 s and hidden again after 0.5
        // s.
        Engine.Play(0.25f);
        Assert.True(Shown("EnterGasClickHint") && !Shown("EnterGasNoSelect"));
        Engine.Play(0.25f);
        Assert.True(!Shown("EnterGasClickHint") && Shown("EnterGasNoSelect"));
    }

    [Fact]
    public void ReturnPlaysItsSoundsAndGoesBackToDeviceRunAfter245Ms()
    {
        Input("focus", "Return");
        Assert.True(Shown("ReturnSelect") && !Shown("ReturnNoSelect"));
        Input("press", "Return");
        Input("release", "Return");
        Assert.Equal((1, 1), (Plays("ButtonPressAudio"), Plays("ButtonUnpressAudio")));
        // At 0.2 s the switch has not happened; at 0.25 s it has, so the 245 ms delay falls
        // between the two checks.
        Engine.Play(0.2f);
        Assert.True(Shown("NormalRun") && !Shown("DeviceRun"));
        Engine.Play(0.05f);
        Assert.True(!Shown("NormalRun") && Shown("DeviceRun"));
        Assert.True(!Shown("TypeOfModelA") && Shown("TypeOfModelB"));
    }

    [Fact]
    public void GasFeedRunsItsStepsAndOffersSteamAt9Point5Seconds()
    {
        Input("focus", "EnterGas");
        Input("release", "EnterGas");
        // Cumulative checkpoints are 0.25, 2.15/2.35 (tx5), 3.55 (tx6), 6.65 (tx7), 8.35 (tx8) and
        // 9.65/9.85 (EnterWater).
        Engine.Play(0.25f);
        Assert.True(!Shown("EnterGas") && Shown("tx4") && Shown("tx10_1") && Shown("tx10_2"));
        Engine.Play(1.9f);
        Assert.False(Shown("tx5"));
        Engine.Play(0.2f);
        Assert.True(Shown("tx5") && !Shown("tx6"));
        Engine.Play(1.2f);
        Assert.True(Shown("tx6") && Shown("tx10_3") && Shown("tx10_3 (4)"));
        Assert.Equal("3 3", State("tx6_1"));
        Engine.Play(3.1f);
        Assert.True(Shown("tx7") && !Shown("tx8"));
        Engine.Play(1.7f);
        Assert.True(Shown("tx8") && Shown("tx10_4") && Shown("tx10_2 (1)"));
        Engine.Play(1.3f);
        Assert.False(Shown("EnterWater"));
        Engine.Play(0.2f);
        Assert.True(Shown("EnterWater"));
        Engine.Play(0.25f);
        Assert.True(Shown("EnterWaterClickHint"));
    }

    [Fact]
    public void SteamFeedRunsItsSteps()
    {
        Input("focus", "EnterGas");
        Input("release", "EnterGas");
        // Ten seconds passes the 9.85 s point at which EnterWater is known to be shown.
        Engine.Play(10);
        Input("focus", "EnterWater");
        // The touch and untouch pair releases the button here, with gaze focus also held.
        Input("touch", "EnterWater");
        Input("untouch", "EnterWater");
        Engine.Play(0.25f);
        Assert.True(!Shown("EnterWater") && Shown("tx1") && Shown("tx11_1 (2)") && !Shown("tx2"));
        Assert.Equal("3 1", State("tx1_1"));
        Engine.Play(2);
        Assert.True(Shown("tx2") && Shown("tx2_1") && !Shown("tx3"));
        Assert.Equal("1", State("tx2_1"));
        Engine.Play(6.2f);
        Assert.True(Shown("tx3") && Shown("tx11_1"));
        Assert.Equal("3", State("tx3_1"));
    }

    [Fact]
    public void LeavingMidSequenceDropsPendingStepsAndShowingAgainWiresOnce()
    {
        Input("focus", "EnterGas");
        Input("release", "EnterGas");
        Engine.Play(3);
        Input("focus", "Return");
        Input("release", "Return");
        Engine.Play(0.25f);
        Assert.True(!Shown("tx5") && Shown("TypeOfModelB"));
        Assert.True(!Shown("EnterGasSelect") && Shown("EnterGasNoSelect") && !Shown("EnterGasClickHint"));
        Engine.Play(10);
        Assert.False(Shown("tx6") || Shown("tx7") || Shown("tx8") || Shown("EnterWater"));

        // Showing the view again must not add a second set of handlers. Each press below then
        // plays the sound once, for a count of 2 rather than 4.
        Host.Find("DeviceRun").GetComponent<DeviceRun>().ShowView(typeof(NormalRun));
        Input("press", "Return");
        Input("press", "EnterGas");
        Assert.Equal(2, Plays("ButtonPressAudio"));
    }

    [Fact]
    public void ReleaseAfterGazeAndFingerHaveLeftDoesNothing()
    {
        // Both buttons get the same sequence: gaze leaves before the release, and no touch was
        // ever raised.
        foreach (var button in new[] { "Return", "EnterGas" })
        {
            Input("focus", button);
            Input("press", button);
            Input("unfocus", button);
            Input("release", button);
        }
        Engine.Play(0.5f);
        Assert.Equal(0, Plays("ButtonUnpressAudio"));
        Assert.True(Shown("NormalRun") && Shown("EnterGas") && !Shown("tx4"));
    }

    [Fact]
    public void ReleaseByTouchAloneCounts()
    {
        // There is no focus event here, so the touch and untouch pair alone has to count as a
        // click.
        Input("touch", "EnterGas");
        Input("untouch", "EnterGas");
        Engine.Play(0.25f);
        Assert.True(Shown("tx4"));
    }

    [Fact]
    public void HoverStopsTheBlinkingAndLeavingRestoresThePlainLookAndRestartsIt()
    {
        Input("focus", "EnterGas");
        // One second of hover spans several blink periods, and the hint must still stay hidden.
        Engine.Play(1);
        Assert.True(Shown("EnterGasSelect") && !Shown("EnterGasClickHint"));
        Input("unfocus", "EnterGas");
        Assert.True(!Shown("EnterGasSelect") && Shown("EnterGasNoSelect"));
        Engine.Play(0.25f);
        Assert.True(Shown("EnterGasClickHint"));
    }
}
