/*
 * Carries one HTTP response to the callbacks: body text, error text and, when the WWW controller
 * fills them, the response headers.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class HttpResult  {
	
	public string text;
	public string error;
	public Dictionary<string, string> headers;
	
	public HttpResult (string text, string error) {
		this.text = text;
		this.error = error;	
	}
	
	public override string ToString ()
	{
		// A null text or error prints as empty; headers print through the dictionary's own
		// ToString.
		return string.Format ("[HttpResult: text={0}, error={1}, headers={2}]", 
			  text == null ? string.Empty : Unescape(text), 
			  error == null ? string.Empty : Unescape(error), 
			  this.headers);
	}

	// Text with a backslash that is no escape is shown as it came.
	static string Unescape(string s)
	{
		try { return Regex.Unescape(s); }
		catch (System.ArgumentException) { return s; }
	}
}
