/*
 * Holds the achievements table as rows built in code. A single instance is created on the first
 * read of Instance. Era 0 rows count in every era. AchievementSystem counts the non-empty tier
 * names of each kept row to get its tier total.
 */
namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// The achievements table; era 0 rows count in every era.
	/// </summary>
	public sealed class DB_Achievements
	{
		/// <summary>
		/// The list is public and can be changed, so any change is seen by every later reader of
		/// Instance.
		/// </summary>
		public List<DB_AchievementsRow> Rows = new List<DB_AchievementsRow>();

		private DB_Achievements()
		{
			Rows.Add(new DB_AchievementsRow("ACH_1", "1", "0", "1", "BoxesOpened", "Open shipping boxes", "1%", "IconAch-Box", string.Empty, string.Empty, "Box Opener", "Box Collector", "Box Hoarder", string.Empty, string.Empty, "10", "20", "30", "0", "0", "1", "10", "100", "1000", string.Empty, string.Empty));
			Rows.Add(new DB_AchievementsRow("ACH_2", "2", "0", "1", "MiningTaps", "Mine by tapping", "1%", "IconAch-Tap", string.Empty, string.Empty, "Tapper", "Miner", string.Empty, string.Empty, string.Empty, "10", "20", "0", "0", "0", "1", "1000", "100000", string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_AchievementsRow("ACH_3", "3", "1", "1", "InvestmentsOwned", "Own investments", "2%", "IconAch-Invest", string.Empty, string.Empty, "Investor", "Tycoon", string.Empty, string.Empty, string.Empty, "10", "20", "0", "0", "0", "1", "10", "100", string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_AchievementsRow("ACH_4", "4", "1", "1", "TasksCompleted", "Complete tasks", "2%", "IconAch-Task", string.Empty, string.Empty, "Helper", string.Empty, string.Empty, string.Empty, string.Empty, "10", "0", "0", "0", "0", "1", "10", string.Empty, string.Empty, string.Empty, string.Empty));
		}

		/// <summary>
		/// The empty static constructor makes the runtime build the instance only on the first
		/// access, and exactly once.
		/// </summary>
		private class NestedDB_Achievements
		{
			static NestedDB_Achievements() { }
			internal static readonly DB_Achievements instance = new DB_Achievements();
		}

		/// <summary>
		/// The only way to reach the table, because the constructor is private.
		/// </summary>
		public static DB_Achievements Instance { get { return NestedDB_Achievements.instance; } }
	}
}
