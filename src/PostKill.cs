/*
 * Spawns the artifact prefab where the enemy died when its DamageReceiver reports a kill. The
 * spawn point can sit on the grid's height, and the prefab's own rotation is used.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PostKill : MonoBehaviour
{
	public GameObject artifact = null;

	public bool snapToGridY = false;

	public bool useCenter = false;

	public PostKill()
	{
	}

	public virtual void Awake()
	{
		// Without a DamageReceiver, the error is logged and no kill listener is registered, so
		// nothing is ever spawned.
		if (GetComponent<DamageReceiver>() == null) Debug.LogError("Postkill for \'" + name + "\' dont have damage receiver!");
		else GetComponent<DamageReceiver>().AddKillListener(new CompilerGenerated.KillListener(this.OnKilled));
	}

	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
	{
		if (artifact != null)
		{
			Vector3 pos = default(Vector3);
			// useCenter drops at the collider centre where the enemy died.
			if (useCenter) pos = collider.bounds.center;
			else pos = transform.position;
			// Snapping puts the artifact 0.02 above the grid's height, whatever height the enemy
			// was at.
			if (snapToGridY) pos.y = Grid.instance.transform.position.y + 0.02f;
			Instantiate(artifact, pos, artifact.transform.rotation);
		}
	}

	public virtual void Main()
	{
	}

}
