/*
 * A set of collectable items, each drawn with a chance in proportion to its probability. Their
 * owned counts sit in stock under keys of the form "Collection.<name>.<item>". Initialize clears
 * every count to zero, totals the weights, then adds the counts saved in SessionManager. The
 * collection can be traded once every item is held at least once. trade shows a modal prompt; a
 * Yes removes one of each item, stores the stock and then pays tradeValue credits.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class Collection : ScriptableObject
{
        public string visibleName;

    public CollectionItem[] items;
    
    public Collection()
    {
        items = new CollectionItem[0];
        tradeValue = 1;
    }
    
    public int tradeValue;
    
    private Hashtable stock;
    
    private float sumWeights;
    
    [NonSerialized]
    private static Widget widget;
    
        public virtual void Initialize() {
		// resetStock adds to sumWeights, so it is cleared here first; otherwise each Initialize
		// would inflate the total and skew drawItem.
		sumWeights = 0;
		stock = new Hashtable();
		resetStock();
		if(!SessionManager.instance)
			return;

		SessionManager.retrieveData(new string[] { "Collection."+name+".*" },
				delegate(Hashtable data) {
					if(data == null)
						return;
					foreach(DictionaryEntry kvp in data) {
						// Only keys of the current items are merged, and saved values are added to
						// the zeros set by resetStock.
						if(stock.ContainsKey(kvp.Key)) {
							int value = RuntimeServices.UnboxInt32(stock[kvp.Key]);
							value += int.Parse((kvp.Value as String));
							stock[kvp.Key] = value;
						}
					}
				});
	}
    
    public virtual void resetStock() {
		foreach(CollectionItem item in items) {
			stock[getItemName(item.name)] = 0;
			sumWeights += item.probability;
		}			
	}
	
	public virtual int getAmount(String itemName) {
		// A collection that was never initialized loads its stock on first use; getAmount,
		// PickedUp and tradable all do this.
		if(stock == null)
			Initialize();
        return RuntimeServices.UnboxInt32(stock[getItemName(itemName)]);
    }
    
    public virtual CollectionItem drawItem() {
		// The draw walks the weights, subtracting as it goes. With weights 1 and 3 (sum 4) and a
		// roll of 2.5, the first item fails (1 < 2.5) and leaves 1.5, and the second then wins (3
		// >= 1.5). If no item matches, items[0] is returned.
		float randomWeight = UnityEngine.Random.Range(0,sumWeights);
		foreach(CollectionItem item in items) {
			if(item.probability >= randomWeight)
				return item;
			randomWeight -= item.probability;
		}
			
		return items[0];
	}
	
	public virtual string getItemName(string item) {
		return "Collection."+name+"."+item;
	}
	
	public virtual void PickedUp(CollectionItem obj) {
		// Remove currently showing item;
		UnityEngine.Object.Destroy(widget);
		
		if(stock == null)
			Initialize();
	}

	public virtual bool tradable {
		get {
			if(stock == null)
				Initialize();

			// Any count at zero or below blocks trading. Counts {2, 1, 0} give false, and an empty
			// stock also gives false.
			foreach(int value in stock.Values) {
				if(value <= 0)
					return false;
			}
			return stock.Count > 0;
		}
	}

	public virtual void trade(Texture credits) {
		var self = this;
		Rect prompt = new Rect(0,0,0,0);
		var oldSkin = GUI.skin;
		bool selling = false;
		
		Widget.Create( delegate(object widget) {
			// On the first pass the window size is still unknown, so it is drawn fully transparent
			// until it has been measured and centred.
			if(prompt.width == 0)
				GUI.color = new Color(0,0,0,0);
			GUI.skin = oldSkin;
			prompt = GUILayout.Window(GUIUtility.GetControlID( FocusType.Passive ), prompt, delegate(int id) {
					CompositeControls.BeginModalWindow(id);
					GUILayout.Label("Do you want to sell this collection for");
					GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUIStyle style = new GUIStyle((GUIStyle)"label");
						style.margin.top = 8;
						GUILayout.Label(""+self.tradeValue, style);
						GUILayout.Label(new GUIContent("?", credits));
						GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
						if(GUILayout.Button("Yes") && !selling) {
							// Selling removes one of each item, and the credits are paid only
							// after the stock has been stored. Yes sells once.
							selling = true;
							foreach(CollectionItem item in items) {
								var value = RuntimeServices.UnboxInt32(self.stock[self.getItemName(item.name)]);
								value -= 1;
								self.stock[self.getItemName(item.name)] = value;
							}							
							SessionManager.storeData(self.stock, delegate(bool response) {
								SessionManager.instance.pay(-self.tradeValue, new EmptyCallback());
									CompositeControls.BreakModalWindow();
									UnityEngine.Object.Destroy((UnityEngine.Object)widget);
							});
						}
						if(GUILayout.Button("No", "noButton")) {
							CompositeControls.BreakModalWindow();
							UnityEngine.Object.Destroy((UnityEngine.Object)widget);
						}
					GUILayout.EndHorizontal();
					CompositeControls.EndModalWindow();
			}, "Trade", "promptWindow");
			// The window is centred using the size GUILayout returned for it, which is why
			// positioning follows the Window call.
			prompt.x = ( UnityEngine.Screen.width - prompt.width ) / 2;
			prompt.y = ( UnityEngine.Screen.height - prompt.height ) / 2;
		});
	}

	/// <summary>
	/// A callable that does nothing, passed to pay as a callback that needs no follow-up.
	/// </summary>
	private class EmptyCallback : Boo.Lang.ICallable
	{
		public object Call(object[] args) {
			return null;
		}
	}
}
