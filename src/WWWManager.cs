/*
 * Sends HTTP requests to one fixed server base address and reports each finished response through
 * the OnHttpRequest event. POST adds the user number, a language code and a device name to every
 * form. Both methods hand the request to WaitForRequest, which can show a loading overlay while it
 * waits.
 */
using System;
using System.Collections;
using UnityEngine;

public class WWWManager : Singleton<WWWManager> {

	public delegate void HttpRequestDelegate (WWW www);
	/// <summary>
	/// Handlers must read the response during the call, because WaitForRequest disposes it right
	/// after raising the event.
	/// </summary>
	public event HttpRequestDelegate OnHttpRequest;

	public string serverUrl = "http://203.0.113.10/api/";

	WWW www;

	public void GET( string url ) {
		www = new WWW (serverUrl + url);
		StartCoroutine( WaitForRequest( www ) );
	}
	public WWW POST( string url, WWWForm form, bool loading=true ) {

		if (form == null) {
			form = new WWWForm ();
		}

		// A missing stored user number is sent as 0. Language is ko only on a Korean system and en
		// otherwise; device is ios only on iPhone players and android otherwise.
		form.AddField ("user_no", SecurityPlayerPrefs.GetInt ("user_no", 0));



		string language = "en";
		if (Application.systemLanguage.ToString ().CompareTo ("Korean") == 0) {
			language = "ko";
		}
		form.AddField ("language", language);


		string device = "android";
		if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
			device = "ios";
		}
		form.AddField ("device", device);


		www = new WWW (serverUrl + url, form);
		StartCoroutine( WaitForRequest( www, loading ) );
		return www;
	}

	IEnumerator WaitForRequest(WWW response, bool loading=true) {
		GameObject loadingPrefab = null;

		if ( loading ) {
			// The overlay is parented to the main camera and destroyed once the response has
			// arrived.
			loadingPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Loading"), Vector3.zero, Quaternion.identity);
			loadingPrefab.transform.parent = Camera.main.transform;
			loadingPrefab.transform.localScale = Vector3.one;
		}

		while (!response.isDone) {
			yield return response;
			yield return new WaitForSeconds(0.2f);

			if( loadingPrefab && loading ) {
				Destroy(loadingPrefab);
			}
			Debug.Log("response : "+response.text);

			if( OnHttpRequest != null )
				OnHttpRequest(response);	
		}
		
		response.Dispose ();

		yield break;
	}
}
