/*
 * HTTP transport built on the HTTP.Request library. Each method copies the headers onto the
 * request, sends it and polls every frame until it is done. It then calls success with the
 * response text, or error with the exception.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using HTTP;

public class HttpUniWebController : HttpBaseController {
	public override IEnumerator Post(string url, Dictionary<string, string> postParams,
	                                Dictionary<string, string> headers,
	                                Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		var form = new WWWForm();
		foreach(var value in postParams){
			form.AddField(value.Key, value.Value);
		}

		HTTP.Request  req = new HTTP.Request(url, form);
		// A null headers dictionary throws here, because this transport has no null check.
		foreach(var h in headers)
		{
			req.headers.Set(h.Key, h.Value);
		}

		yield return req.Send();
		while (!req.isDone) yield return null;
		// On failure, the result's text holds the full exception string and its error holds the
		// message. On success, error is an empty string, not null.
		if (req.exception == null)
			successCallback(new HttpResult(req.response.Text, string.Empty));
		else
			errorCallback(new HttpResult(req.exception.ToString(), req.exception.Message));
	}
	
	public override IEnumerator Get(string url, 
                                    Dictionary<string, string> headers,
                                    Action<HttpResult> successCallback, Action<HttpResult> errorCallback)
	{
		// Built with an explicit GET method and no body.
		HTTP.Request req = new HTTP.Request("GET", url);
		foreach(var h in headers)
		{
			req.headers.Set(h.Key, h.Value);
		}
		
		yield return req.Send();
		while (!req.isDone) yield return null;
		if (req.exception == null)
			successCallback(new HttpResult(req.response.Text, string.Empty));
		else
			errorCallback(new HttpResult(req.exception.ToString(), req.exception.Message));
	}
}
