using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's popup: a title, a message and up to three buttons. A popup asked for while one is
/// showing waits for it to close.
/// </summary>
public class PopupWindow : MonoBehaviour
{
	public static PopupWindow Instance;

	public GameObject goWindow;
	public UILabel labelTitle;
	public UILabel labelMsg;
	public UILabel[] labelButtons;			// buttons 1 to 3

	class Request
	{
		public PopupWindowStyle style;
		public string title, msg, icon;
		public string[] buttons;
		public Action<int, string> callback;
	}

	Request _current;
	readonly Queue<Request> _waiting = new Queue<Request>();

	void Awake()
	{
		Instance = this;
		goWindow.SetActive(false);
	}

	public void Show(PopupWindowStyle style, string title, string msg, string icon,
		string btn1, string btn2, string btn3, Action<int, string> callback)
	{
		_waiting.Enqueue(new Request { style = style, title = title, msg = msg, icon = icon,
			buttons = new[] { btn1, btn2, btn3 }, callback = callback });
		if (_current == null)
			ShowNext();
	}

	public void ShowMsg(PopupWindowStyle style, string title, string msg)
	{
		Show(style, title, msg, string.Empty, string.Empty, "OK", string.Empty, null);
	}

	public void ShowIAPDisabled()
	{
		ShowMsg(PopupWindowStyle.Main, "PURCHASES DISABLED", "In-app purchases are turned off in this build.");
	}

	void ShowNext()
	{
		_current = _waiting.Count > 0 ? _waiting.Dequeue() : null;
		goWindow.SetActive(_current != null);
		if (_current == null)
			return;

		labelTitle.text = _current.title;
		labelMsg.text = _current.msg;
		for (int i = 0; i < labelButtons.Length; i++)
		{
			labelButtons[i].text = _current.buttons[i];
			// Buttons with no text are hidden.
			labelButtons[i].gameObject.SetActive(!string.IsNullOrEmpty(_current.buttons[i]));
		}
		D.LogD("PopupWindow: [{0}] {1}: {2} [{3}]", _current.style, _current.title, _current.msg, string.Join("|", _current.buttons));
	}

	/// <summary>
	/// A tap on button 1 to 3: the popup closes and its callback gets the button.
	/// </summary>
	public void OnButton(int btnID)
	{
		if (_current == null || btnID < 1 || btnID > 3 || string.IsNullOrEmpty(_current.buttons[btnID - 1]))
			return;
		Request done = _current;
		ShowNext();
		if (done.callback != null)
			done.callback(btnID, done.buttons[btnID - 1]);
	}
}
