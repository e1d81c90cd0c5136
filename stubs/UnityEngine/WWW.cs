// Stand-in for Unity's WWW and WWWForm: posts the form's fields, URL-encoded, over real HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		public string text = "";
		public string error;

		public bool isDone { get { return done; } }

		public WWW(string url, WWWForm form) { Post(url, form); }

		async void Post(string url, WWWForm form) {
			try {
				HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError) {
				error = "Could not resolve host: " + new Uri(url).Host;
			}
			catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}
	}
}
