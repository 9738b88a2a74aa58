/*
 * Empty component; its constructor and methods do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatingText : MonoBehaviour
{
	public FloatingText()
	{
	}

	public virtual void foo()
	{
	}

	public virtual void Main()
	{
	}

}
