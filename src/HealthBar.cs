/*
 * A floating health bar that follows its owner at a fixed offset, faces the main camera, and shows
 * current/max through UIProgressBar values or by scaling its own x. Indicators are hidden by
 * parking them 1000 units above their authored local position. refresh, reached through OnEnable
 * or SetSpecial, shows one indicator and stamps the time. LateUpdate disables the component after
 * hideTimeout real seconds, and OnDisable then parks the indicators again. The bar destroys itself
 * once the owner or its collider is gone.
 */
using UnityEngine;
using System;

[Serializable]
public class HealthBar : MonoBehaviour
{
	public double max=1;
	public double current=1;
	[NonSerialized]
	public Transform owner;
	public float hideTimeout=1;
	
	private float refreshTime;
	
	private Transform indicator;
	private Transform indicator_special;
	private UIProgressBar progress_bar;
	private UIProgressBar progress_bar2;
	
	public Vector3 offset=new Vector3( 0, 3.6f, 0 );
	
	public Vector3 position_on;
	public Vector3 position_off;
	public Vector3 position_on_special;
	public Vector3 position_off_special;
	
	public bool isSpecial;
	
	public void LateUpdate()
	{
		if(!owner || !owner.collider)
			GameObject.Destroy(gameObject);
		else {
			transform.rotation = Camera.mainCamera.transform.rotation;
			transform.position=owner.position+offset;
			// Real time is used, so the timeout runs even while timeScale is zero.
			if(Time.realtimeSinceStartup-refreshTime>=hideTimeout)
				enabled=false;
		}
	}
	
	public void OnDisable()
	{
		if(!indicator)
			return;
		indicator.transform.localPosition=position_off;
		if(indicator_special)
			indicator_special.transform.localPosition=position_off_special;
	}
	
	public void SetSpecial(bool val)
	{
		isSpecial=val;
		if(enabled)
			refresh();
	}
	
	public void refresh()
	{
		if(!indicator)
			return;
		enabled=true;
		// For example, current 30 and max 120 give a fill of 0.25.
		float v=(float)(current/max);
		if (progress_bar!=null) progress_bar.Value=v;
		else {
			Vector3 local_scale=transform.localScale;
			
			local_scale.x=v;
			transform.localScale=local_scale;
		}
		if (progress_bar2!=null) progress_bar2.Value=v;
		if (isSpecial) {
			indicator.transform.localPosition=position_off;
			if(indicator_special)
				indicator_special.transform.localPosition=position_on_special;
		} else {
			indicator.transform.localPosition=position_on;
			if(indicator_special)
				indicator_special.transform.localPosition=position_off_special; 
		}
		refreshTime=Time.realtimeSinceStartup;
	}
	
	public void OnEnable()
	{
		refresh();
	}
	
	/// <summary>
	/// Requires an "Indicator" child. Its authored position becomes position_on before it is
	/// parked, and the bar stays disabled until refresh.
	/// </summary>
	public void Awake () 
	{
		indicator=transform.Find( "Indicator" );
		indicator_special=transform.Find( "Indicator_special" );
		progress_bar=(UIProgressBar)indicator.transform.GetComponent( typeof(UIProgressBar) );
		enabled=false;
		position_on=indicator.transform.localPosition;
		position_off=position_on;
		position_off.y+=1000;
		indicator.transform.localPosition=position_off;
		if(indicator_special)
		{
			position_on_special=indicator_special.transform.localPosition;
			position_off_special=position_on_special;
			position_off_special.y+=1000;
			indicator_special.transform.localPosition=position_off_special;
			progress_bar2=(UIProgressBar)indicator_special.transform.GetComponent( typeof(UIProgressBar) );
		}
	}
}
