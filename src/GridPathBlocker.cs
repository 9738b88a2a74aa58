/*
 * Blocks the path through the single grid cell under its position at start. In the editor it draws
 * a red 3 × 2 × 3 box to mark that cell.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GridPathBlocker : UnityEngine.MonoBehaviour
{
	public GridPathBlocker()
	{
	}
	public virtual void Start()
	{
		int gridX = Grid.instance.posXToGrid(this.transform.position.x);
		int gridZ = Grid.instance.posZToGrid(this.transform.position.z);
		Grid.instance.blockPath(gridX, gridZ);
	}
	public virtual void OnDrawGizmos()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Gizmos.DrawWireCube(this.transform.position, new UnityEngine.Vector3(3, 2, 3));
	}
}
