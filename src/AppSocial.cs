using System.Collections.Generic;
using System.Text;
using Prime31;

/// <summary>
/// The Social app: the leaderboard scores.
/// </summary>
public class AppSocial : AppBase
{
	public static AppSocial Instance;

	public UILabel _LabelScores;

	public override void Init()
	{
		base.Init();
		Instance = this;
	}

	/// <summary>
	/// Rank, name and score a line, the local player's line marked.
	/// </summary>
	public void OnScoresSucceed(List<GPGScore> scores, string localPlayerId)
	{
		var sb = new StringBuilder();
		foreach (GPGScore score in scores)
		{
			bool isLocal = score.playerId == localPlayerId;
			sb.AppendFormat("{0}{1}. {2} {3}{4}\n", isLocal ? "[ffff00]> " : string.Empty, score.rank, score.displayName, score.value, isLocal ? "[-]" : string.Empty);
		}
		_LabelScores.text = scores.Count == 0 ? "No scores yet." : sb.ToString().TrimEnd();
	}

	public void OnScoresFailed(string leaderboardId, string error)
	{
		_LabelScores.text = string.Format("[ffff00]Error:[-] {0}", error);
	}
}
