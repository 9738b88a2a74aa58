/*
 * Sends a moving target back along its waypoint path by m_Distance, a fraction of the path length,
 * with a particle burst at each end. Energize activates the object and starts the coroutine, which
 * walks the waypoints to find the destination. If that point lies on the path, the target moves
 * there; otherwise it is parked far away for as long as walking back to the start would take. At
 * the end the target leaves teleport mode and the teleporter returns to the pool.
 */
using UnityEngine;
using System.Collections;

public class Teleporter : MonoBehaviour {

	ParticleSystem Emitter;
	public MovementInterface Target;
	public float m_Distance;

	public void Energize(MovementInterface target, float distance) {
		m_Distance = distance;
		gameObject.SetActiveRecursively(true);

		Transform tr = transform.Find("teleport");

		Emitter = tr.GetComponent<ParticleSystem>();

		Target = target;

		StartCoroutine(BeamItUp());
	}

	IEnumerator BeamItUp() {
		{
			
			transform.position = Target.transform.position;
			
			Target.setTeleporting(true);

			GuiAirStrikeGameplay.Instance.OnTeleported(Target);
			
			Emitter.Emit(1);
			
			yield return new WaitForEndOfFrame();
			
			yield return new WaitForSeconds(0.4f);

			if(Target == null) {
				Target = null;
				GuiPowerupsManager.Instance.ReturnTeleporter(this);
				yield break;
			}

			WayPoint starting_wp = Target.getFirstWaypoint();
			float path_length = starting_wp.getDistanceToGoal();

			// Example: a path of 100 with 60 left gives progress 40 and position 0.4; with
			// m_Distance 0.25 that becomes 0.15, so d is 15 units from the start.
			float dist = path_length - Target.getDistanceToFinish();

			float position = dist / path_length;

			position -= m_Distance;

			WayPoint next_waypoint = starting_wp;
			
			Vector3 dest_pos = next_waypoint.transform.position;

			float d = position * path_length;
			WayPoint prev_waypoint = null;
			
			//find actual position
			while(next_waypoint) {
				// dw is the waypoint's distance from the start; the first waypoint past d closes
				// the segment, and t interpolates inside it, e.g. waypoints at 10 and 20 with d 15
				// give t 0.5.
				float dw = path_length - next_waypoint.getDistanceToGoal();
				if(dw > d) {
					if(position > 0) {
						
						
						//interpolate
						float prev_d = path_length - prev_waypoint.getDistanceToGoal();
						float delta = prev_waypoint.getDistanceToGoal() - next_waypoint.getDistanceToGoal();
						float t = (d - prev_d) / delta;
						dest_pos = (prev_waypoint.transform.position) * (1 - t) + (next_waypoint.transform.position) * t;
					}
					break;
				}
				prev_waypoint = next_waypoint;
				next_waypoint = next_waypoint.getNext();
			} 
			
			yield return new WaitForSeconds(0.1f);

			if(Target == null) {
				GuiPowerupsManager.Instance.ReturnTeleporter(this);
				yield break;
			}
			
			if(position > 0) {
				Target.transform.position = dest_pos;
				transform.position = dest_pos;
				Emitter.Emit(1);
			
				yield return new WaitForSeconds(0.4f);

				if(Target == null) {
					GuiPowerupsManager.Instance.ReturnTeleporter(this);
					yield break;
				}
				Target.setCurrentWaypoint(prev_waypoint);
			} else {
				Target.transform.position = starting_wp.transform.position - starting_wp.transform.forward * 1000;
				Target.setCurrentWaypoint(starting_wp);
				
				Vector3 tmp = Target.transform.position;
				tmp.x = 1000;
				tmp.z = 1000;
				Target.transform.position = tmp;

				// A negative d is how far behind the start the target was sent, so the wait equals
				// the time to walk that distance at the original speed.
				float duration = Mathf.Abs(d) / Target.getOriginalSpeed(); 
				yield return new WaitForSeconds(duration);
				if(Target == null) {
					Target = null;
					GuiPowerupsManager.Instance.ReturnTeleporter(this);
					yield break;
				}
				Target.transform.position = starting_wp.transform.position;
			}
			Target.setTeleporting(false);
			Target = null;
			
			yield return new WaitForSeconds(Emitter.duration);
			GuiPowerupsManager.Instance.ReturnTeleporter(this);
		}
	}
}
