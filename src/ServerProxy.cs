/*
 * Talks to a game web service, adding the session id to every request URL and keeping player state
 * (credits, allies, levels won, extra maps) that asynchronous responses fill in. Most methods send
 * a query through api and handle the WWW response in a ResponseCallback lambda, which updates
 * fields or calls the caller's callback. The lazy getters create an empty container, start a load,
 * and return false, empty or null until the response arrives. The api override, retrieveChunk and
 * waitForChunk share chunkQuery and chunkDataCallbacks so that retrieveData requests made close
 * together go out as one batched call.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class ServerProxy : WebServiceProxy
{
	/// <summary>
	/// Not serialized, so it starts empty from the constructor; setSession sets it and getUrl
	/// appends it to request URLs.
	/// </summary>
	[System.NonSerialized]
	public string sessionId;
	public string sessionParam;
	public int credits;
	/// <summary>
	/// Seconds that retrieveChunk waits after the first batched retrieveData request before it
	/// sends the combined query.
	/// </summary>
	public float throttle = 0.3f;
	/// <summary>
	/// Maps each level name to whether its stored score had health above zero. Null means not
	/// loaded yet, and OnGameOver sets it back to null so the next query reloads it.
	/// </summary>
	public System.Collections.Hashtable levelsWon;
	
	/// <summary>
	/// Element 0 is the current player, because loadAllies marks the first entry as me.
	/// </summary>
	private UnityScript.Lang.Array allies;
	private UnityScript.Lang.Array extraMaps;
	/// <summary>
	/// Non-null only while a batch is being gathered, which tells api whether a retrieveChunk is
	/// already waiting.
	/// </summary>
	private UnityScript.Lang.Array chunkDataCallbacks;
	/// <summary>
	/// Comma-joined values of the pending retrieveData requests; for example "a" followed by "b"
	/// gives "a,b".
	/// </summary>
	private string chunkQuery;

	public ServerProxy()
	{
		this.sessionId = string.Empty;
		this.sessionParam = "sessionid";
	}
	
	/// <summary>
	/// Treats utc as seconds since the Unix epoch and converts it to local time. A moment after
	/// today's midnight shows as a short time, and anything earlier shows as a short date.
	/// </summary>
	public static string TimeFromUTC(float utc)
	{
		System.DateTime datetime = System.DateTime.SpecifyKind(new System.DateTime(1970, 1, 1), System.DateTimeKind.Utc);
		datetime = datetime.AddSeconds(utc).ToLocalTime();
		return datetime > System.DateTime.Today ? datetime.ToString("t") : datetime.ToString("d");
	}

	public override void setServerURL(string url)
	{
		this.apiUrl = url;
	}

	/// <summary>
	/// Stores the session, then asks the server for a Facebook access token and passes the response
	/// text to setFacebookAccessToken.
	/// </summary>
	public override void setSession(string sessionId)
	{
		this.sessionId = sessionId;
		api("facebook/access_token", new Hash(), new ResponseCallback(response =>
		{
			this.setFacebookAccessToken(response.text);
		}));
	}
	
	public override void setSessionParam(string sessionParam)
	{
		this.sessionParam = sessionParam;
	}
	
	public override void setFacebookAccessToken(string token)
	{
		Facebook.instance.accessToken = token;
		Facebook.instance.api("me/apprequests", new Hash(), new ResponseCallback(response =>
		{
			var vars = (Hashtable)Json.parse(response.text);
			var requests = vars["data"] as UnityScript.Lang.Array;
		}));
	}
	
	public override void refreshStatus()
	{
		loadAllies();
	}
	
	/// <summary>
	/// In the editor the Facebook delete call is skipped and the callback runs at once. Otherwise
	/// it runs after the delete request answers; in both cases it receives the request.
	/// </summary>
	public override void deleteRequest(Hashtable request, ICallable callback)
	{
		if (Application.isEditor)
		{
			callback.Call(new object[] { request });
		}
		else
		{
			Facebook.instance.api((string)request["id"], new Hash { { "method", "delete" } }, new ResponseCallback(response =>
			{
				callback.Call(new object[] { request });
			}));
		}
	}
	
	/// <summary>
	/// The ally list reloads and the callback runs only when the server answers exactly "true".
	/// </summary>
	public override void acceptAlly(Hashtable request, ICallable callback)
	{
		api("add_ally", new Hash { { "user_id", (request["from"] as Hashtable)["id"] } }, new ResponseCallback(response =>
		{
			if (response.text != "true") return;
			this.loadAllies();
			callback.Call(new object[] { request });
		}));
	}
	
	/// <summary>
	/// Request data is split on dots. Part 1 is the level stored as unlocked and part 2 is the
	/// level loaded; for example "x.A.B" unlocks A and loads B.
	/// </summary>
	public override void acceptMap(Hashtable request, ICallable callback)
	{
		// Captured now so the widget's GUI code can restore the same skin when it runs on later
		// frames.
		var skin = GUI.skin;
		var levelName = request["data"].ToString().Split('.')[1];
		api("storeData", new Hash { { levelName, "unlocked" } }, new ResponseCallback(response =>
		{
			if (response.text != "true") return;
			// Resets the cache entry for the retrieveData query on this level.
			resetCache("retrieveData", new Hash { { "values", levelName } });
			Rect promptWindow = default(Rect);
			Widget.Create((object self) =>
			{
				GUI.skin = skin;
				promptWindow = GUILayout.Window(GUIUtility.GetControlID(FocusType.Passive), promptWindow, (int id) =>
				{
					CompositeControls.BeginModalWindow(id);
					var labelStyle = new GUIStyle(GUI.skin.label);
					labelStyle.alignment = TextAnchor.MiddleCenter;
					GUILayout.Label("Do you want to play the map now?", labelStyle, GUILayout.ExpandHeight(true));
					GUILayout.BeginHorizontal();
					
					if (GUILayout.Button("Yes"))
					{
						CompositeControls.BreakModalWindow();
						callback.Call(new object[] { request });
						Destroy((UnityEngine.Object)self);
						Loader.LoadLevel((request["data"] as string).Split('.')[2]);
					}
					
					if (GUILayout.Button("No", "noButton"))
					{
						CompositeControls.BreakModalWindow();
						Destroy((UnityEngine.Object)self);
						callback.Call(new object[] { request });
					}
					
					GUILayout.EndHorizontal();
					CompositeControls.EndModalWindow();
				
				}, "Extra Map", GUI.skin.GetStyle("promptWindow"));
				// Centers the window after layout has sized it; the first frame starts from a zero
				// Rect.
				promptWindow.x = (Screen.width - promptWindow.width) / 2;
				promptWindow.y = (Screen.height - promptWindow.height) / 2;
			});
		}));
	}
	
	public override bool isConnected()
	{
		return this.sessionParam != string.Empty && this.sessionId != string.Empty;
	}

	public override void OnGameOver(ICallable callback)
	{
		// No score is sent in the editor or without a session, but the callback still runs.
		if (string.IsNullOrEmpty(this.sessionId) || Application.isEditor)
		{
			callback.Call(new object[0]);
			return;
		}
		var player = Player.instance;
		var param = new Hash();
		param["level"] = Loader.loadedLevelName;
		param["money"] = player.getMoney();
		param["health"] = player.getHealth();
		param["elapsedTime"] = Time.timeSinceLevelLoad;
		param["kills"] = player.kills;
		param["total"] = player.points;
		this.api("store_score", param, new ResponseCallback(response =>
		{
			// Clears the player's cached scores and levelsWon so that both reload after the new
			// score.
			if (this.allies != null && this.allies.length > 0)
				(this.allies[0] as AllyInfo).scores = null;
			this.levelsWon = null;
			callback.Call(new object[0]);
		}));
	}
	
	public override string getUrl(string name, Hashtable @params)
	{
		// Cloned so that adding the session parameter leaves the caller's table unchanged.
		@params = (Hashtable)@params.Clone();
		if (!string.IsNullOrEmpty(this.sessionParam) && !string.IsNullOrEmpty(this.sessionId))
			@params[this.sessionParam] = this.sessionId;
		return base.getUrl(name, @params);
	}
	
	public override void loadLevelsWon()
	{
		// Asks for the current player's level and health per level, so allies must already be
		// loaded.
		this.api("level_scores", new Hash {
			{ "player", (this.allies[0] as AllyInfo).id },
			{ "values", "level|health" },
			{ "level__with", "Max__health" }
		}, new ResponseCallback(response =>
		{
			var scores = Json.parse(response.text) as IEnumerable;
			if (scores == null) return;
			foreach (object score in scores)
				levelsWon.Add(((score as Hashtable)["fields"] as Hashtable)["level"].ToString(), System.Convert.ToInt32(((score as Hashtable)["fields"] as Hashtable)["health"]) > 0);
		}));
	}
	
	public override bool isLevelWon(string name)
	{
		// The first call creates an empty table and starts the load, so it returns false until the
		// response has filled the table.
		if (levelsWon == null)
		{
			levelsWon = new Hashtable();
			loadLevelsWon();
			return false;
		}
		return Equals(levelsWon[name], true);
	}
	
	public override bool isLevelPlayed(string name)
	{
		if (levelsWon == null)
		{
			levelsWon = new Hashtable();
			loadLevelsWon();
			return false;
		}
		// A level counts as played if any entry exists for it, whether won or not.
		return levelsWon.ContainsKey(name);
	}

	public override bool isLevelWon(int index)
	{
		return false;
	}
	
	public override UnityScript.Lang.Array getAllies()
	{
		// Returns the same array instance, which loadAllies clears and refills in place.
		if (allies == null)
		{
			allies = new UnityScript.Lang.Array();
			loadAllies();
		}
		return allies;
	}
	
	public override void loadAllies()
	{
		this.api("allies", new Hash { { "include_me", 1 } }, new ResponseCallback(response =>
		{
			// The array is refilled in place so that references already handed out by getAllies
			// see the new entries.
			this.allies.Clear();
			var infos = (UnityScript.Lang.Array)Json.parse(response.text);
			var first = true;
			foreach (Hashtable vars in infos)
			{
				var ally = new AllyInfo(this);
				ally.gui = new GUIContent(vars["name"].ToString());
				ally.id = System.Convert.ToInt32(vars["id"]);
				ally.uid = System.Convert.ToInt64(vars["uid"]);
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(vars["total"])) ally.points = System.Convert.ToInt32(vars["total"]);
				// Only the first entry, the current player, supplies credits; the other entries
				// supply bonusEnabled instead.
				if (first)
				{
					ally.me = true;
					this.credits = System.Convert.ToInt32(vars["credits"]);
				}
				else
				{
					ally.bonusEnabled = System.Convert.ToBoolean(vars["bonusEnabled"]);
				}
				this.loadPicture(ally, vars["picture"]);
				first = false;
				this.allies.Add(ally);
			}
		}));
	}
	
	public override void loadPicture(AllyInfo ally, object url)
	{
		rawApi((string)url, new ResponseCallback(response =>
		{
			ally.gui.image = WebServiceProxy.loadTexture(response);
		}));
	}
	
	public override Coroutine pay(int amount, ICallable callback)
	{
		// When the player has too few credits, no request is sent and null is returned instead of
		// a coroutine.
		if (amount > credits)
		{
			promptToBuyCredits();
			return null;
		}
		return api("pay", new Hash { { "amount", amount } }, new ResponseCallback(response =>
		{
			var vars = Json.parse(response.text) as Hashtable;
			if (vars == null)
				return;
			// The server reports the remaining credits under "left". The callback runs only when
			// the response parses as a table.
			credits = System.Convert.ToInt32(vars["left"]);
			callback.Call(new object[0]);
		}));
	}

	public override void loadMap(string bundleUrl)
	{
		// The level name is the bundle file name without its extension; for example
		// ".../Desert.unity3d" gives "Desert".
		var levelName = System.IO.Path.GetFileNameWithoutExtension(bundleUrl);
		rawApi(bundleUrl, new ResponseCallback(response =>
		{
			var bundle = response.assetBundle;
			Loader.LoadLevel(levelName);
		}));
	}

	public override void loadMapOfTheWeek()
	{
		api("map_of_the_week", new Hash(), new ResponseCallback(response =>
		{
			// The response text is used as the URL of the map bundle.
			loadMap(response.text);
		}));
	}
		
	public override void buyAllWeeklyMaps()
	{
		api("buy_maps_of_the_week", new Hash(), new ResponseCallback(response =>
		{
			credits = System.Convert.ToInt32((Json.parse(response.text) as Hashtable)["left"]);
		}));
	}

	public override UnityScript.Lang.Array getExtraMaps()
	{
		// The first call stores an empty placeholder so later calls do not start the request
		// again, then returns null. Later calls return the placeholder until the response replaces
		// it.
		if (extraMaps == null)
		{
			extraMaps = new UnityScript.Lang.Array();
			api("all_maps_of_the_week", new Hash(), new ResponseCallback(response =>
			{
				this.extraMaps = (UnityScript.Lang.Array)Json.parse(response.text);
			}));
			return null;
		}
		return extraMaps;
	}

	public override string baseUrl
	{
		get
		{
			var url = Application.absoluteURL;
			return url.Substring(0, url.LastIndexOf("/") + 1);
		}
	}

	public override string hostUrl
	{
		get
		{
			// Authority includes the port when the URL gives one.
			var uri = new System.Uri(Application.absoluteURL);
			return uri.Scheme + "://" + uri.Authority;
		}
	}

	public override void Awake()
	{
		// In a web player the page is called with this object's name; everywhere else the current
		// sessionId is applied directly.
		if (Application.isWebPlayer)
			Application.ExternalCall("querySession", gameObject.name);
		else
			setSession(this.sessionId);
	}
	
	public override bool ready()
	{
		return base.ready() && isConnected();
	}
	
	public override void promptToBuyCredits()
	{
	}
	
	public override Coroutine api(string query, Hashtable @params, ICallable callback)
	{
		// Only retrieveData requests without a player key are batched; every other request goes
		// straight to the base api.
		if (query != "retrieveData" || @params.ContainsKey("player"))
			return base.api(query, @params, callback);
		// The first request of a batch starts a fresh query string and the throttle timer.
		if (chunkDataCallbacks == null)
		{
			chunkQuery = string.Empty;
			chunkDataCallbacks = new UnityScript.Lang.Array();
			StartCoroutine(retrieveChunk(Time.realtimeSinceStartup));
		}
		if (chunkQuery.Length > 0)
			chunkQuery += ",";
		chunkQuery += @params["values"];
		
		var request = new PendingRequest();
		request.callback = callback;
		// Each batched request registers a callback that only stores the shared response.
		// waitForChunk then hands that response to the caller's own callback.
		chunkDataCallbacks.Add(new ResponseCallback(response =>
		{
			request.response = response;
		}));
		
		return StartCoroutine(waitForChunk(request));
	}
	
	public override IEnumerator retrieveChunk(float startTime)
	{
		print("Start Chunk");
		while (Time.realtimeSinceStartup - startTime < this.throttle)
		{
			yield return new WaitForEndOfFrame();
		}
		// The list is detached before sending, so a request that arrives during the call starts a
		// new batch.
		var callbacks = this.chunkDataCallbacks;
		this.chunkDataCallbacks = null;
		// Sends all gathered values in one call, and every waiting request receives the same
		// response.
		yield return this.baseApi("retrieveData", new Hash { { "values", chunkQuery.Clone() } }, new ResponseCallback(response =>
		{
			foreach (ICallable callback in callbacks)
				callback.Call(new object[] { response });
			print("Finish Chunk " + callbacks.length);
		}));
	}

	/// <summary>
	/// Lets the coroutine reach the base api, bypassing the batching in this class's override.
	/// </summary>
	private Coroutine baseApi(string query, Hashtable @params, ICallable callback)
	{
		return base.api(query, @params, callback);
	}

	/// <summary>
	/// Checks once per frame until the batch response has been stored.
	/// </summary>
	private IEnumerator waitForChunk(PendingRequest request)
	{
		while (request.response == null)
			yield return new WaitForEndOfFrame();
		request.callback.Call(new object[] { request.response });
	}

	private class PendingRequest
	{
		public WWW response;
		public ICallable callback;
	}

	private sealed class ResponseCallback : ICallable
	{
		private readonly System.Action<WWW> handler;

		public ResponseCallback(System.Action<WWW> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler(args != null && args.Length > 0 ? args[0] as WWW : null);
			return null;
		}
	}
}
