/*
 * Sends GET requests to apiUrl as Unity coroutines and hands each successful WWW to an ICallable
 * callback. api with a callback waits until ready() before calling rawApi, which checks the
 * response and reports failures to handleException; the first failure sets a static flag that
 * halts all later requests. The two-argument api polls a per-URL cache, and the static helpers
 * build query strings, form data and textures.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;

using Boo.Lang;

[Serializable] public class WebServiceProxy : SessionManagerInterface{
	public string apiUrl;
	public WWW currentRequest;
	/// <summary>
	/// Static, so one failure stops requests in every instance; once set, ready() returns false.
	/// </summary>
	[NonSerialized] static bool errorState;
	
	Hashtable cache;
	
	public WebServiceProxy(){
		cache = new Hashtable();
	}


	public override Coroutine rawApi(string url, ICallable callback) {
		return StartCoroutine(api(url, callback));
		
		
		IEnumerator api(string url_, ICallable callback_){
			Debug.Log(url);
			// Get the results from the server
			WWW request = new WWW(url);
			yield return request;
			
			// This seems to deal with a bug in unity
			yield return new WaitForEndOfFrame();
			
			// Handle the result, the server may acknowledge our request, but may have
			// returned an error.
			try {
				
				// Both a transport error and an empty body are turned into exceptions so they
				// reach handleException instead of the callback.
				if (!string.IsNullOrEmpty(request.error))
					throw new Exception(request.error);
				
				if (request.size == 0)
					throw new Exception("Server returned an empty response.");
				
				// Alert the server response handlers
				callback.Call(new object[]{request});
			}
			catch (Exception e) {
				handleException(url, e);
			}
		}
		
	}
	
	public override bool ready(){
		return !errorState;
	}
	
	public override void handleException(string url, Exception e){
		// Only the first failure is logged; later ones are ignored while the flag stays set.
		if (errorState) return;
		Debug.LogError(e.Message + "\n" + url + "\n" + e.StackTrace);
		errorState = true;
	}

	public override string getUrl(string query, Hashtable @params){
		return apiUrl + query + formatGetArgs(@params);
	}
	
	public override Coroutine api(string query, Hashtable @params, ICallable callback){
		return StartCoroutine(handler());
		
		IEnumerator handler(){
			while (!ready())
				yield return new WaitForEndOfFrame();
			
			yield return rawApi(getUrl(query, @params), callback);
		}
	}
	
	public override WWW api(string query, Hashtable @params){
		
		string url = getUrl(query, @params);
		// Returns null while the request is pending, because the URL is stored with a null value
		// first; later calls with the same query and params return the finished WWW until
		// resetCache removes it.
		if (cache.Contains(url))
			return cache[url] as WWW;

		cache[url] = null;
		api(query, @params, new WwwCallback(delegate(WWW response){
			cache[url] = response;
			return null;
		}));
		return null;
	}

	public override void resetCache(string query, Hashtable @params){
		string url = getUrl(query, @params);
		cache.Remove(url);
	}

	public static Texture loadTexture(WWW www) {
		int[] jpgHeader = {0xff, 0xd8, 0xff};
		int[] pngHeader = {137, 80, 78, 71};
		if (startsWith(www.bytes, jpgHeader) || startsWith(www.bytes, pngHeader))
			return www.texture;
		return null;
	}
	
	public static bool startsWith(byte[] data, int[] header) {
		for (int i = 0; i < header.Length; i++) {
			if (i >= data.Length || data[i] != header[i])
				return false;
		}
		return true;
	}
	
	public static string addUriParam(string @params, string name, string value) {
		// Example: "" with a=1 gives "?a=1", then b=2 gives "?a=1&b=2"; names and values are
		// URL-escaped.
		if (@params.Length == 0)
			@params = "?";
		else
			@params += "&";
		@params += WWW.EscapeURL(name) + "=" + WWW.EscapeURL(value);
		return @params;
	}

	public static string formatGetArgs(Hashtable args) {
		string getParams = string.Empty;
		foreach (DictionaryEntry p in args)
			getParams = addUriParam(getParams, p.Key.ToString(), p.Value.ToString());
		return getParams;
	}
	
	public static WWWForm formatPostArgs(Hashtable postArgs) {
		WWWForm form = new WWWForm();
		foreach (DictionaryEntry p in postArgs)
			form.AddField(p.Key as string, Json.dump(p.Value));
		return form;
	}
}

public class WwwCallback : ICallable {
	Func<WWW, object> handler;

	public WwwCallback(Func<WWW, object> handler) {
		this.handler = handler;
	}

	public object Call(object[] args) {
		return handler(args[0] as WWW);
	}
}
