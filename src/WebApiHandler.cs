/*
 * Calls one REST endpoint: a GET when the body is null, else a POST of the body as JSON. ApiCall is run
 * by the caller's StartCoroutine; when the reply comes it raises onSuccess with the response text, or
 * onFail with the error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class WebApiHandler {

	public delegate void ON_API_RESPONSE(string resultData);
	public event ON_API_RESPONSE onSuccess;
	public event ON_API_RESPONSE onFail;

	private string url;
	private string body;

	public WebApiHandler(string url, string body) {
		this.url = url;
		this.body = body;
	}

	public IEnumerator ApiCall() {
		WWW www;
		if (body == null) {
			www = new WWW(url);
		} else {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			www = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
		}
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			if (onSuccess != null)
				onSuccess(www.text);
		} else if (onFail != null) {
			onFail(www.error);
		}
	}
}
