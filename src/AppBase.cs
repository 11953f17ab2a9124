using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the phone's apps. SmartPhone calls Init once, before the app first opens.
/// </summary>
public class AppBase : MonoBehaviour
{
	public UIPanel ScrollView;
	public UIScrollView uiScrollView;
	public UIWidget Background;

	public virtual void Init()
	{
		D.LogD("{0}: Init", name);
	}

	public virtual void OnEnable()
	{
		if (uiScrollView != null)
			StartCoroutine(ScrollViewReadyCR());
	}

	/// <summary>
	/// The list's grid lays itself out on the next frame; the frame after, the list is ready.
	/// </summary>
	IEnumerator ScrollViewReadyCR()
	{
		yield return null;
		yield return null;
		OnScrollViewReady();
	}

	public virtual void OnScrollViewReady()
	{
	}

	public virtual void Clicked(object item)
	{
		D.LogD("{0}: Clicked {1}", name, item);
	}
}
