/*
 * Caps how many of these objects exist at once using one static list shared by all instances. When
 * a new one awakes at QueueLimit, the oldest is sold through its UpgradeManagerInterface.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitedTurret : MonoBehaviour
{
	private static List<Transform> s_Queue = new List<Transform>();
	public int QueueLimit = 3;
	
	void Awake()
    {
		// Drops entries destroyed since, so Count reflects only live objects.
		s_Queue.RemoveAll(delegate(Transform tr) { return tr == null; });
		
		if(s_Queue.Count >= QueueLimit) {
			UpgradeManagerInterface removeUMI = s_Queue[0].GetComponent<UpgradeManagerInterface>();
			
			// If the oldest has no such component it stays queued, and the list grows past the
			// limit.
			if(removeUMI != null) {
				removeUMI.sell();
				s_Queue.RemoveAt(0);
			}

		}
		
		s_Queue.Add(this.transform);

	}
}
