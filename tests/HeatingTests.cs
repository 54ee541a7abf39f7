/*
 * Checks how a jar's TemperatureController warms, cools and overheats. Hovering over jar 0 at x =
 * -6 keeps it heating, and SetTemperature sets the target. Staying in the top band starts a
 * warning countdown that ends in an overheat unless the temperature drops out of the band first.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class HeatingTests : GameTest
{
    [Fact]
    public void HoveredJarHeldAtTheTopBandCountsDownAndOverheats()
    {
        Run(0.1f);
        Point(-6, 0);
        Heat(0).SetTemperature(0.9f);
        Run(0.5f);
        var countdown = Part<TMP_Text>(Jar(0), "Countdown");
        Assert.True(Heat(0).IsInOverheatWarning);
        // After half a second in the top band, the countdown text begins with the warning label
        // followed by 2.
        Assert.StartsWith("ПЕРЕГРЕВ 2.", countdown.text);
        Run(5f);
        Assert.True(Heat(0).IsOverheatTriggered);
        Assert.False(Heat(0).IsInOverheatWarning);

        // Resetting clears the overheat flag and hides the countdown.
        Heat(0).ResetOverheat();
        Assert.False(Heat(0).IsOverheatTriggered);
        Assert.False(countdown.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WarningIsCancelledWhenTheTemperatureDropsBelowTheTopBand()
    {
        Run(0.1f);
        Heat(0).SetTemperature(0.9f);
        Run(0.5f);
        Assert.True(Heat(0).IsInOverheatWarning);
        Heat(0).SetTemperature(0.5f);
        Run(0.5f);
        Assert.False(Heat(0).IsInOverheatWarning);
        Assert.False(Part<TMP_Text>(Jar(0), "Countdown").gameObject.activeInHierarchy);
        Run(6f);
        Assert.False(Heat(0).IsOverheatTriggered);
    }

    [Fact]
    public void HoveredJarWarmsAndCoolsOnlyAfterTheDelayOnceLeft()
    {
        Run(0.1f);
        Point(-6, 0);
        Run(2f);
        float warm = Heat(0).CurrentTemperature;
        Assert.True(warm > 0.1f, $"warmed to {warm}");
        Point(0, 3);
        float left = Heat(0).CurrentTemperature;
        // For 0.8 s after the pointer leaves, the temperature must not change at all; within the
        // next second it must fall.
        Run(0.8f);
        Assert.Equal(left, Heat(0).CurrentTemperature);
        Run(1f);
        Assert.True(Heat(0).CurrentTemperature < left);
        Assert.Equal(0f, Heat(1).CurrentTemperature);
    }

    [Fact]
    public void HoveredJarKeepsWarmingAfterThePointerSlipsOffAndBackWithinATick()
    {
        Run(0.1f);
        Point(-6, 0);
        for (int phase = 0; phase < 6; phase++)
        {
            float before = Heat(0).CurrentTemperature;
            // The pointer is moved directly, for exactly one frame, off the jar and back; each
            // phase lengthens the following run by one more 60th of a second, so the slip lands at
            // a different point in time.
            Input.mousePosition = Scene.Camera.WorldToScreenPoint(new Vector3(0, 3));
            Run(0);
            Input.mousePosition = Scene.Camera.WorldToScreenPoint(new Vector3(-6, 0));
            Run(0.3f + phase / 60f);
            Assert.True(Heat(0).CurrentTemperature > before, $"no warming after the slip at phase {phase}");
        }
    }

    [Fact]
    public void ToggledHeatingWarmsAnUnhoveredJarAfterTheDelay()
    {
        Run(0.1f);
        Heat(1).ToggleHeating();
        Run(2f);
        // Toggled heating has not started after 2 s, but has by 4 s.
        Assert.Equal(0f, Heat(1).CurrentTemperature);
        Run(2f);
        Assert.True(Heat(1).CurrentTemperature > 0.001f);
        Assert.Equal(0f, Heat(0).CurrentTemperature);
    }

    [Fact]
    public void SteamEmissionFollowsTheTemperature()
    {
        Run(0.1f);
        Point(-6, 0);
        var steam = Part<ParticleSystem>(Jar(0), "Steam");
        foreach (float temperature in new[] { 0.3f, 0.8f })
        {
            Heat(0).SetTemperature(temperature);
            Run(0.2f);
            // The emission rate follows 50 × temperature within 1, for example about 40 at 0.8.
            Assert.InRange(steam.emission.rateOverTime.constant, 50 * Heat(0).CurrentTemperature - 1, 50 * Heat(0).CurrentTemperature + 1);
        }
    }
}
