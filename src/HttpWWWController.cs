using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class HttpWWWController : HttpBaseController {
	
	public override IEnumerator Post(string url, Dictionary<string, string> postParams, 
	                                Dictionary<string, string> headers, 
	                                Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		var param = new WWWForm();
		foreach(var value in postParams){
			param.AddField(value.Key, value.Value);
		}
		
		WWW request = null;
		// A null headers dictionary selects the constructor without headers instead of failing.
		if(headers != null) {
            request = new WWW(url, param.data, headers);
        }
        else {
            request = new WWW(url, param.data);
        }

		// Yielding the WWW object suspends this coroutine until the download completes.
		yield return request;
        
        // The text, error and headers are copied into the result before Dispose releases the
        // request.
        HttpResult result = new HttpResult(request.text, request.error);
        result.headers = request.responseHeaders;
        request.Dispose();
		if (!string.IsNullOrEmpty (request.error))
			errorCallback (result);
		else
			successCallback (result);
	}

	public override IEnumerator Post(string url, string postData,
                                    Dictionary<string, string> headers,
                                    Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
        WWW request = null;
        if (headers != null)
        {
            // The string body is sent as UTF-8 bytes. A null postData throws here, before any
            // request exists.
            request = new WWW(url, Encoding.UTF8.GetBytes(postData), headers);
        }
        else
        {
            request = new WWW(url, Encoding.UTF8.GetBytes(postData));
        }

		yield return request;
		
		HttpResult result = new HttpResult(request.text, request.error);
		result.headers = request.responseHeaders;
		request.Dispose();
		if (!string.IsNullOrEmpty (request.error))
			errorCallback (result);
		else
			successCallback (result);
	}
	
	public override IEnumerator Get(string url, 
	                                Dictionary<string, string> headers, 
	                                Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		WWW request = null;
		if(headers != null) {
			// Null post data with headers keeps this request a GET.
			request = new WWW(url, null, headers);
		}
		else {
			request = new WWW(url);
		}

		yield return request;
		
		HttpResult result = new HttpResult(request.text, request.error);
		result.headers = request.responseHeaders;
		request.Dispose();

		if (!string.IsNullOrEmpty(request.error))
			errorCallback (result);
		else
			successCallback (result);
	}
}
