/*
 * Keeps the player's saved progress, credits and pending social-platform requests in one nested
 * Hashtable that is read from and written to cloud storage as JSON. Reads through retrieveData and
 * writes through storeData run at once when that table is loaded; otherwise they wait in a static
 * queue that ProcessDataQueue drains once ReadData or MergeReadData fills it. Credits are not kept
 * as one number but worked out on demand from per-device counters plus stars fields. Purchases,
 * leaderboard scores and achievements go out through proxy objects and a stored request list that
 * a coroutine replays one entry at a time while the local user is authenticated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityScript.Lang;

using UnityEngine.SocialPlatforms;


[System.Serializable]
public class SessionManager : SessionManagerInterface
{

	/// <summary>
	/// Awake sets this to the newest instance, and the static queued actions reach the save data
	/// through it.
	/// </summary>
	[NonSerialized]
	public static SessionManager instance;
	public Product[] products;
	public string gameCenterProfileChangedPrompt = null;
	public string gameCenterMigrationPrompt = null;
	/// <summary>
	/// The whole save file: one per-player Hashtable under each player id, plus top-level "Version"
	/// and "AlreadyAuthenticated". It stays null until the first read, and while it is null, reads
	/// and writes are queued.
	/// </summary>
	Hashtable data = null;
	/// <summary>
	/// Filled from the prompt's text the first time it is shown, because that text is then
	/// overwritten with the formatted result and the placeholder would otherwise be lost.
	/// </summary>
	string anonymousWarningTemplate = null;
	/// <summary>
	/// The last prompt that was shown; PlayerChanged waits while it is still active.
	/// </summary>
	GameObject visiblePrompt = null;
	public String totalLeaderboard;
	public String totalLeaderboardId;
	/// <summary>
	/// OnGameOver clears this on each call and sets it to the level name only when that level had
	/// no stars stored before.
	/// </summary>
	[NonSerialized]
	public string wonLevel = string.Empty;
	[NonSerialized]
	public bool improvedResult;
	[NonSerialized]
	public object campaignLeaderboard;
	[NonSerialized]
	public object campaignLeaderboardId;
	[NonSerialized]
	public string visibleLevelName;
	public int difficultyLevel = 2;
	public LevelInfo levelInfo;
	public Transform loadingPanel;
	public string cloudPrompt;
	bool showCampaignFinishedMessage;
	bool showGameCenterWarning;
	/// <summary>
	/// storeData sets this and StoreData clears it, so StoreIfDirty writes only when there are
	/// unsaved changes.
	/// </summary>
	bool dirtyData = false;

 	/// <summary>
 	/// Listeners get the total from getCredits after each change; Reset sends them 0.
 	/// </summary>
 	private System.Action<int> OnCreditsChange;


	[Serializable]
	public class Product
	{
		public string identifier;
		/// <summary>
		/// Filled by ProductsList or SetupPrices at run time and never saved.
		/// </summary>
		[NonSerialized]
		public string price;
    	public int Stars;

    	/// <summary>
    	/// The bundle identifier, a dot, then identifier; for bundle "b" and identifier "stars10"
    	/// this gives "b.stars10". FindProduct matches on this full form, so purchase messages must
    	/// carry it.
    	/// </summary>
    	public virtual string FullIdentifier
    	{
    		get
	    	{
	    		return SystemInfoProxy.GetBundleIdentifier() + "." + identifier;
	    	}
    	}
	}

	public override void  EnableCampaignFinishedMessage()
	{
		showCampaignFinishedMessage = true;
	}

	public override Level CurrentLevel
	{
		get
		{
			return levelInfo.getLevel(Application.loadedLevelName);
		}
	}

	/// <summary>
	/// A campaign level with index 4 gives "5". A survival level with index 12, when
	/// CampaignLevelCount is 10, gives "sur_2". An unrecognised scene gives "&lt;unknown&gt;".
	/// </summary>
	public override string GetCurrentLevel()
	{
		Level level = levelInfo.getLevel(Application.loadedLevelName);
		if (level == null)
		{
			return "<unknown>";
		}
		else
		{
			if (level.MissionType != EMissionType.Survival)
			{
				return "" + (level.index + 1).ToString();
			}
			else
			{
				return "sur_" + (level.index - levelInfo.CampaignLevelCount);
			}
		}
	}

	/// <summary>
	/// Adds up every device counter in CreditsStore, subtracts every counter in SpentCreditsStore,
	/// then adds each playerData value whose key starts with "Stars.". For example, credits {A:50,
	/// B:20}, spent {A:30}, Stars.L1=3 and Stars.L2=2 give 50+20-30+3+2 = 45. It returns 0 while
	/// data is not loaded.
	/// </summary>
	public	override int getCredits()
	{
		int value;
		if (playerData == null)
		{
			value = 0;
		}
		else
		{
			int total = 0;
			System.Collections.IEnumerator creditsEnumerator = UnityRuntimeServices.GetEnumerator(CreditsStore);
			while (creditsEnumerator.MoveNext())
			{
				DictionaryEntry credit = (DictionaryEntry)creditsEnumerator.Current;
				total += Convert.ToInt32(credit.Value);
			}
			System.Collections.IEnumerator spentEnumerator = UnityRuntimeServices.GetEnumerator(SpentCreditsStore);
			while (spentEnumerator.MoveNext())
			{
				DictionaryEntry spent = (DictionaryEntry)spentEnumerator.Current;
				total -= Convert.ToInt32(spent.Value);
			}
			System.Collections.IEnumerator dataEnumerator = UnityRuntimeServices.GetEnumerator(playerData);
			while (dataEnumerator.MoveNext())
			{
				DictionaryEntry dataEntry = (DictionaryEntry)dataEnumerator.Current;
				string s = (dataEntry.Key as string);
				if (!(s.StartsWith("Stars.")))
				{
					continue;
				}
				total += Convert.ToInt32(dataEntry.Value);
			}
			value = total;
		}
		return value;
	}

	/// <summary>
	/// Creates the nested table the first time it is asked for, so it becomes part of the save on
	/// the next StoreData. It needs loaded data, because playerData is null before then.
	/// </summary>
	public	override Hashtable GetStore(string id)
	{
		Hashtable store = (playerData[id] as Hashtable);
		if (store == null)
		{
			store = new Hash();
			playerData[id] = store;
		}
		return store;
	}

	public	override Hashtable CreditsStore
	{
		get
		{

			return GetStore("CreditsStore");
		}
	}

	public	override Hashtable SpentCreditsStore
	{
		get
		{

			return GetStore("SpentCreditsStore");
		}
	}

	/// <summary>
	/// SetupDefaults creates this on first run. Credit counters are keyed by it, so each device
	/// changes only its own slot.
	/// </summary>
	public	override string DeviceId
	{
		get
		{
			return PlayerPrefs.GetString("DeviceId");
		}
	}

 public	override void addCredits(int val)
	{
		AddToStore(val, CreditsStore);
		if (OnCreditsChange != null)
		{
			OnCreditsChange(getCredits());
		}
	}

 /// <summary>
 /// Spending raises a separate spent counter instead of lowering the credits counter. Both counters
 /// only grow, which lets merges take each device's values directly.
 /// </summary>
 public	override void spendCredits(int val)
	{
		AddToStore(val, SpentCreditsStore);
		if (OnCreditsChange != null)
		{
			OnCreditsChange(getCredits());
		}
	}

	/// <summary>
	/// A missing key reads as 0 through Convert.ToInt32(null). For example, a stored 5 plus 3 is
	/// saved as 8 under this device's id.
	/// </summary>
	public	override void AddToStore(int val, Hashtable store)
	{
		int current = Convert.ToInt32(store[DeviceId]);
		current += val;
		store[DeviceId] = current;
	}

	public	override void AddCreditsListener(System.Action<int> action)
	{
		OnCreditsChange = (System.Action<int>)Delegate.Combine(OnCreditsChange, action);
	}

	public	override void RemoveCreditsListener(System.Action<int> action)
	{
		OnCreditsChange = (System.Action<int>)Delegate.Remove(OnCreditsChange, action);
	}

	/// <summary>
	/// Callbacks waiting for a purchase result. TransactionCompleted runs all of them with the same
	/// result, whichever product each one asked for.
	/// </summary>
	Queue<System.Action<bool>> transactionQueue = new Queue<System.Action<bool>>();

	public	override void BuyCredits(string identifier, System.Action<bool> callback)
	{
		if (callback != null)
		{
			transactionQueue.Enqueue(callback);
		}
		PurchaseProxy.MakePayment(identifier, 1);
	}

	/// <summary>
	/// The message has the form "identifier|count", and a count above 0 means success. For example,
	/// "b.stars10|2" for a product with Stars 10 adds 20 credits and saves. The first successful
	/// purchase on the device also logs a one-time event guarded by a PlayerPrefs flag.
	/// </summary>
	public	override void TransactionCompleted(string message)
	{

		string[] transaction = message.Split("|"[0]);
		int success = Convert.ToInt32(transaction[1]);
		if (success > 0)
		{
			if (PlayerPrefs.GetInt("InAppPurchaseUsed", 0) == 0)
			{
				PlayerPrefs.SetInt("InAppPurchaseUsed", 1);
				FlurryProxy.LogEvent("uniquePayingUser", null);
			}
			FlurryProxy.LogEvent("purchaseMade", new Hash
			{
				{
					"IAP", transaction[0]
				}
			});
			addCredits(success * FindProduct(transaction[0]).Stars);
			StoreData();
		}
		while (transactionQueue.Count > 0)
		{
			transactionQueue.Dequeue()(success > 0);
		}
	}

	/// <summary>
	/// Array.Find returns null when no product's full identifier matches.
	/// </summary>
	public	override Product FindProduct(string identifier)
	{
		return System.Array.Find< Product>(products,delegate(Product x)
		{
			return x.FullIdentifier == identifier;
		});
	}

	/// <summary>
	/// Reads entries of the form "identifier:price" separated by "|", and skips empty entries.
	/// </summary>
	public	override void ProductsList(string message)
	{
		foreach (string s in message.Split(new char[] { "|"[0] }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] info = s.Split(":"[0]);
			Product product = FindProduct(info[0]);
			product.price = info[1];
		}
	}

	/// <summary>
	/// Prices are set only when there are at least three products; otherwise nothing changes.
	/// </summary>
	public	override void SetupPrices(string b1, string b2, string b3)
	{
		if (products.Length >= 3)
		{
			products[0].price = b1;
			products[1].price = b2;
			products[2].price = b3;
		}
	}

	 /// <summary>
	 /// Only the current singleton goes on; duplicate instances do nothing.
	 /// </summary>
	 public	override void OnEnable()
	{
		if (instance != this)
		{
			return;
		}

		StartCoroutine(onEnableInternal());

		
		// Pending changes are written before queued actions run. The processing flag is cleared
		// because a coroutine started before the object was disabled may no longer be running, and
		// the flag would otherwise block a restart.
		StoreIfDirty();
		ProcessDataQueue();
		processingRequests = false;
		StartRequestProcessing();
		// Cloud callbacks are registered again and conflicts resolved only once data exists to
		// merge into.
		if (data != null)
		{
			CloudProxy.SetCallback(gameObject.name, "ReadData", "MergeData");
			CloudProxy.ResolveConflicts();
		}
	}

	public override void TestTest(){Debug.Log("Class");}

	 public	override void OnDisable()
	{

		visiblePrompt = null;
	}

	/// <summary>
	/// Static, so actions queued before any instance exists, or before data is loaded, are kept.
	/// They run in first-in, first-out order.
	/// </summary>
	[NonSerialized]
	static Queue<System.Action> queue = new Queue<System.Action>();

	
	 public	override void ProcessDataQueue()
	{
		// Stops as soon as data is null, which leaves the rest queued.
		while (queue.Count > 0 && data != null)
		{
			queue.Dequeue()();
		}
	}

	 public	override void OnLevelWasLoaded(int level)
	{

		// Scene index 1 is the menu scene. A pending warning from PlayerChanged wins; otherwise
		// the return panel and the campaign-finished message are handled.
		if (level == 1)
		{
			GameObject menu = GameObject.Find("MainMenu");
			UIPanel mPanel = null;
			if (showGameCenterWarning)
			{
				showGameCenterWarning = false;
				if (Social.localUser.authenticated)
				{
					ShowPrompt("GameCenterWarning", gameCenterProfileChangedPrompt);
				}
				else
				{
					ShowGameCenterAnonymousWarning();
				}
			}
			else
			{
				if (gameMenuReturnPanel != string.Empty)
				{
					GameObject returnPanelObj = GameObject.Find(gameMenuReturnPanel);
					if (returnPanelObj != null)
					{

						// Brings in the named panel immediately, rebuilds its breadcrumbs from its
						// previous panels, then trims them to that number.
						UIPanelBase mReturnPanel = returnPanelObj.transform.GetComponent< UIPanelBase>();
						UIPanelManager mPanelManager = GameObject.Find("PanelManager").transform.GetComponent< UIPanelManager>();
						mReturnPanel.AddPreviousPanelsBreadCrumbs(mPanelManager);
						mPanelManager.BringInImmediate(mReturnPanel);
						mPanelManager.TrimBreadcrumbsTo(mReturnPanel.PreviousPanelsForBreadcrumbs.Length);
					}
					else
					{
						Debug.LogError("cannot find panel " + gameMenuReturnPanel);
					}
				}
				if (showCampaignFinishedMessage)
				{
					showCampaignFinishedMessage = false;
					mPanel = menu.GetComponent< UIPanel>();
					// The message is shown through a temporary delegate on the menu's next
					// transition, not at once.
					mPanel.AddTempTransitionDelegate(ShowCampaingFinished);
				}
			}
		}
	}

	 public	override void ShowCampaingFinished(UIPanelBase panel, EZTransition transition)
	{

		GameObject campaignFinished = GameObject.Find("CampaignFinished");
		// Does nothing when no "CampaignFinished" object is found; otherwise places it at z -30
		// and activates it with its children.
		if (campaignFinished)
		{
			campaignFinished.transform.position = new Vector3(0f, 0f, -30);
			campaignFinished.SetActiveRecursively(true);
		}
	}

	 public	override void ShowGameCenterMigrationWarning()
	{
		ShowPrompt("GameCenterWarning", gameCenterMigrationPrompt);
	}

	 public	override GameObject ShowPrompt(string objectName, string text)
	{
		GameObject prompt = ShowPrompt(objectName);
		if (prompt != null)
		{
			(prompt.transform.Find("Text").GetComponent< SpriteText>()).Text = text;
		}
		return prompt;
	}

	 /// <summary>
	 /// Shows nothing when no player name has been stored. The cached template is passed to
	 /// string.Format with the last name as its only argument.
	 /// </summary>
	 public	override void ShowGameCenterAnonymousWarning()
	{
		String lastName = PlayerPrefs.GetString("LastPlayerName", string.Empty);
		if (lastName == string.Empty)
		{
			return;
		}
		GameObject prompt = ShowPrompt("NotLoggedWarning");
		SpriteText textInfo = (prompt.transform.Find("Text").GetComponent< SpriteText>());
		if (anonymousWarningTemplate == null)
		{
			anonymousWarningTemplate = textInfo.Text;
		}
		textInfo.Text = string.Format(anonymousWarningTemplate, lastName);
	}

	 public	override GameObject ShowPrompt(string objectName)
	{
		GameObject prompt = GameObject.Find(objectName);
		if (prompt)
		{
			prompt.transform.position = new Vector3(0f, 0f, -30);
			prompt.SetActiveRecursively(true);
			visiblePrompt = prompt;
		}
		return prompt;
	}

	 /// <summary>
	 /// A new instance takes over the previous instance's data, so a reloaded scene does not have
	 /// to read the file again.
	 /// </summary>
	 public	override void Awake()
	{
		SessionManagerInterface.singleton = this;
		if (instance != null)
		{
			data = instance.data;
		}
		FlurryProxy.StartSession();
		instance = this;
		SetupDefaults();
	}

	 /// <summary>
	 /// A stored DeviceId marks that defaults were already written. Reset deletes all PlayerPrefs,
	 /// so the next Awake writes the defaults again.
	 /// </summary>
	 public	override void SetupDefaults()
	{
		if (PlayerPrefs.GetString("DeviceId", string.Empty) != string.Empty)
		{
			return;
		}
		PlayerPrefs.SetString("DeviceId", Guid.NewGuid().ToString());
		PlayerPrefs.SetInt("UseVibrations", 1);
		PlayerPrefs.SetFloat("MusicVolume", 0.6f);
		PlayerPrefs.SetFloat("AudioVolume", 0.9f);
	}

	 public	override void SetupPurchases()
	{
		string[] identifiers = new string[products.Length];
		for (int i = 0; i < products.Length; i++)
		{
			identifiers[i] = products[i].FullIdentifier;
		}

		PurchaseProxy.Setup(gameObject.name, "TransactionCompleted", "ProductsList", 
			identifiers);
	}

	 /// <summary>
	 /// Reads the file only when Awake did not carry data over.
	 /// </summary>
	 public	override void Start()
	{
		SetupPurchases();
		CloudProxy.SetCallback(gameObject.name, "ReadData", "MergeData");

		if (data == null)
		{
			ReadData(CloudProxy.ReadFile());

		}

		// StoreData always stamps "Version", so a missing version means this save was never
		// written. The cloud prompt appears only in that case, when the cloud is available but not
		// enabled.
		if (!CloudProxy.IsEnabled() && CloudProxy.IsAvailable() && RuntimeServices.EqualityOperator(data["Version"], null))
		{
			ShowPrompt("CloudPrompt", cloudPrompt);
		}
	}

	/// <summary>
	/// Resuming resolves cloud conflicts and pausing writes the save; pause listeners are told in
	/// both cases.
	/// </summary>
	public override void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			CloudProxy.ResolveConflicts();
		}
		else
		{
			StoreData();
		}
		if (OnLevelPause != null)
		{
			OnLevelPause();
		}
	}

	 public	override void OnApplicationQuit()
	{
		StoreData();
	}

	 /// <summary>
	 /// Used as the key into data. It is an empty string when no player is set, so progress made
	 /// without authentication lives under "".
	 /// </summary>
	 public	override string currentPlayer
	{
		get
		{
			return PlayerPrefs.GetString("CurrentPlayer", string.Empty);
		}
		protected set
		{
			PlayerPrefs.SetString("CurrentPlayer", value);
		}
	}

	 /// <summary>
	 /// When the user is already authenticated the callback runs at once with true. Otherwise
	 /// control passes to AuthenticateUser, which sends an authentication message to this
	 /// GameObject.
	 /// </summary>
	 public	override void TryAuthenticateUser(System.Action<bool> callback)
	{
		if (Social.localUser.authenticated)
		{
			callback(true);
		}
		else
		{
			AuthenticateUser(callback);
		}
	}

	 public	override void AuthenticateUser(System.Action<bool> callback)
	{
		gameObject.SendMessage("AuthenticateAndroid", 1);
	}

	 /// <summary>
	 /// On the first authenticated login for this save, anonymous progress under "" moves to the
	 /// new player, but only if that player has no data yet. Reading playerData here creates the
	 /// empty entry it checks. Outside the menu it hides the pause menu, shows a loading panel,
	 /// waits a frame and loads the menu, where OnLevelWasLoaded shows the warning. Inside the menu
	 /// it waits until any visible prompt closes.
	 /// </summary>
	 public	override IEnumerator PlayerChanged()
	{

		bool progressMigrated = false;

		currentPlayer = Social.localUser.id;
		if (Social.localUser.authenticated)
		{
			PlayerPrefs.SetString("LastPlayerName", Social.localUser.userName);
			if (data != null && RuntimeServices.EqualityOperator(data["AlreadyAuthenticated"], null))
			{
				
				// Set before the migration check, so the migration is tried at most once per save.
				data["AlreadyAuthenticated"] = true;
				Hashtable anonymousData = (data[string.Empty] as Hashtable);
				if (playerData.Count == 0 && anonymousData != null && anonymousData.Count > 0)
				{
					Debug.Log("Migrate:" + Json.dump(anonymousData));
					progressMigrated = true;
					data[currentPlayer] = data[string.Empty];
					data[string.Empty] = new Hash();
					StoreData();
				}
			}
		}

		GameObject menu = GameObject.Find("MainMenu");
		if (menu == null)
		{
			if (GuiTimeControlInterface.InterfaceInstance)
			{
				GuiTimeControlInterface.InterfaceInstance.HidePauseMenu();
				Instantiate(loadingPanel);
				yield return new WaitForEndOfFrame();
			}
			showGameCenterWarning = true;
			Application.LoadLevel("gameMenu");
		}
		else
		{
			UIPanel mPanel = menu.GetComponent< UIPanel>();
			mPanel.BringIn();
			while (visiblePrompt != null && visiblePrompt.active)
			{
				yield return (0);
			}
			if (progressMigrated)
			{
				ShowGameCenterMigrationWarning();
			}
			else if (!Social.localUser.authenticated)
			{
				ShowGameCenterAnonymousWarning();
			}
		}
	}

	 /// <summary>
	 /// The first read for a player adds an empty table to data, so even reading this changes the
	 /// save.
	 /// </summary>
	 public	override Hashtable playerData
	{
		get
		{
			if (data == null)
			{
				return null;
			}
			Hashtable current = (data[currentPlayer] as Hashtable);
			if (current == null)
			{
				current = new Hash();
				data[currentPlayer] = current;
			}
			return current;
		}
	}

	/// <summary>
	/// Pending requests as pairs of [request name, payload]. After each change the list is also
	/// copied into player data under "asyncRequests".
	/// </summary>
	UnityScript.Lang.Array asyncRequests = new UnityScript.Lang.Array();

	IEnumerator onEnableInternal()
	{
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	 /// <summary>
	 /// Does nothing while data is null. Otherwise it stamps the package version, writes all of
	 /// data as JSON and clears the dirty flag.
	 /// </summary>
	 public override void StoreData()
	{
		if (data == null)
		{
			return;
		}
		data["Version"] = VersionInfo.packageVersion;
		CloudProxy.WriteFile(Json.dump(data));
		 dirtyData = false;
	}

	 /// <summary>
	 /// Returns the whole player table; the requested keys do not filter it.
	 /// </summary>
	 public	override Hashtable retrieveData(string[] values)
	{
		return playerData;
	}

	/// <summary>
	/// When "currentTime" is among the keys, the current UTC time is stored as a file-time string
	/// before the callback runs. It always returns null, so a caller cannot yield on it to wait for
	/// the callback.
	/// </summary>
	public static Coroutine retrieveData(string[] values, CompilerGenerated.RetrieveDataCallback callback)
	{
		System.Action action = delegate
		{
			if (RuntimeServices.op_Member("currentTime", values))
			{
				instance.playerData["currentTime"] = DateTime.UtcNow.ToFileTime().ToString();
			}
			callback(instance.playerData);
		};
		if (instance && instance.data != null)
		{
			action();
		}
		else
		{
			queue.Enqueue(action);
		}
		return null;
	}

	 public	override void StoreData(Hashtable values)
	{

		storeData(values, null);
	}

	public	override void StoreIfDirty()
	{
		if (dirtyData)
		{
			StoreData();
		}
	}

	/// <summary>
	/// Copies each pair into player data and marks it dirty without writing. Saving to storage
	/// needs StoreData or StoreIfDirty. The callback always gets true.
	/// </summary>
	public static Coroutine storeData(Hashtable values, CompilerGenerated.StoreDataCallback callback)
	{
		System.Action action = delegate
		{
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(values);
			while (enumerator.MoveNext())
			{
				DictionaryEntry entry;
				entry = (DictionaryEntry)enumerator.Current;
				instance.playerData[entry.Key] = entry.Value;
				instance.dirtyData = true;
			}
			if (callback != null)
			{
				callback(true);
			}
		};
		if (instance && instance.data != null)
		{
			action();
		}
		else
		{
			queue.Enqueue(action);
		}
		return null;
	}

	public override bool ready()
	{
		return true;
	}

	 public	override Coroutine pay(int amount, ICallable callback)
	{
		callback.Call(new object[0]);
		return null;
	}

	 public	override void Cheat()
	{
		if (PlayerPrefs.GetInt("Cheats", 0) > 0)
		{
			PlayerPrefs.SetInt("Cheats", 0);
		}
		else
		{
			PlayerPrefs.SetInt("Cheats", 1);
		}
	}

	 public	override bool isCheat()
	{
		return PlayerPrefs.GetInt("Cheats", 0) > 0;
	}

	 /// <summary>
	 /// The empty save is written before PlayerPrefs are wiped, which also removes DeviceId and
	 /// CurrentPlayer.
	 /// </summary>
	 public	override void Reset()
	{
		data = new Hash();
		StoreData();
		PlayerPrefs.DeleteAll();
		if (OnCreditsChange != null)
		{
			OnCreditsChange(0);
		}
	}

	 public	override bool isLevelWon(string name)
	{
		return true;
	}

	 public	override bool isLevelWon(int index)
	{
		return true;
	}

	 public	override bool isLevelPlayed(string name)
	{
		return true;
	}

	private System.Action OnLevelFinished;
	private System.Action OnLevelPause;
	private System.Action OnPowerupConsume;


	public 	override void AddLevelFinishedListener(System.Action action)
	{
		OnLevelFinished = (System.Action)Delegate.Combine(OnLevelFinished, action);
	}

	public 	override void RemoveLevelFinishedListener(System.Action action)
	{
		OnLevelFinished = (System.Action)Delegate.Remove(OnLevelFinished, action);
	}

	public 	override void AddLevelPauseListener(System.Action action)
	{
		OnLevelPause = (System.Action)Delegate.Combine(OnLevelPause, action);
	}

	public 	override void RemoveLevelPauseListener(System.Action action)
	{
		OnLevelPause = (System.Action)Delegate.Remove(OnLevelPause, action);
	}


	public 	override void AddPowerupConsumeListener(System.Action action)
	{
		OnPowerupConsume = (System.Action)Delegate.Combine(OnPowerupConsume, action);
	}

	public 	override void RemovePowerupConsumeListener(System.Action action)
	{
		OnPowerupConsume = (System.Action)Delegate.Remove(OnPowerupConsume, action);
	}

	 public	override void FirePowerup()
	{
		if (OnPowerupConsume != null)
		{
			OnPowerupConsume();
		}
	}

	 public	override void OptionsShown()
	{
		if (OnLevelPause != null)
		{
			OnLevelPause();
		}
	}

	 public	override void OnQuitToMenu()
	{
		if (Player.instance.isSurvivialLevel)
		{
			SaveTimePlayed();
			SaveWavesSurvived();
			SaveScore();
		}
	}

	 /// <summary>
	 /// Keeps the longer time. For example, a stored "120.5" against 95 seconds now keeps 120.5,
	 /// but the key is written again either way, which marks the data dirty.
	 /// </summary>
	 public	override void SaveTimePlayed()
	{
		string timeKey = "Time." + Application.loadedLevelName;
		retrieveData(new string[]
		{
			timeKey
		}, delegate(Hashtable response)
		{
			float readTime = Convert.ToSingle(response[timeKey]);
			float currentTime = Time.timeSinceLevelLoad;
			Hash data = new Hash
			{
				{
					timeKey,
					readTime.ToString()
				}
			};
			if (currentTime > readTime)
			{
				data[timeKey] = currentTime.ToString();
			}
			storeData(data, delegate(bool res)
			{
			});
		});
	}

	 /// <summary>
	 /// Writes only when no wave record exists or the current wave is higher.
	 /// </summary>
	 public	override void SaveWavesSurvived()
	{
		string waveKey = "Waves." + Application.loadedLevelName;
		retrieveData(new string[]
		{
			waveKey
		}, delegate(Hashtable response)
		{
			object waveRead = response[
			waveKey];
			int readTime = Convert.ToInt32(waveRead);
			int currentWave = Player.instance.lastSurvivedWave;
			if (RuntimeServices.EqualityOperator(waveRead, null) || currentWave > readTime)
			{
				Hashtable data = new Hash
				{
					{
						waveKey,
						currentWave
					}
				};
				storeData(data, delegate(bool res)
				{
				});
			}
		});
	}

	 /// <summary>
	 /// Writes a higher score and then saves to storage at once.
	 /// </summary>
	 public	override void SaveScore()
	{
		string scoreKey = "Score." + Application.loadedLevelName;
		retrieveData(new string[]
		{
			scoreKey
		}, delegate(Hashtable response)
		{
			int readScore = Convert.ToInt32(response[scoreKey]);
			if (Player.instance.points > readScore)
			{
				Hash data = new Hash
				{
					{
						scoreKey,
						Player.instance.points

					}
				};
				storeData(data, delegate(bool b)
				{
					StoreData();
				});
			}
		});
	}

	 /// <summary>
	 /// Because retrieveData runs at once when data is loaded, the storeData callback (save and
	 /// OnLevelFinished) runs before the game-over callback.
	 /// </summary>
	 public	override void OnGameOver(ICallable callback)
	{
		UnityScript.Lang.Array entries = new UnityScript.Lang.Array(new string[]
		{
			"TotalScore",
			"Score." + Application.loadedLevelName,
			"Stars." + Application.loadedLevelName
		});
		Hash data = new Hash();
		string scoreKey = "Score." + Application.loadedLevelName;
		string starsKey= "Stars." + Application.loadedLevelName;
		string campaignScore = null;
		if (RuntimeServices.ToBool(campaignLeaderboard) && !Player.instance.isSurvivialLevel)
		{
			campaignScore = "Total." + campaignLeaderboard;
			entries.Add(campaignScore);
		}
		wonLevel = string.Empty;
		retrieveData((string[])entries.ToBuiltin(typeof(string)), delegate(Hashtable response)
		{
			int readScore = Convert.ToInt32(response[scoreKey]);
			int readTotalScore = Convert.ToInt32(response["TotalScore"]);
			int readCampaignScore = default(int);
			if (!string.IsNullOrEmpty(campaignScore))
			{
				readCampaignScore = Convert.ToInt32(response[campaignScore]);
			}
			// Totals change by the difference. For example, a level best of 300, a total of 1000
			// and 450 points now give a level score of 450 and a total of 1150, and the campaign
			// total also rises by 150.
			improvedResult = (Player.instance.points > readScore);
			if (improvedResult)
			{
				data[scoreKey] = Player.instance.points;
				readTotalScore += Player.instance.points - readScore;
				ReportScore(totalLeaderboard, readTotalScore, totalLeaderboardId);
				data["TotalScore"] = readTotalScore;
				if (!string.IsNullOrEmpty(campaignScore))
				{
					readCampaignScore += Player.instance.points - readScore;
					data[campaignScore] = readCampaignScore;
					ReportScore("" + campaignLeaderboard, readCampaignScore, "" + campaignLeaderboardId);
				}
			}
			// The level's own leaderboard gets every result, improved or not, when both its name
			// and id are non-empty.
			string leaderboard = levelInfo.getLevel(Application.loadedLevelName).Leaderboard;
			string leaderboardId = levelInfo.getLevel(Application.loadedLevelName).LeaderboardId;
			if (leaderboard != string.Empty && leaderboardId != string.Empty)
			{
				ReportScore(leaderboard, Player.instance.points, leaderboardId);
			}
			// A first completion with no stored score does not count as an improvement, even
			// though its score is still stored.
			if (readScore == 0)
			{
				improvedResult = false;
		}
			SaveTimePlayed();
			SaveWavesSurvived();
			// Stars are recorded only when the player survived or the level is a survival level.
			if (Player.instance.health > 0 || Player.instance.isSurvivialLevel)
			{
				object starsRead = response[starsKey];
				int readStars = Convert.ToInt32(starsRead);
				int currentStars = Player.instance.getStarsScore();
				if (RuntimeServices.EqualityOperator(starsRead, null))
				{
					wonLevel = Application.loadedLevelName;
				}
				if (RuntimeServices.EqualityOperator(starsRead, null) || readStars < currentStars)
				{
					data[starsKey] = currentStars;
				}
			}
			if (data.Count > 0)
			{
				storeData(data, delegate(bool success)
				{
					StoreData();
					if (OnLevelFinished != null)
					{
						OnLevelFinished();
					}
				});
			}
			if (callback != null)
			{
				callback.Call(new object[0]);
			}
		});
	}

	 public	override int Credits
	{
		get
		{
			return getCredits();
		}
	}

	 /// <summary>
	 /// Sends "score id" as a message (450 with id "X" becomes "450 X") and also queues a
	 /// leaderboard request whose id has the bundle prefix.
	 /// </summary>
	 public	override void ReportScore(string leaderboard, long score, string leaderboardId)
	{
		string content = score + " " +leaderboardId;

		this.gameObject.SendMessage("ReportScoreAndroid", content);

		EnqueueAsyncRequest("leaderboard", new Hash
		{
		{"id",SystemInfoProxy.GetBundleIdentifier() + "." + leaderboard},
		{"score",score}
		});
	}

	public	override void ShowAchievements()
	{
		this.gameObject.SendMessage("ShowAchievementsAndroid", 1);
	}

	 public	override void ShowLeaderboards()
	{
		this.gameObject.SendMessage("ShowLeaderboardsAndroid", 1);
	}

	public override void ShowLeaderboards(String leaderboardId)
	{

		this.gameObject.SendMessage("ShowSpecificLeaderboardsAndroid", leaderboardId);
	}

	 /// <summary>
	 /// The bundle prefix goes onto the id. At 100 or more, the notification fires once, guarded by
	 /// a stored "Achieved." flag. A request is queued on every call.
	 /// </summary>
	 public	override void PostAchievement(string achievement, float progress)
	{
		achievement = SystemInfoProxy.GetBundleIdentifier() + "." + achievement;
		Debug.Log("PostAchievement " + achievement + "=" + progress);
		if (progress >= 100f && !Convert.ToBoolean(SessionManagerInterface.GetData("Achieved."+achievement, false)))
		{
			SessionManagerInterface.StoreData("Achieved."+achievement, true);
			GameKit.NotifyAchievement(achievement);
		}
			EnqueueAsyncRequest("achievement", new Hash
			{
				{
					"id",
					achievement
				},
				{
					"progress",
					progress
				}
			});
	}

	 public	override void PostAchievementOnAndroid(string achievementId)
	{
		this.gameObject.SendMessage("PostAchievementAndroid", achievementId);
	}

	public	override void PostIncrementalAchievementOnAndroid(string achievementId)
	{
		this.gameObject.SendMessage("PostIncrementalAchievementAndroid", achievementId);
	}

	/// <summary>
	/// The callback starts processing at once when data is loaded, or later when the queue drains.
	/// </summary>
	public override void EnqueueAsyncRequest(string request, Hashtable data)
	{
		asyncRequests.Add(new object[] {request, data});
		storeData(new Hashtable {{"asyncRequests", asyncRequests}}, delegate(bool b) {StartRequestProcessing();});
	}
	
	public override void StartRequestProcessing()
	{
		// Allows only one processing coroutine at a time; StartCoroutine also needs an active
		// GameObject.
		if (!processingRequests && gameObject.active)
		{
			processingRequests = true;
			StartCoroutine(ProcessAsyncRequests());
		}
	}

	/// <summary>
	/// Works on the head of the list. ProcessRequest removes it only on success; on failure it
	/// waits a second and the same head is tried again. When the user is not authenticated it stops
	/// and leaves the list as it is.
	/// </summary>
	public override IEnumerator ProcessAsyncRequests()
	{
		while (asyncRequests.Count > 0)
		{
			if (Social.localUser.authenticated)
			{
				Debug.Log("RequestCount=" + asyncRequests.Count);
				object[] task = (object[])asyncRequests[0];
				yield return StartCoroutine(ProcessRequest((string)task[0], (Hashtable)task[1]));
			}
			else
			{
				break;
			}
		}
		processingRequests = false;
	}

	Boolean processingRequests = false;

	/// <summary>
	/// The callback clears processing and records the result. In the editor every request succeeds
	/// without contacting the platform.
	/// </summary>
	public override IEnumerator ProcessRequest(string request, Hashtable data)
	{
		bool processing = true;
		bool processingResult = false;
		System.Action<bool> callback = (bool success) =>
		{
			Debug.Log(request + " returned " + success);
			processingResult = success;
			processing = false;
		};
					Debug.Log(request + " processing " + data["id"]);
					if(Application.isEditor)
					{
						processing = false;
						processingResult = true;
					}
					else if (request == "leaderboard")
					{
						Social.ReportScore(Convert.ToInt32(data["score"]), 
							data["id"] as String, callback);
					}
					else if (request == "achievement")
					{
                        ProcessAchievement(data["id"] as String, Convert.ToSingle(data["progress"]), callback);
					}
					else
					{
						processing = false;
					}
		while (processing)
		{
			yield return new WaitForEndOfFrame();
		}
		if (processingResult)
		{
			// On success the head is removed and the shorter list is stored again.
			if(asyncRequests.Count > 0)
				asyncRequests.Shift();
			storeData(new Hashtable {{"asyncRequests", asyncRequests}}, null);
			yield return new WaitForEndOfFrame();
		}
		else
		{
			// Waits one real-time second before a retry, unaffected by time scale.
			float time = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - time < 1f)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	 public	override void ResetAchievements()
	{
		GameCenterPlatform.ResetAllAchievements(delegate(bool success)
		{
			Debug.Log("Reset Achievements: " + success);
			// Clearing the cache makes the next ProcessAchievement load achievements again.
			achievements = null;
			
		});
	}

	IAchievement[] achievements = null;


 /// <summary>
 /// Loads achievements only once and reuses the cached array after that.
 /// </summary>
 public	override void ProcessAchievement(string id, float progress, System.Action<bool> callback)
	{
			if (achievements != null)
			{
				ReportProgress(id, progress, callback);
			}
			else
			{
				Social.LoadAchievements(delegate(IAchievement[] loaded)
				{
					achievements = loaded;
					ReportProgress(id, progress, callback);
				});
			}
	}

	public override void ReportProgress(string id, float progress, System.Action<bool> callback)
	{
		
		// An unknown id gets a new achievement, which is added to the cache.
		IAchievement achievement = System.Array.Find<IAchievement>(achievements, delegate(IAchievement a) {return a.id == id;});
		if (achievement == null)
		{
			achievement = Social.CreateAchievement();
			achievement.id = id;
			achievements = (IAchievement[])RuntimeServices.AddArrays(typeof(IAchievement), achievements, new IAchievement[]{achievement});
		}
		progress = Mathf.Clamp(progress, 0.0f, 100.0f);
		
		// For example, with 40 cached, a request of 30 succeeds without reporting. A request of 60
		// sets 60 and reports it; on failure it goes back to 40 and the callback gets false, which
		// keeps the request queued.
		if (achievement.percentCompleted >= progress || achievement.completed)
		{
			Debug.Log("Already reported progress!");
			callback(true);
		}
		else
		{
			double pastProgress = achievement.percentCompleted;
			achievement.percentCompleted = progress;
			achievement.ReportProgress((bool success) =>
			{
				if (!success)
					achievement.percentCompleted = pastProgress;
				callback(success);
			});
		}
	}
	
	public override  void ReadData(string text)
	{
		MergeReadData(text);
		
		CloudProxy.ResolveConflicts();
	}
	
	/// <summary>
	/// Null text means nothing could be read; if nothing has been loaded yet, the menu is hidden.
	/// Empty text becomes an empty table.
	/// </summary>
	public override void MergeReadData(string text)
	{

		
		Debug.Log("ReadData:" + text);
		GameObject menu = GameObject.Find("MainMenu");
		if (text == null)
		{
			if (data == null && menu)
			{
				menu.SetActiveRecursively(false);
			}
			return;
		}
		Hashtable fileData = new Hash();
		if (text.Length > 0)
		{
			object dr = Json.parse(text);
			fileData = (Hashtable)(dr is Hashtable? dr : Boo.Lang.Runtime.RuntimeServices.Coerce(dr, typeof(Hashtable)));
		}
		if (menu)
		{
			menu.GetComponent<UIPanel>().BringIn();
		}
		// The first load replaces data, runs the queued actions and returns before the merge or
		// OnReadData.
		if (data == null)
		{
			data = fileData;
			ProcessDataQueue();
			return;
		}
		bool changed = false;
		IEnumerator fileEnumerator = UnityRuntimeServices.GetEnumerator(fileData);
		while (fileEnumerator.MoveNext())
		{
			DictionaryEntry entry = (DictionaryEntry)fileEnumerator.Current;
			// Top-level keys that are missing locally are added, and non-table values take the
			// file's value.
			if (!data.ContainsKey(entry.Key))
			{
				data.Add(entry.Key, entry.Value);
				changed = true;
				continue;
			}
			if (!(data[entry.Key] is Hashtable))
			{
				if (RuntimeServices.EqualityOperator(data[entry.Key], entry.Value))
				{
					continue;
				}
				data[entry.Key] = entry.Value;
				changed = true;
				continue;
			}
			object currentValue = data[entry.Key];
			Hashtable currentData = (Hashtable)(currentValue is Hashtable? currentValue : Boo.Lang.Runtime.RuntimeServices.Coerce(currentValue, typeof(Hashtable)));
			Hashtable fileEntry = (entry.Value as Hashtable);
			System.Collections.IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(fileEntry);
			while (childEnumerator.MoveNext())
			{
				DictionaryEntry childEntry = (DictionaryEntry)childEnumerator.Current;
				string s = (childEntry.Key as string);
				if (!currentData.ContainsKey(s))
				{
					currentData[s] = childEntry.Value;
					changed = true;
					continue;
				}
				// Credit stores take other devices' counters from the file. This device's own
				// counter is never overwritten, because local changes to it come first.
				if (s == "CreditsStore" || s == "SpentCreditsStore")
				{
					if (RuntimeServices.EqualityOperator(currentData[s], null))
					{
						currentData[s] = new Hash();
					}
					System.Collections.IEnumerator storeEnumerator = UnityRuntimeServices.GetEnumerator(childEntry.Value as Hashtable);
					while (storeEnumerator.MoveNext())
					{
						DictionaryEntry store = (DictionaryEntry)storeEnumerator.Current;
						Hashtable localStore = (currentData[s] as Hashtable);
						if (localStore == null)
						{
							localStore = new Hash();
							currentData[s] = localStore;
						}
						if (!RuntimeServices.EqualityOperator(store.Key, DeviceId) && 
							!RuntimeServices.EqualityOperator(store.Value, localStore[store.Key]))
						{
							localStore[store.Key] = store.Value;
							changed = true;
						}
						
					}
					continue;
				}
				// Record keys keep the larger value by CompareTo. For example, local Score.L1 300
				// against file 450 becomes 450. When types do not match, ArgumentException is
				// logged and the local value stays.
				if (s.StartsWith("Stars.") || s.StartsWith("Score.") || s.StartsWith("Waves.") || s.StartsWith("Time."))
				{
					IComparable existing = (currentData[s] as IComparable);
					IComparable entryToInsert = (childEntry.Value as IComparable);
					try
					{
						if (RuntimeServices.EqualityOperator(existing, null) || entryToInsert.CompareTo(existing) > 0)
						{
							Debug.Log("Merge Key:" + s + " " + entryToInsert + "->" + existing);
							currentData[s] = entryToInsert;
							changed = true;
						}
					}
					catch (ArgumentException e)
					{
						Debug.LogWarning(e.Message + " Merging Key:" + s + " " + entryToInsert + "->" + existing);
					}
					continue;
				}
				// Any other key that already exists keeps its local value.
				continue;
			}
			continue;
		}
		// Only a merge that changed something writes the save back and tells credit listeners the
		// new total.
		if (changed)
		{
			StoreData();
			if (OnCreditsChange != null)
			{
				OnCreditsChange(getCredits());
			}
		}
		if (OnReadData != null)
		{
			OnReadData.DynamicInvoke();
		}
	}
	
	/// <summary>
	/// Merges the file at path into memory, then marks that path as merged.
	/// </summary>
	public override void MergeData(string path)
	{
		Debug.Log("MergeData");
		MergeReadData (CloudProxy.ReadPath(path));
		CloudProxy.MarkMerged(path);
	}
}
