using UnityEngine;

/// <summary>
/// The reward email: a banner ad watched to its end pays its Hb reward.
/// </summary>
public class EmailRewards : MonoBehaviour
{
	public static EmailRewards Instance;

	public UILabel _LabelReward;
	public int rewardHb = 2;

	void Awake()
	{
		Instance = this;
	}

	public void OnNewBannerVisible()
	{
		_LabelReward.text = string.Format("Ad showing... {0} Hb reward when it ends", rewardHb);
	}

	public void OnBannerComplete(bool bSuccess)
	{
		if (!bSuccess)
		{
			_LabelReward.text = string.Empty;
			PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "NO AD", "Sorry, no ad could be shown right now. Please try again later.");
			return;
		}

		PanelMain.Instance._Hb += rewardHb;
		PanelMain.Instance.Save();
		_LabelReward.text = string.Format("Reward collected: +{0} Hb", rewardHb);
	}
}
