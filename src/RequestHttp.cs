/*
 * Sends HTTP requests through Unity's WWW as coroutines and passes the response text to a
 * callback. Post adds every entry of the shared static data as form fields, waits for the request,
 * and on error logs and never calls back. Get calls back with the text without checking for an
 * error.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RequestHttp {
	/// <summary>
	/// Entries stay between calls and are sent with every Post.
	/// </summary>
	public static Dictionary<string,string> data = new Dictionary<string, string>();
	public static IEnumerator Post(string Url, RequestHttpCallBack callback) {
		WWWForm form = new WWWForm();
		foreach(KeyValuePair<string,string> pair in data){
			form.AddField(pair.Key,pair.Value);
		}		

		WWW post = new WWW(Url, form);
		
		yield return post;
		
		if (post.error!= null)
		{
			Debug.Log("无法连接\n请检查您的网络");
			
			yield break;
		}
		callback(post.text);		
	}
	
	public static IEnumerator Get(string Url, RequestHttpCallBack callback) {

		WWW get = new WWW(Url);
		
		yield return get;
		
		callback(get.text);
		
	}
}
