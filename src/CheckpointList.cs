/*
 * Keeps checkpoints sorted by Key from largest to smallest, with an enumerator that fails once the
 * list changes. Add finds its slot by binary search using Comparer. Add and RemoveAll raise a
 * state counter. Each enumerator captures the counter and throws InvalidOperationException once it
 * differs. Only these two methods change the counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 168
#pragma warning disable 219

[Serializable]
public class CheckpointList : List<Checkpoint>
	{
		public Comparer comparer;
		private int state;
		
		public CheckpointList()
		{
			comparer = new Comparer();
		}
		
		public new virtual Enumerator GetEnumerator()
		{
			return new Enumerator(this, state);
		}
		
		public virtual void Add(float key, Action<UnityEngine.Transform> val)
		{
			var checkpoint = new Checkpoint(key, val);
			// A negative result is the complement of the insertion point. On an equal key, the new
			// checkpoint goes in at the index of the match that was found.
			var c = BinarySearch(checkpoint, comparer);
			if (c < 0)
			{
				c = ~c;
			}
			Insert(c, checkpoint);
			Invalidate();
		}
		
		public new virtual int RemoveAll(Predicate<Checkpoint> predicate)
		{
			var c = base.RemoveAll(predicate);
			// The counter is raised only if something was removed, so open enumerators survive a
			// RemoveAll that removes nothing.
			if (c > 0)
			{
				Invalidate();
			}
			return c;
		}
		
		private void Invalidate()
		{
			state++;
		}
		
		[Serializable]
		public class Comparer : IComparer<Checkpoint>
		{
			public Comparer()
			{
			}
			
			/// <summary>
			/// Returns 1 when y's key is larger, so larger keys come first. Example: adding keys 5,
			/// 2, 9 gives 9, 5, 2.
			/// </summary>
			public virtual int Compare(Checkpoint x, Checkpoint y)
			{
				return (y.Key != x.Key) ? ((!(y.Key > x.Key)) ? -1 : 1) : 0;
			}
		}
		
		[Serializable]
		public new class Enumerator : IEnumerator
		{
			private int index;
			private CheckpointList collection;
			private int state;
			
			public Enumerator(CheckpointList c, int s)
			{
				index = -1;
				collection = c;
				state = s;
			}
			public virtual object Current
			{
				[Boo.Lang.DuckTyped]
				get
				{
					return CurrentCheckpoint;
				}
			}
			
			public virtual Checkpoint CurrentCheckpoint
			{
				get
				{
					if (collection.state != state)
					{
						throw new InvalidOperationException("Enumerator invalidated.");
					}
					// Returns null before the first MoveNext and after the end.
					return (index == -1 || index >= collection.Count) ? null : collection[index];
				}
			}
			
			public virtual bool MoveNext()
			{
				if (collection.state != state)
				{
					throw new InvalidOperationException("Enumerator invalidated.");
				}
				return (++index < collection.Count);
			}
			
			public virtual void Reset()
			{
				if (collection.state != state)
				{
					throw new InvalidOperationException("Enumerator invalidated.");
				}
				index = -1;
			}
		}
	}
