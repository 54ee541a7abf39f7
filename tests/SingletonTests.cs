/*
 * Checks that each manager keeps a single instance: a second component of the same type destroys
 * itself, and the first stays.
 */
using System;
using _Project.Scripts;
using UnityEngine;
using Xunit;

public class SingletonTests : GameTest
{
    static void SecondDestroysItself<T>(Func<T> instance) where T : MonoBehaviour
    {
        T first = instance();
        Assert.True(first);
        T second = new GameObject("Second").AddComponent<T>();
        Run(0);
        // Unity's bool conversion is false once the object is destroyed, which must happen within
        // one frame; Instance still returns the first.
        Assert.False(second);
        Assert.Same(first, instance());
    }

    [Fact]
    public void SecondManagerDestroysItselfAndTheFirstStays()
    {
        SecondDestroysItself(() => GameManager.Instance);
        SecondDestroysItself(() => ResourceManager.Instance);
        SecondDestroysItself(() => AudioManager.Instance);
        SecondDestroysItself(() => CursorManager.Instance);
        SecondDestroysItself(() => DragDropManager.Instance);
        SecondDestroysItself(() => JarBubblePool.Instance);
    }
}
