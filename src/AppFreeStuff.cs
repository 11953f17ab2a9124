/*
 * Shows how many friends were invited, starting at zero once Init runs. Each invite result
 * replaces the count and reports it to attribution analytics as text.
 */
using System.Collections.Generic;

/// <summary>
/// The Free Stuff app: invite friends.
/// </summary>
public class AppFreeStuff : AppBase
{
	public static AppFreeStuff Instance;

	public UILabel _LabelInvited;

	public override void Init()
	{
		base.Init();
		Instance = this;
		// Init fills the label, so it must run before the app is first shown.
		ShowInvited(0);
	}

	public void OnInvitedUsers(List<string> ids)
	{
		ShowInvited(ids.Count);
		MyAnalytics.AttributionEvent(MyAttributionEvent.FBInvited, null, ids.Count.ToString());
	}

	void ShowInvited(int count)
	{
		_LabelInvited.text = string.Format("Friends invited: {0}", count);
	}
}
