/*
 * Holds the online services' leaderboards and achievements as rows built in code, created once on
 * the first read of Instance. Each row gives an id, a name, "Leaderboard" or "Achievement", an
 * era, a type id matching an enum name, and the id on the service.
 */
namespace Google2u
{
	using System.Collections.Generic;

	/// <summary>
	/// The online leaderboards (per era) and achievements (era 0: every era).
	/// </summary>
	public sealed class DB_GameCenter
	{
		public List<DB_GameCenterRow> Rows = new List<DB_GameCenterRow>();

		private DB_GameCenter()
		{
			// An era that is not a number is logged as an error, and that row's era stays 0.
			Rows.Add(new DB_GameCenterRow("1", "Boxes All Time", "Leaderboard", "1", "BoxesAllTime", "CgkIlb_boxes"));
			Rows.Add(new DB_GameCenterRow("2", "Mining All Time", "Leaderboard", "1", "MiningAllTime", "CgkIlb_mining"));
			Rows.Add(new DB_GameCenterRow("3", "Resets", "Leaderboard", "1", "Resets25", "CgkIlb_resets"));
			Rows.Add(new DB_GameCenterRow("4", "Tasks Completed", "Leaderboard", "1", "TasksCompleted", "CgkIlb_tasks"));
			// Era 0 rows, such as these two achievements, count in every era.
			Rows.Add(new DB_GameCenterRow("5", "Box Opener", "Achievement", "0", "BoxesOpened", "CgkIach_boxes"));
			Rows.Add(new DB_GameCenterRow("6", "Tapper", "Achievement", "0", "MiningTaps", "CgkIach_taps"));
			Rows.Add(new DB_GameCenterRow("7", "Investor", "Achievement", "1", "InvestmentsOwned", "CgkIach_invest"));
			Rows.Add(new DB_GameCenterRow("8", "Helper", "Achievement", "1", "TasksCompleted", "CgkIach_tasks"));
		}

		private class NestedDB_GameCenter
		{
			static NestedDB_GameCenter() { }
			internal static readonly DB_GameCenter instance = new DB_GameCenter();
		}

		public static DB_GameCenter Instance { get { return NestedDB_GameCenter.instance; } }
	}
}
