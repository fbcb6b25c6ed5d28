// Stands in for the UniWeb plug-in (namespace HTTP): Request, Headers and Response, doing real HTTP
// through System.Net.Http. Send() starts the request and returns a Coroutine that ends when it is
// done. A non-2xx answer or an unreachable server sets `exception`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Headers
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void Set(string name, string value)
		{
			values[name] = value;
		}

		internal IEnumerable<KeyValuePair<string, string>> All
		{
			get { return values; }
		}
	}

	public class Response
	{
		public int status;
		public string message;
		public byte[] bytes;

		public string Text
		{
			get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
		}
	}

	public class Request
	{
		public string method;
		public Uri uri;
		public byte[] bytes;
		public Headers headers = new Headers();
		public Response response;
		public Exception exception;

		volatile bool done;

		public bool isDone
		{
			get { return done; }
		}

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = new Uri(uri);
		}

		public Request(string method, string uri, byte[] bytes) : this(method, uri)
		{
			this.bytes = bytes;
		}

		// POST of the form, with the form's own headers (its Content-Type).
		public Request(string uri, WWWForm form) : this("POST", uri, form.data)
		{
			foreach (KeyValuePair<string, string> h in form.headers)
				headers.Set(h.Key, h.Value);
		}

		public Coroutine Send()
		{
			Task.Run(Run);
			return EngineHost.StartDetached(WaitDone());
		}

		IEnumerator WaitDone()
		{
			while (!done)
				yield return null;
		}

		async Task Run()
		{
			try
			{
				HttpRequestMessage msg = WWW.Message(method, uri.OriginalString, bytes, headers.All);
				using (HttpResponseMessage answer = await WWW.Client.SendAsync(msg))
				{
					Response r = new Response();
					r.status = (int)answer.StatusCode;
					r.message = answer.ReasonPhrase;
					r.bytes = await answer.Content.ReadAsByteArrayAsync();
					response = r;
					if (r.status < 200 || r.status > 299)
						exception = new HttpRequestException(r.status + " " + r.message);
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			done = true;
		}
	}
}
