/*
 * Checks the slime's idle life in jar 0: the squash animation, its speed, eyelid blinking, and
 * pupils that follow the pointer. Each check samples one frame per Run(0) and compares against the
 * exact values the parts return to.
 */
using _Project.Scripts.Slime;
using UnityEngine;
using Xunit;

public class SlimeLifeTests : GameTest
{
    SlimeForm Form => Jar(0).GetComponent<SlimeJar>().Form;

    [Fact]
    public void IdleAnimationSquashesAndComesBackUntilPaused()
    {
        Run(0.1f);
        var form = Form.transform;
        float lowest = 1f;
        bool cameBack = false;
        for (int frame = 0; frame < 180; frame++)
        {
            Run(0);
            lowest = Mathf.Min(lowest, form.localScale.y);
            // Once the scale has dipped below 0.92, it must later come back to exactly one.
            cameBack |= lowest < 0.92f && form.localScale == Vector3.one;
        }
        Assert.True(lowest < 0.92f && cameBack, $"lowest {lowest}, came back {cameBack}");

        Run(0.3f);
        Form.GetComponent<SlimeIdleAnimation>().PauseAnimation();
        // Pausing freezes the scale wherever it is.
        Vector3 held = form.localScale;
        Run(1f);
        Assert.Equal(held, form.localScale);
    }

    [Fact]
    public void BreathingRunsAtTheSpeedSetLater()
    {
        Run(1f);
        var form = Form.transform;
        Form.GetComponent<SlimeIdleAnimation>().SetSpeed(2f);
        var starts = new System.Collections.Generic.List<float>();
        bool atRest = false;
        for (int frame = 0; frame < 240; frame++)
        {
            Run(0);
            // A breath starts on the frame the scale leaves exactly one; at speed 2 the gap
            // between the second and third starts is about 0.9 s.
            if (atRest && form.localScale.y < 1f) starts.Add(Time.time);
            atRest = form.localScale == Vector3.one;
        }
        Assert.Equal(0.9f, starts[2] - starts[1], 1);
    }

    [Fact]
    public void EyelidsBlinkStayClosedOnRequestAndMoveToTheNewState()
    {
        Run(0.1f);
        var blink = Part<EyeBlinkController>(Form.gameObject, "Eyelids");
        var lids = blink.transform;
        Vector3 open = new Vector3(0, 0.25f, 0);
        Assert.Equal(open, lids.localPosition);
        bool closed = false, reopened = false;
        // Runs up to six seconds of frames, stopping once the lids have shut to zero and come back
        // to open.
        for (int frame = 0; frame < 60 * 6 && !reopened; frame++)
        {
            Run(0);
            closed |= lids.localPosition == Vector3.zero;
            reopened = closed && lids.localPosition == open;
        }
        Assert.True(reopened, $"closed {closed}, reopened {reopened}");

        blink.SetMode(EyeBlinkController.BlinkMode.AlwaysClosed);
        Run(2f);
        Assert.Equal(Vector3.zero, lids.localPosition);
        // Setting a state index moves the lids at once, with no frame run; index 1 gives -0.05
        // while always closed and 0.15 in normal mode.
        blink.SetStateIndex(1);
        Assert.Equal(new Vector3(0, -0.05f, 0), lids.localPosition);
        blink.SetMode(EyeBlinkController.BlinkMode.Normal);
        blink.SetStateIndex(1);
        Assert.Equal(new Vector3(0, 0.15f, 0), lids.localPosition);
    }

    [Fact]
    public void PupilsFollowThePointer()
    {
        Run(0.1f);
        var pupil = Part<Transform>(Form.gameObject, "Left Pupil");
        Point(-1, 0.2f);
        Run(0.5f);
        // A pointer to the right of the jar (x = -1 against its -6) moves the pupil right, and one
        // to the left (x = -8) moves it left.
        Assert.True(pupil.localPosition.x > 0.2f, $"pupil at {pupil.localPosition}");
        Point(-8, 0.2f);
        Run(0.5f);
        Assert.True(pupil.localPosition.x < -0.6f, $"pupil at {pupil.localPosition}");
    }
}
