using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The engine-level jobs of 002_part: pooling, coroutines on game time, and the placement grid.
/// </summary>
public class EngineJobsTests : GameTest
{
    [Fact]
    public void RecyclingHandsBackThePooledCloneAfterItWasDestroyed()
    {
        Recycling prefab = Add<Recycling>("Bullet");
        Recycling first = prefab.Instantiate(Vector3.one, Quaternion.identity);
        Assert.NotSame(prefab, first);
        Assert.Equal(Vector3.one, first.transform.position);

        first.Destroy();
        Assert.False(first.gameObject.active);
        Recycling second = prefab.Instantiate(Vector3.zero, Quaternion.identity);

        Assert.Same(first, second);
        Assert.True(second.gameObject.active);
        Assert.Equal(Vector3.zero, second.transform.position);
    }

    class Waiter : MonoBehaviour
    {
        public bool done;

        public IEnumerator Run()
        {
            yield return new WaitForSeconds(1f);
            done = true;
        }
    }

    [Fact]
    public void SmartCoroutineFinishesAfterItsWaitInGameTime()
    {
        Waiter w = Add<Waiter>("Waiter");
        Coroutine c = SmartCoroutine.Execute(w, new object[] { w.Run() });
        Step(0.5f);
        Assert.False(w.done);
        Step(0.6f);
        Assert.True(w.done);
    }
}
