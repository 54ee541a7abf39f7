/*
 * Drives a jar with the pointer and left button the way a player would: hover for the grab cursor,
 * press to pick it up, move, then release. The first test drops the jar on free sector 3 at x = 6,
 * and the second releases it far from any free sector.
 */
using UnityEngine;
using Xunit;

public class DragDropTests : GameTest
{
    /// <summary>
    /// Sets the button state and runs one zero-length tick so that the managers read it before the
    /// next assertion.
    /// </summary>
    void Press(bool held)
    {
        Engine.LeftButton = held;
        Run(0);
    }

    [Fact]
    public void JarDraggedOntoTheEmptySectorSettlesThere()
    {
        Run(0.1f);
        var jar = Jar(2);
        Point(2, 0);
        Assert.Equal("grab", Cursor.current.name);
        Press(true);
        Assert.Equal("grabbing", Cursor.current.name);
        Point(6, 0.5f);
        Press(false);
        Assert.Equal("grab", Cursor.current.name);

        // The jar must be re-parented to sector 3, placed at its x = 6, must play its sound, and
        // must leave sector 2 free.
        Assert.Same(jar, Jar(3));
        Assert.Same(Scene.Sectors[3].objectPostion, jar.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(6, 0, 0), jar.transform.position) < 0.1f);
        Assert.False(Scene.Sectors[2].IsOccupied());
        Assert.True(jar.GetComponent<AudioSource>().isPlaying);
        Point(0, 3);
        Assert.Equal("default", Cursor.current.name);

        // An object that belongs to no sector must be draggable and droppable without being
        // parented or marking a sector occupied.
        var stray = new GameObject("Stray");
        stray.transform.position = new Vector3(0, 3, 0);
        DragDropManager.Instance.StartDragging(stray);
        Run(0);
        DragDropManager.Instance.StopDragging(stray);
        Assert.Null(stray.transform.parent);
        Assert.False(Scene.Sectors[2].IsOccupied());
    }

    [Fact]
    public void JarReleasedOutOfReachOfAFreeSectorGoesBack()
    {
        Run(0.1f);
        var jar = Jar(2);
        Point(2, 0);
        Press(true);
        Point(0, 3);
        Press(false);

        Assert.Same(jar, Jar(2));
        Assert.Same(Scene.Sectors[2].objectPostion, jar.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(2, 0, 0), jar.transform.position) < 0.1f);
        Assert.False(Scene.Sectors[3].IsOccupied());
    }
}
