using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Drops from killed zombies, and picking them up.
/// </summary>
public class CollectTests : GameTest
{
    [Fact]
    public void AKilledZombieDropsACoinThatASwipeOverItPicksUp()
    {
        StartIn("level01");
        AttackerSpawner.instance.StopAllCoroutines();
        CollectionManager.instance.collectables[0].probability = 1;
        Movement zombie = SpawnZombie();
        Step(2f);
        zombie.DamageReceiver.applyPierce(new DamageInfo(1000f));
        Collectable coin = Object.FindObjectOfType<Collectable>();
        Assert.NotNull(coin);
        Step(1f);
        Assert.True(coin.collider.enabled);

        int money = Player.instance.money;
        Vector3 at = Camera.main.WorldToScreenPoint(coin.transform.position);
        Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", at.x - 5, at.y, at.x + 5, at.y));
        Assert.Equal(money + 5, Player.instance.money);
        Assert.False(coin.gameObject.active);
    }
}
