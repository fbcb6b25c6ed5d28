/*
 * Singleton entry point for HTTP requests. It keeps a default header set and forwards each request
 * to the coroutine of whichever HttpBaseController is assigned or found in the scene. Overloads
 * without a headers argument use the stored set; the others pass the caller's headers straight
 * through.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HTTP;

public class HttpManager : Singleton<HttpManager>
{
	public HttpBaseController httpController;
	private Dictionary<string, string> headers = new Dictionary<string, string>();

	#region implemented abstract members of MonoBehaviour

	void Awake() {
		// Runs only when no controller is assigned in the inspector. If none exists in the scene
		// either, starting any request throws on the null controller.
		if(httpController == null)
			httpController = GameObject.FindObjectOfType<HttpBaseController>();
	}

	#endregion

	public void SetHeaders(Dictionary<string, string> headers)
	{
		// Stores the caller's dictionary itself, so later AddHeader and ReamoveHeader calls also
		// change that dictionary.
		this.headers = headers;
	}

	public void AddHeader(string key, string value)
	{
		headers[key] = value;
	}

	public void ReamoveHeader(string key)
	{
		headers.Remove (key);
	}

	public IEnumerator PostRequest(string url, Dictionary<string, string> postParams,
			Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		// StartCoroutine lets a caller yield on this method until the controller's request
		// finishes and its callback has run.
		yield return StartCoroutine(PostRequest (url, postParams, this.headers, successCallback, errorCallback));
	}

	public IEnumerator PostRequest(string url, Dictionary<string, string> postParams, 
	                                Dictionary<string, string> headers,
		Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		yield return StartCoroutine (httpController.Post (url, postParams, headers, successCallback, errorCallback));
	}

	public IEnumerator PostRequest(string url, string postData,
			Dictionary<string, string> headers,
		Action<HttpResult> successCallback, Action<HttpResult> errorCallback) { 
		yield return StartCoroutine (httpController.Post (url, postData, headers, successCallback, errorCallback));
	}

	public IEnumerator GetRequest(string url, Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		yield return StartCoroutine(GetRequest (url, this.headers, successCallback, errorCallback));
	}

	public IEnumerator GetRequest(string url, Dictionary<string, string> headers,
		Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		yield return StartCoroutine (httpController.Get (url, headers, successCallback, errorCallback));
	}
}
