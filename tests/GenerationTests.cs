/*
 * Checks that, once the scene starts, sectors 0 to 2 each hold a cloned jar whose slime form,
 * eyes, colour and mouth come from the scene's config, and that sector 3 stays free. Parts are
 * matched to config prefabs by their name plus the clone suffix.
 */
using System;
using _Project.Scripts.Slime;
using UnityEngine;
using Xunit;

public class GenerationTests : GameTest
{
    [Fact]
    public void EachSectorGetsAJarWithASlimeDrawnFromTheConfig()
    {
        Run(0.1f);
        var config = Scene.Config;
        for (int i = 0; i < 3; i++)
        {
            var jar = Jar(i).GetComponent<SlimeJar>();
            Assert.True(Scene.Sectors[i].IsOccupied());
            Assert.Same(Scene.Sectors[i].objectPostion, jar.transform.parent);
            Assert.Equal("Jar(Clone)", jar.name);

            var form = jar.Form;
            Assert.Same(jar.Slime, form.transform.parent);
            Assert.Contains(form.name, Array.ConvertAll(config.Forms, f => f.name + "(Clone)"));
            var eyes = form.EyesTransofrm.GetChild(0).GetComponent<SlimeEyes>();
            Assert.Contains(eyes.name, Array.ConvertAll(config.Eyes, e => e.name + "(Clone)"));

            // The colour entry is recovered by matching its form colour against the form sprite,
            // then checked against every tinted part.
            var colour = Array.Find(config.Colors, c => c.FormColor.Equals(form.FormSprite.color));
            Assert.NotNull(colour);
            Assert.Equal(colour.FormColor, jar.SlimeLight.color);
            // The jar's glow light uses the form colour at half alpha.
            var glow = colour.FormColor;
            glow.a = 0.5f;
            Assert.Equal(glow, jar.SlimeJarLight.color);
            Assert.All(form.DimpleSprites, d => Assert.Equal(colour.DimpleColor, d.color));
            Assert.All(eyes.EyelidSprites, lid => Assert.Equal(colour.FormColor, lid.color));
            Assert.Contains(form.MouthSprite.sprite, config.Mouthes);
        }
        Assert.False(Scene.Sectors[3].IsOccupied());
    }
}
