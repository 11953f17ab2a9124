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
		ShowInvited(MySettings.Load(SaveKeys.fbInvitedCount, 0));
	}

	public void OnInvitedUsers(List<string> ids)
	{
		MySettings.Save(SaveKeys.fbInvitedCount, ids.Count);
		ShowInvited(ids.Count);
		MyAnalytics.AttributionEvent(MyAttributionEvent.FBInvited, null, ids.Count.ToString());
	}

	void ShowInvited(int count)
	{
		_LabelInvited.text = string.Format("Friends invited: {0}", count);
	}
}
