// Stand-in for unity-webview's WebViewObject: it records the URL it is asked to load and whether it is shown; nothing is drawn.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visible { get; private set; }

	public void Init(Action<string> cb = null, Action<string> err = null, Action<string> httpErr = null, Action<string> ld = null,
		Action<string> started = null)
	{
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visibility)
	{
		visible = visibility;
	}

	// No page is loaded, so there is nothing to run the script on.
	public void EvaluateJS(string js)
	{
	}
}
