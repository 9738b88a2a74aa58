/*
 * When its object is killed, spawns each crew prefab in turn at the carrier's position and hands
 * each one the carrier's waypoint progress. It then destroys the carrier unless destroy is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Carrier : MonoBehaviour
{
	public Transform[] crew;

	public float gap;

	public bool destroy;

	public IEnumerator<Transform> crewEnumerator;
	public Carrier()
	{
		crew = new Transform[0];
		gap = 0.1f;
		destroy = true;
		// The iterator body runs only on the first MoveNext, so crew is read and the prefabs are
		// instantiated during LaunchCrew, after the inspector array is in place.
		crewEnumerator = spawnCrew().GetEnumerator();
	}

	private IEnumerable<Transform> spawnCrew()
	{
		foreach (Transform prefab in crew)
		{
			yield return (Transform)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		}
	}

	public virtual void Awake()
	{
		GetComponent<DamageReceiver>().AddKillListener(OnKilled);
	}

	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
	{
		StartCoroutine(LaunchCrew());
	}

	public virtual IEnumerator LaunchCrew()
	{
		Movement movement = this.GetComponent<Movement>();
		WayPoint wp = movement.lastPoint;
		Vector3 position = transform.position;
		if (animation)
		{
			animation.Stop();
		}
		System.Collections.IEnumerator iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(crewEnumerator);
		while (iterator.MoveNext())
		{
			object iteratorResult = iterator.Current;
			Transform member = iteratorResult as Transform;
			member.transform.position = position;
			Movement m = member.GetComponent<Movement>();
			m.lastPoint = wp;
			m.firstWayPoint = movement.firstWayPoint;
			// With the default gap of 0.1 and three crew, the members appear at 0, 0.1 and 0.2
			// seconds and the carrier is destroyed at 0.3.
			yield return new WaitForSeconds(gap);
		}
		if (destroy)
		{
			Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
