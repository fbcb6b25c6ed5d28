/*
 * Base type for HTTP transports. HttpManager starts these coroutines, and subclasses override them
 * to send form posts, raw-body posts and GETs, reporting through a success or an error callback
 * with an HttpResult.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HttpBaseController : MonoBehaviour {
	
	public virtual IEnumerator Post(string url, Dictionary<string, string> postParams, 
	                                Dictionary<string, string> headers,
	                                Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		// The base versions finish after one frame and invoke neither callback.
		yield return null;
	}
	
	public virtual IEnumerator Post(string url, string postData, 
    	                            Dictionary<string, string> headers,
        	                        Action<HttpResult> successCallback, Action<HttpResult> errorCallback) { 
    	yield return null;
	}  
	
	public virtual IEnumerator Get(string url, Dictionary<string, string> headers,
	                               Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		yield return null;
	}
}
