/*
 * Pairs a clip time with the name of a method to message.
 */
using System;

[Serializable]
public class EventDesc
{
	public float time;

	public string functionName;
}
