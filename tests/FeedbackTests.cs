using UnityEngine;
using Xunit;

public class FeedbackTests : GameTest
{
    [Fact]
    public void HotJarShakesMoreOftenThanColdOne()
    {
        Run(0.1f);
        Heat(1).SetTemperature(1f);
        int coldAtRest = 0, hotAtRest = 0;
        for (int frame = 0; frame < 180; frame++)
        {
            Run(0);
            if (Jar(0).transform.localPosition == Vector3.zero) coldAtRest++;
            if (Jar(1).transform.localPosition == Vector3.zero) hotAtRest++;
        }
        Assert.True(coldAtRest > 60 && hotAtRest < 20, $"cold jar at rest {coldAtRest} frames, hot jar {hotAtRest}");
    }
}
