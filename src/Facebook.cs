/*
 * Talks to the Graph API and to the page's FB.ui dialogs. ui files each callback under a new
 * integer key and runs script that sends "key.responseJSON" back to this object's uiCallback,
 * which finds the callback by that key and calls it with the parsed response.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Facebook:WebServiceProxy{
	[NonSerialized] public string accessToken;
	
	public override long appId{ get{
		// Parses the text before the first '|' as a number, so "123|abc" gives 123; with no token
		// the result is 0.
		return (!string.IsNullOrEmpty(accessToken))? long.Parse(accessToken.Split("|"[0])[0]):0;
	} }
	
	[NonSerialized] public static Facebook instance;
	
	private int nextKey;
	private Hashtable callbacks = new Hashtable();
	
	public override void Reset(){
		apiUrl = "https://graph.facebook.com/";
	}
	public override void Awake(){
		if(instance) Destroy(instance.gameObject);
		instance = this as Facebook;
	}
	public override string getUrl(string query, Hashtable @params){
		if(!string.IsNullOrEmpty(accessToken)) @params["access_token"] = accessToken;
		return base.getUrl(query, @params);
	}
	public override void ui(Hashtable @params, Boo.Lang.ICallable callback){
		callbacks[++nextKey] = callback;
		var statement = "FB.ui("+Json.dump(@params)+",function(response){";
		statement += "getUnity().SendMessage(\""+name+"\",\"uiCallback\",\""+nextKey+".\"+$.toJSON(response));";
		statement += "});";		
		Application.ExternalEval(statement);
	}
	public override void uiCallback(string serialParams){
		// A limit of two splits only at the dot after the key, so dots inside the JSON stay
		// intact.
		string[] splitted = serialParams.Split(".".ToCharArray(),2);
		Boo.Lang.ICallable callback = callbacks[int.Parse(splitted[0])] as Boo.Lang.ICallable;
		callback.Call(new object[]{Json.parse(splitted[1])});
	}
}
