// unlock on starting a level
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RunCountAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Number of level starts needed to unlock.
	/// </summary>
	public int runs;
	/// <summary>
	/// This static field is shared by all instances, so only the first OnEnable while playing in
	/// this process counts a run; later ones return at once.
	/// </summary>
	[System.NonSerialized]
	public static bool running;

	public RunCountAchievement()
	{
	}

	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying) || running)
			return;
		running = true;
		SessionManager.retrieveData(new string[]{originalName}, (System.Collections.Hashtable response) =>
		{
			// With an empty current player, no run is recorded.
			if (SessionManager.instance.currentPlayer == string.Empty)
				return;
			int total = System.Convert.ToInt32(response[originalName]);

			// Once the stored total reaches runs, it is no longer increased or reported.
			if(total < runs)
			{
				total++;
				Hashtable toSave = new Hashtable();
				toSave.Add(originalName, total);
				SessionManager.storeData(toSave, (bool success) => {

					// Progress is a percentage. Example: runs 10 and total 4 report 40.
					if (total >= runs)
						unlock();
					else
						progress (total*100f/runs);

				});
			}
		});
	}

}
