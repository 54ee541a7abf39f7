/*
 * Checks the jar feedback that follows temperature: shaking, bubbles, the temperature bar and the
 * light. Each test lets the scene start for 0.1 s and sets a target through a jar's
 * TemperatureController. It then samples state once per Run(0) frame to count or bound what it
 * sees. In the shake and bubble tests, jar 0 at x = -6 stays cold as a baseline while jar 1 at x =
 * -2 is set to full heat.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FeedbackTests : GameTest
{
    [Fact]
    public void HotJarShakesMoreOftenThanColdOne()
    {
        Run(0.1f);
        Heat(1).SetTemperature(1f);
        // A jar is at rest when its local offset is exactly zero, so each count is the number of
        // frames out of 180 in which it is not shaking.
        int coldAtRest = 0, hotAtRest = 0;
        for (int frame = 0; frame < 180; frame++)
        {
            Run(0);
            if (Jar(0).transform.localPosition == Vector3.zero) coldAtRest++;
            if (Jar(1).transform.localPosition == Vector3.zero) hotAtRest++;
        }
        // The cold jar must rest in more than a third of the frames, and the hot one in under half
        // as many; a cold count of 120 lets the hot count be at most 59.
        Assert.True(coldAtRest > 60 && hotAtRest < coldAtRest / 2, $"cold jar at rest {coldAtRest} frames, hot jar {hotAtRest}");
        // Switching shaking off must snap the jar back to zero at once, with no frame run between.
        Jar(1).GetComponent<JarShake>().IsWork = false;
        Assert.Equal(Vector3.zero, Jar(1).transform.localPosition);
    }
}

public class TemperatureFeedbackTests : GameTest
{
    [Fact]
    public void BubblesRiseInsideTheBoundariesAndGoBackToThePoolMoreOftenWhenHotter()
    {
        Run(0.1f);
        Heat(1).SetTemperature(1f);
        // One set per jar collects every distinct bubble seen under it; first is the earliest
        // bubble seen under the hot jar.
        var seen = new[] { new HashSet<JarBubble>(), new HashSet<JarBubble>() };
        JarBubble first = null;
        for (int frame = 0; frame < 120; frame++)
        {
            Run(0);
            for (int jar = 0; jar < 2; jar++)
                foreach (var bubble in Jar(jar).transform.GetComponentsInChildren<JarBubble>())
                    if (seen[jar].Add(bubble) && jar == 1 && first == null)
                    {
                        first = bubble;
                        Vector3 p = bubble.transform.position;
                        // A fresh bubble must appear in the lower part of jar 1: within 0.8 of its
                        // x = -2, and between -0.85 and 0 in height.
                        Assert.InRange(p.x, -2.8f, -1.2f);
                        Assert.InRange(p.y, -0.85f, 0f);
                    }
        }
        // Over 120 frames the hot jar must show more than five times as many distinct bubbles as
        // the cold one.
        Assert.True(seen[1].Count > 5 * seen[0].Count, $"hot {seen[1].Count} bubbles, cold {seen[0].Count}");
        // By the end the first bubble has risen to a height between 0.5 and 1.1 and been
        // deactivated; the pool, counted with its inactive children, then holds 1 to 20 bubbles.
        Assert.False(first.gameObject.activeSelf);
        Assert.InRange(first.transform.position.y, 0.5f, 1.1f);
        Assert.InRange(Scene.Pool.GetComponentsInChildren<JarBubble>(true).Length, 1, 20);

        var spawner = Jar(1).GetComponent<JarBubbleSpawner>();
        // A temperature above the top of the range is clamped to 1.
        spawner.SetTemperature(50f);
        Assert.Equal(1f, spawner.temperature);
    }

    [Fact]
    public void BubblesStayUsableAfterAJarHoldingReturnedOnesIsGone()
    {
        Run(0.1f);
        Heat(1).SetTemperature(1f);
        // Three seconds at full heat let bubbles cycle through the pool before jar 1 is destroyed.
        Run(3f);
        Object.Destroy(Jar(1));
        Heat(0).SetTemperature(1f);
        var shown = new HashSet<JarBubble>();
        int appeared = 0;
        for (int frame = 0; frame < 120; frame++)
        {
            Run(0);
            // A bubble counts as appeared when it is under jar 0 this frame but was not there last
            // frame, so reused bubbles count again; more than 9 must appear in 120 frames.
            var now = new HashSet<JarBubble>(Jar(0).transform.GetComponentsInChildren<JarBubble>());
            foreach (var bubble in now) if (!shown.Contains(bubble)) appeared++;
            shown = now;
        }
        Assert.True(appeared > 9, $"{appeared} bubbles appeared in two seconds");
    }

    [Fact]
    public void TemperatureBarFillsColoursAndBlinksFromCritical()
    {
        Run(0.1f);
        var bar = Jar(0).GetComponent<TemperatureBar>();
        // Each target lies in a different colour band; fill is compared with the current
        // temperature rather than the target, so the check holds even if the target is not yet
        // reached.
        foreach (var (temperature, colour) in new[] { (0.1f, bar.coldColor), (0.45f, bar.warmColor), (0.7f, bar.hotColor) })
        {
            Heat(0).SetTemperature(temperature);
            Run(1f);
            float now = Heat(0).CurrentTemperature;
            Assert.Equal(now, bar.fillImageFiller.GetCurrentFill(), 2);
            Assert.Equal(now, bar.fillImageSprite.material.GetFloat("_FillAmount"), 2);
            Assert.Equal(colour.r, bar.fillImageSprite.color.r, 2);
            Assert.Equal(colour.g, bar.fillImageSprite.color.g, 2);
            // Below the critical band the bar stays fully opaque.
            Assert.Equal(1f, bar.fillImageSprite.color.a, 2);
        }
        // At 0.87 the bar blinks, so its alpha must dip under 0.5 on some frame within 60.
        Heat(0).SetTemperature(0.87f);
        float lowest = 1f;
        for (int frame = 0; frame < 60; frame++)
        {
            Run(0);
            lowest = Mathf.Min(lowest, bar.fillImageSprite.color.a);
        }
        Assert.True(lowest < 0.5f, $"alpha never went below {lowest}");
    }

    [Fact]
    public void TemperatureLightRampsBetweenItsThresholdsAndPulsesAtCritical()
    {
        Run(0.1f);
        var light = Jar(0).GetComponent<TemperatureLight>();
        Heat(0).SetTemperature(0.3f);
        Run(2f);
        Assert.Equal(0.5f, light.light2D.intensity, 1);
        Heat(0).SetTemperature(0.72f);
        Run(2f);
        // Between its thresholds, intensity rises linearly from 1 at 0.6 by 2 per 0.25 of
        // temperature; at 0.72 this gives 1 + 2 × 0.12 / 0.25 = 1.96.
        Assert.Equal(1f + 2f * (Heat(0).CurrentTemperature - 0.6f) / 0.25f, light.light2D.intensity, 1);
        Heat(0).SetTemperature(0.95f);
        Run(1f);
        float lowest = float.MaxValue, highest = 0;
        for (int frame = 0; frame < 60; frame++)
        {
            Run(0);
            lowest = Mathf.Min(lowest, light.light2D.intensity);
            highest = Mathf.Max(highest, light.light2D.intensity);
        }
        // At 0.95 the light must pulse, reaching above 3.6 and below 3.3 within 60 frames.
        Assert.True(highest > 3.6f && lowest < 3.3f, $"intensity between {lowest} and {highest}");
    }
}
