// Stand-in for the unity-webview plug-in: there is no screen, so no page is fetched or shown.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void Init() { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool visible) { }
	public void MakeTransparentWebViewBackground() { }
	public void LoadURL(string url) { }
}
