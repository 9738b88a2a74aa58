/*
 * Empty component; its constructor and Main do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Navigate : MonoBehaviour
{
	public Navigate()
	{
	}

	public virtual void Main()
	{
	}

}
