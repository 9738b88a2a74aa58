/*
 * A base player model whose getters return zero or null and whose actions do nothing. Its real
 * state lives only in public change flags and an escaped-attacker delegate. The constructor raises
 * all five change flags, so they read as pending from the start, and nothing here clears them.
 * Listeners are added and removed with standard delegate combining.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInterface : MonoBehaviour
{
    [NonSerialized]
    public static PlayerInterface Instance;
    public bool MoneyChanged;
    public bool MoneyChanged2;
    public bool MoneyChanged3;
    public bool HealthChanged;
    public bool CreditsChanged;
    /// <summary>
    /// Holds the escaped-attacker listeners as one combined delegate; it is null when none are
    /// registered.
    /// </summary>
    protected Delegate OnAttackerEscaped;

    public PlayerInterface()
    {
        this.MoneyChanged = true;
        this.MoneyChanged2 = true;
        this.MoneyChanged3 = true;
        this.HealthChanged = true;
        this.CreditsChanged = true;
    }

    public virtual void AddAtackerEscapedListener(Delegate @delegate)
    {
        // Combining with a null field yields the added delegate itself. Adding the same delegate
        // twice registers it twice.
        this.OnAttackerEscaped = (Delegate) Delegate.Combine(this.OnAttackerEscaped, @delegate);
    }

    public virtual int getCredits()
    {
        return 0;
    }

    public virtual int GetCurrentWave()
    {
        return 0;
    }

    public virtual int getHealth()
    {
        return 0;
    }

    public virtual int getMoney()
    {
        return 0;
    }

    public virtual void kill()
    {
    }

    public virtual void levelWasBought()
    {
    }

    public virtual void LogEvent(string log)
    {
    }

    public virtual void RemoveAtackerEscapedListener(Delegate @delegate)
    {
        // Remove drops the last matching registration. The field becomes null once the last
        // listener is removed.
        this.OnAttackerEscaped = (Delegate) Delegate.Remove(this.OnAttackerEscaped, @delegate);
    }

    public virtual void SpendMoney(int val)
    {
    }

    public virtual void addHealth(int val)
    {
    }

    public virtual void addMoney(int val)
    {
    }

    public virtual void KillWave()
    {
    }

    public virtual void UpdateSurvivedWave()
    {
    }

    public virtual void MovementKilled(Movement zombie)
    {
    }

    public virtual void DamageReceiverKilled(DamageReceiver dr)
    {
    }

    public virtual string PointsLog
    {
        get
        {
            return null;
        }
    }

    public virtual void CalculateScore()
    {
    }

    public virtual int points
    {
        get
        {
            return 0;
        }
    }

    public virtual void setHealth(int val)
    {
    }

    public virtual int getStarsScore()
    {
        return 0;
    }
}
