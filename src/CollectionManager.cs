/*
 * A scene singleton that loads the total play time, wakes each droppable and picks a tap radius to
 * suit the screen width. Short taps that miss the UI are sphere-cast into the scene, and the first
 * Collectable hit is picked up. Each kill gives every droppable a chance to drop its item at the
 * top of the killed object. On destroy, the play time accumulated this level is saved.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectionManager : MonoBehaviour
{
    public AudioClip collectionFullSfx;
    
        public	AudioClip powerUpUseSfx;
    
    public float SphereCastSizeiPhone;
    
        public float SphereCastSizeiPad;
    
    private float SphereCastSize;
    
    private float timePlayed;

    public Droppable[] collectables;

    [NonSerialized]
    public static CollectionManager instance;

    public CollectionManager()
    {
        SphereCastSizeiPhone = 2.5f;
        SphereCastSizeiPad = 1.0f;
        SphereCastSize = 1;
    }

        public virtual void Awake() {
		instance = this;
		if(SessionManager.instance)
			SessionManager.retrieveData(							new string[] { "timePlayed" },
				delegate( Hashtable response ) { timePlayed = Convert.ToSingle(response["timePlayed"]); } );

		foreach(Droppable droppable in collectables)
			droppable.Awake();
			
		// Screens 1024 pixels wide or more use SphereCastSizeiPad (1.0 by default); narrower ones
		// use the larger SphereCastSizeiPhone (2.5).
		if(Screen.width >= 1024)
			SphereCastSize = SphereCastSizeiPad;
		else {
			SphereCastSize = SphereCastSizeiPhone;
		}
	}

	// Save stats on level change
	public virtual void OnDestroy() {
		instance = null;
		Hashtable vars = new Hashtable();
		// The saved total is the loaded value plus time in this level; for example, 300 + 45
		// stores 345.
		vars.Add("timePlayed", timePlayed + Time.timeSinceLevelLoad);
		SessionManager.storeData(vars, null);
	}
    
        public virtual void Start() {
		PointerManager.instance.AddInputListener(0.5f, OnInput);
	}
	
	private float pressTime;

	public virtual void OnInput(POINTER_INFO ptr) {
		// short press
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			pressTime = Time.realtimeSinceStartup;

		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		// Only taps released within 0.2 real seconds of the press count. A press at 10.0 released
		// at 10.15 passes, while a release at 10.3 is ignored.
		if(Time.realtimeSinceStartup - pressTime > 0.2f)
			return;
		if(UIManager.instance.DidPointerHitUI(ptr.id))
			return;

		Ray ray = Camera.main.ScreenPointToRay ( ptr.devicePos );

		// The radius is the one chosen for the screen's width.
		RaycastHit[] hit = Physics.SphereCastAll(ray, SphereCastSize, float.PositiveInfinity);

		// The first Collectable in the returned array is picked up, and the pointer event is
		// consumed so only one item is taken per tap.
		for(int i = 0; i < hit.Length; i ++) {
			var coll = hit[i].transform.GetComponent(typeof(Collectable)) as Collectable;
			if(coll != null) {
				coll.OnPickup();
				PointerManager.instance.UseCurrentEvent();
				break;
			}
		}
	}
    
        public virtual void OnKilled(GameObject obj) {
		float boost = 1.0f;

		// no drop on the final kill of the last wave
		if(!AttackerSpawner.instance || (GameObject.FindGameObjectsWithTag("Attacker").Length <= 1 && GameControl.instance.getWaveCount() == AttackerSpawner.instance.currentWave))
			return;
		
		foreach(Droppable droppable in collectables) {
			var itemGO = droppable.item as GameObject;
			// Each item's chance takes only its own boost.
			boost = 1.0f;

			if(itemGO)
				boost *= itemGO.GetComponent<Collectable>().getProbabilityBoost();
			// Cooldowns are measured in total played time, the same measure that Droppable stores.
			if(droppable.CanDrop(boost, timePlayed + Time.timeSinceLevelLoad)) {
				GameObject item = drop(droppable.item, obj);
				Collectable collectable = item.transform.GetComponent<Collectable>();
				if(collectable != null)
					collectable.OnDroppedFromZombie();
			}
		}
	}
    
    public virtual GameObject drop(UnityEngine.Object item, GameObject obj) {
        // The drop appears at the top centre of the killed object's collider.
        Vector3 pos = obj.transform.collider.bounds.center + obj.transform.collider.bounds.extents.y * Vector3.up;

		// Items that implement IDroppable, such as a CollectionSet, create their own object.
		// Anything else is treated as a prefab and instantiated through Recycling.
		var droppable = item as IDroppable;
		if(droppable != null)
			return droppable.drop(pos);
		GameObject go = (item as GameObject);
		return Recycling.Instantiate(go, pos, go.transform.rotation);
	}
}
