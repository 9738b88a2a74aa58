/*
 * Exercises the engine-level helpers through the shared test base. Each test builds objects with
 * Add and advances game time with Step. The tests check pooled Recycling clones, SmartCoroutine
 * waits on scaled and unscaled time, and the Grid's placement rules on a loaded level. No state is
 * shared between tests, because the base gives each one a fresh engine, fresh static fields and a
 * new data folder.
 */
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
        // Instantiate on the prefab yields a separate clone placed at the given position, not the
        // prefab itself.
        Assert.NotSame(prefab, first);
        Assert.Equal(Vector3.one, first.transform.position);

        // Destroy on a pooled clone deactivates it instead of removing it, so the next Instantiate
        // from the same prefab hands back that very object, active again and moved to the new
        // position.
        first.Destroy();
        Assert.False(first.gameObject.active);
        Recycling second = prefab.Instantiate(Vector3.zero, Quaternion.identity);

        Assert.Same(first, second);
        Assert.True(second.gameObject.active);
        Assert.Equal(Vector3.zero, second.transform.position);
    }

    [Fact]
    public void RecyclingPreCacheFillsTheStockOnceAndADelayedDestroyReturnsTheCloneLater()
    {
        Recycling prefab = Add<Recycling>("Shell");
        prefab.PreCache(3);
        // With three clones cached and three taken, the scene holds 4 Recycling objects: the
        // prefab plus those three. So this second, smaller PreCache created no further clones.
        prefab.PreCache(2);
        Recycling a = prefab.Instantiate(Vector3.zero, Quaternion.identity);
        Recycling b = prefab.Instantiate(Vector3.zero, Quaternion.identity);
        Recycling c = prefab.Instantiate(Vector3.zero, Quaternion.identity);
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(Recycling)).Length);

        // The 0.5 s delay runs on game time: after 0.3 s the clone is still active, and after 0.6
        // s it is inactive and is the next one handed out.
        a.Destroy(0.5f);
        Step(0.3f);
        Assert.True(a.gameObject.active);
        Step(0.3f);
        Assert.False(a.gameObject.active);
        Assert.Same(a, prefab.Instantiate(Vector3.zero, Quaternion.identity));
    }

    /// <summary>
    /// Component whose Run coroutine sets done only after a one-second WaitForSeconds.
    /// </summary>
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
        // One second of game time must pass: 0.5 s leaves done false, and a total of 0.5 + 0.6 =
        // 1.1 s sets it.
        SmartCoroutine.Execute(w, new object[] { w.Run() });
        Step(0.5f);
        Assert.False(w.done);
        Step(0.6f);
        Assert.True(w.done);
    }

    [Fact]
    public void SmartCoroutineWaitForRealSecondsEndsWhileTimeStandsStill()
    {
        Waiter w = Add<Waiter>("Waiter");
        // With the time scale at 0 game time stands still, so ended can only be set if
        // WaitForRealSeconds measures time that passes regardless of the scale; 1.2 s of steps
        // exceed its 1 s.
        Time.timeScale = 0;
        bool ended = false;
        w.StartCoroutine(Wait());
        IEnumerator Wait()
        {
            // Yielding the started inner coroutine makes Wait resume only after WaitForRealSeconds
            // has finished.
            yield return w.StartCoroutine(SmartCoroutine.WaitForRealSeconds(1f));
            ended = true;
        }
        Step(1.2f);
        Assert.True(ended);
    }

    [Fact]
    public void GridMarksTheLevelsPathAndPlacedTurretsAndFreesACellAgain()
    {
        StartIn("level03");
        Grid grid = Grid.instance;
        // A cell on the level's path refuses an Attack placement but accepts an OnPath one.
        Vector3 onPath = Scenes.PathPoints[1];
        int px = grid.posXToGrid(onPath.x), pz = grid.posZToGrid(onPath.z);
        Assert.False(grid.canPlace(px, pz, PlacementType.Attack));
        Assert.True(grid.canPlace(px, pz, PlacementType.OnPath));

        Transform turret = new GameObject("Turret").transform;
        // Cell (4, 3) is free for an Attack placement before the turret is added and taken after
        // it.
        Assert.True(grid.canPlace(4, 3, PlacementType.Attack));
        Assert.True(grid.addObjectToGrid(turret, 4, 3));
        Assert.False(grid.canPlace(4, 3, PlacementType.Attack));
        // Column cols is past the last column index, so adding there is refused with false.
        Assert.False(grid.addObjectToGrid(turret, grid.cols, 3));

        // Removal takes the object rather than its cell, and leaves the cell free for an Attack
        // placement again.
        grid.removeObjectFromGrid(turret);
        Assert.True(grid.canPlace(4, 3, PlacementType.Attack));
    }
}
