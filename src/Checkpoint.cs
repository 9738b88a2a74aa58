/*
 * Pairs a float key with a callback that takes a Transform; CheckpointList keeps these sorted.
 */
using System;

#pragma warning disable 168
#pragma warning disable 219

[Serializable]
public class Checkpoint
	{
		public float Key;
		public Action<UnityEngine.Transform> Value;
		
		public Checkpoint(float k, Action<UnityEngine.Transform> v)
		{
			Key = k;
			Value = v;
		}
	}
