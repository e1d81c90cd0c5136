/*
 * Sends form posts to a web script and reports the outcome through events, one pair for reads and
 * one pair for writes. GetData and SendData are coroutines that the caller must run, for example
 * with StartCoroutine, since this class is not a MonoBehaviour. Each adds a method field to the
 * form and polls the request once per frame. Each ends by raising one success or failure event
 * that carries the response text and the elapsed time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Posiela a dostava data do mySQL cez web skripty
/// </summary>
public class DB_Connect {
	public event EventHandler<WWWEventArgs> onGetDataSuccess;
	public event EventHandler<WWWEventArgs> onGetDataFailed;
	public event EventHandler<WWWEventArgs> onSendDataSuccess;
	public event EventHandler<WWWEventArgs> onSendDataFailed;
	/// <summary>
	/// Seconds of Time.time allowed per request, so the limit follows scaled game time.
	/// </summary>
	static float TimeoutTime = 2;


	public IEnumerator GetData(string PHPFilePath, WWWForm form) {
		float timeStarted = Time.time;

		bool isTimedOut = false;
		// The caller's form is changed in place; reusing the same form adds a second method field.
		form.AddField("method", "get");
		WWW webRequest = new WWW(PHPFilePath, form);

		while (!webRequest.isDone) {
			// Checked once per frame; once more than 2 s have passed, the timeout error is raised
			// and the loop stops waiting without reading any response.
			if (IsTimedOut(timeStarted, TimeoutTime)) {
				RaiseGetError(WWWError.TimedOut, "timeout", Time.time - timeStarted);
				isTimedOut = true;
				break;
			}
			yield return null;
		}

		if (!isTimedOut) {
			// A transport error takes priority over the response text; host resolution failures
			// are recognised by their message text and reported as NotResolved.
			if (webRequest.error != null) {
				if (webRequest.error.Contains("not resolve host"))
					RaiseGetError(WWWError.NotResolved, "not resolved", Time.time - timeStarted);
				else {
					RaiseGetError(WWWError.Other, webRequest.error + " : " + webRequest.text, Time.time - timeStarted);
				}
			}
			else if (webRequest.text.ToLower().Contains("error")) {

				// A response whose text contains error in any letter case counts as a failure even
				// when there is no transport error.
				RaiseGetError(WWWError.Other, webRequest.text, Time.time - timeStarted);
			}
			else {
				Debug.Log("Done in: " + (Time.time - timeStarted));
				RaiseGetSuccess(webRequest.text, Time.time - timeStarted);
			}
		}
	}


	public IEnumerator SendData(string PHPFilePath, WWWForm form) {
		float timeStarted = Time.time;

		bool isTimedOut = false;

		// Same flow as GetData, but the request is marked as set and the outcome goes to the send
		// events; a resolution failure passes an empty message.
		form.AddField("method", "set");
		WWW webRequest = new WWW(PHPFilePath, form);
		while (!webRequest.isDone) {

			if (IsTimedOut(timeStarted, TimeoutTime)) {
				RaiseSendError(WWWError.TimedOut, "time out", Time.time - timeStarted);
				isTimedOut = true;
				break;
			}

			yield return null;
		}

		if (!isTimedOut) {
			if (webRequest.error != null) {
				if (webRequest.error.Contains("not resolve host"))
					RaiseSendError(WWWError.NotResolved, string.Empty, Time.time - timeStarted);
				else {
					RaiseSendError(WWWError.Other, webRequest.error + " : " + webRequest.text, Time.time - timeStarted);
				}
			}
			else if (webRequest.text.ToLower().Contains("error")) {
				RaiseSendError(WWWError.Other, webRequest.text, Time.time - timeStarted);
			}
			else {
				Debug.Log("Done in: " + (Time.time - timeStarted) + "s");
				RaiseSendSuccess(webRequest.text, Time.time - timeStarted);
			}
		}
	}

	#region Callback raise methods
	/// <summary>
	/// The failure event is raised only when a handler is attached, and it fires before the console
	/// message is written.
	/// </summary>
	void RaiseGetError(WWWError Error, string data, float TimeElapsed) {
		if (onGetDataFailed != null)
			onGetDataFailed(this, new WWWEventArgs(Error, data, TimeElapsed));
		Console.WriteLine("_ERROR_: " + Error.ToString() + " _data: " + data);
	}

	void RaiseGetSuccess(string data, float TimeElapsed) {
		if (onGetDataSuccess != null)
			onGetDataSuccess(this, new WWWEventArgs(data, TimeElapsed));
	}

	void RaiseSendError(WWWError Error, string data, float TimeElapsed) {
		if (onSendDataFailed != null)
			onSendDataFailed(this, new WWWEventArgs(Error, data, TimeElapsed));
		Console.WriteLine("_ERROR_: " + Error.ToString() + " _data: " + data);
	}

	void RaiseSendSuccess(string data, float TimeElapsed) {
		if (onSendDataSuccess != null)
			onSendDataSuccess(this, new WWWEventArgs(data, TimeElapsed));
	}
	#endregion

	/// <summary>
	/// The comparison is strictly greater, so a request that exactly reaches the limit still counts
	/// as in time.
	/// </summary>
	static bool IsTimedOut(float timeStarted, float timeout) {
		if (Time.time > timeStarted + timeout) {
			return true;
		}
		return false;
	}
}


/// <summary>
/// Carries the outcome of one request; the success constructor sets no Error, leaving it at the
/// enum's default, and HasError is true for any value other than NoError.
/// </summary>
public class WWWEventArgs : EventArgs {
	public WWWError Error;
	public string Data;
	public float TimeElapsed;

	public WWWEventArgs(WWWError Error, float TimeElapsed) {
		this.Error = Error;
		this.TimeElapsed = TimeElapsed;
	}

	public WWWEventArgs(WWWError Error, string Data, float TimeElapsed) {
		this.Error = Error;
		this.TimeElapsed = TimeElapsed;
		this.Data = Data;
	}

	public WWWEventArgs(string Data, float TimeElapsed) {
		this.Data = Data;
		this.TimeElapsed = TimeElapsed;
	}

	public bool HasError {
		get { return Error != WWWError.NoError; }
	}
}
