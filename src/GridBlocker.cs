/*
 * Occupies every grid cell its collider bounds cover, with both ends included: bounds mapping to x
 * 2..4 and z 5..6 fill 3 × 2 = 6 cells.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GridBlocker : UnityEngine.MonoBehaviour
{
	public GridBlocker()
	{
	}
	public virtual void Start()
	{
		int minX = Grid.instance.posXToGrid(this.collider.bounds.min.x);
		int maxX = Grid.instance.posXToGrid(this.collider.bounds.max.x);
		int i = minX;
		int minZ = Grid.instance.posZToGrid(this.collider.bounds.min.z);
		int maxZ = Grid.instance.posZToGrid(this.collider.bounds.max.z);
		int j;
		for (; i <= maxX; i++)
		{
			for (j = minZ; j <= maxZ; j++)
				Grid.instance.addObjectToGrid(this.transform, i, j);
		}
	}
}
