/*
 * Holds attacker prefab lists by category and picks one prefab from a given list, either by a
 * health threshold or by nearness in (health, max speed) space. SortUnits orders the ground,
 * carrier and airborne lists once by normalized HP, and the threshold pick sorts first; bossUnits
 * is never sorted.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AttackerChoice : ScriptableObject
{
	public Movement[] groundUnits;
	public Movement[] airborneUnits;
	public Carrier[] carrierUnits;
	public Movement[] bossUnits;
	
	private bool sorted;
	
	public void SortUnits () {
		if (sorted) return;
		
		Array.Sort(groundUnits, Cmp);
		Array.Sort(carrierUnits, Cmp);
		Array.Sort(airborneUnits, Cmp);
		sorted = true;
	}
	
	public int Cmp (Component x, Component y) {
		// Null entries sort after every live unit.
		if(!x) return 1;
		if(!y) return -1;
		return (int)(x.GetComponent<DamageReceiver>().normalizedHP() - y.GetComponent<DamageReceiver>().normalizedHP());
	}
	
	/// <summary>
	/// Returns the first unit whose normalized HP is at least expectedHealth, the last unit visited
	/// if none qualifies, and null for an empty sequence.
	/// </summary>
	public Movement selectUnit(IEnumerable choice, float expectedHealth)
	{
		SortUnits();
			DamageReceiver tc = null;
			foreach (Component tcomp in choice) {
				tc = tcomp.GetComponent<DamageReceiver>();
				if(!(tc.normalizedHP() < expectedHealth))
					break;
			}
			
			return tc?(Movement)tc.GetComponent(typeof(Movement)):null;
	}
	
	/// <summary>
	/// Keeps the unit closest to (expectedHealth, expectedSpeed) by Distance, which uses raw
	/// health; because a tie continues, the earlier unit wins.
	/// </summary>
	public Movement selectUnit(IEnumerable choice, float expectedHealth, object expectedSpeed)
	{
		Vector2 vec2=new Vector2(expectedHealth, Convert.ToSingle(expectedSpeed));
		Component tc=null;
		foreach (Component tcomp in choice) {
			if(tc) {
				if(Distance(vec2,tcomp) >= Distance(vec2,tc))
							continue;
			}
			tc = tcomp;
		}
		return (Movement)tc.GetComponent(typeof(Movement));
	}
	
	public float NormalizedDistance (Vector2 ex, Component unit) {
		return Vector2.Distance(ex, new Vector2((float)unit.GetComponent<DamageReceiver>().normalizedHP(), (float)unit.GetComponent<Movement>().maxSpeed));
	}
	
	public float Distance (Vector2 ex, Component unit) {
		return Vector2.Distance(ex, new Vector2((float)unit.GetComponent<DamageReceiver>().health, (float)unit.GetComponent<Movement>().maxSpeed));
	}
}
