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
		return string.Format ("[HttpResult: text={0}, error={1}, headers={2}]", 
			  text == null ? string.Empty : Regex.Unescape(text), 
			  error == null ? string.Empty : Regex.Unescape(error), 
			  this.headers);
	}
}
