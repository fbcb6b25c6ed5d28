/*
 * Declares form-post and page-fetch requests whose returned enumerators run as coroutines and hand
 * an HttpResult to either the success or error callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public interface IHttpController
{
	IEnumerator
	Post(string url, Dictionary<string, string> postParams, Dictionary<string, string> headers, Action<HttpResult> successCallback, Action<HttpResult> errorCallback);

	IEnumerator
	Get(string url, Dictionary<string, string> headers, Action<HttpResult> successCallback, Action<HttpResult> errorCallback);
}
