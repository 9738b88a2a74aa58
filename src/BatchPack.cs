/*
 * MonoBehaviour with an empty Main method and no other behavior.
 */
using UnityEngine;

[System.Serializable]
public class BatchPack : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
