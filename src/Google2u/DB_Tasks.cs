/*
 * Holds a fixed table of task rows, built in code, and hands out rows by identifier. One shared
 * instance, reached through Instance, fills Rows in its constructor. Lookups turn a rowIds value,
 * or a string parsed into one, into a list index by the enum's ordinal. The rowIds enum, rowNames
 * and the constructor's Add calls are three parallel lists that must stay in the same order,
 * because position alone links an identifier to its row. Bad string identifiers are logged through
 * Debug.LogError and yield null.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	public sealed class DB_Tasks : IGoogle2uDB
	{
		/// <summary>
		/// Each member's ordinal is the index of its row in Rows: ID_0 is 0, ID_15 is 3, ID_145 is
		/// 29. The numeric suffix is the task's ID column, not its position. Inserting or
		/// reordering members shifts every lookup after them unless the constructor's Add calls
		/// move the same way.
		/// </summary>
		public enum rowIds
		{
			 ID_0, 
			 ID_5, 
			 ID_10, 
			 ID_15, 
			 ID_20, 
			 ID_25, 
			 ID_30, 
			 ID_35, 
			 ID_40, 
			 ID_45, 
			 ID_50, 
			 ID_55, 
			 ID_60, 
			 ID_65, 
			 ID_70, 
			 ID_75, 
			 ID_80, 
			 ID_85, 
			 ID_90, 
			 ID_95, 
			 ID_100, 
			 ID_105, 
			 ID_110, 
			 ID_115, 
			 ID_120, 
			 ID_125, 
			 ID_130, 
			 ID_135, 
			 ID_140, 
			 ID_145, 
		}
		/// <summary>
		/// Same names, same order as rowIds, so rowNames[i] names the row at Rows[i].
		/// </summary>
		public string[] rowNames = new string [] {
			"ID_0", 
			"ID_5", 
			"ID_10", 
			"ID_15", 
			"ID_20", 
			"ID_25", 
			"ID_30", 
			"ID_35", 
			"ID_40", 
			"ID_45", 
			"ID_50", 
			"ID_55", 
			"ID_60", 
			"ID_65", 
			"ID_70", 
			"ID_75", 
			"ID_80", 
			"ID_85", 
			"ID_90", 
			"ID_95", 
			"ID_100", 
			"ID_105", 
			"ID_110", 
			"ID_115", 
			"ID_120", 
			"ID_125", 
			"ID_130", 
			"ID_135", 
			"ID_140", 
			"ID_145", 
		};

		/// <summary>
		/// Position in this list is the lookup key, and the first constructor argument of each row
		/// is not stored. Changing the order or count of this public list from outside therefore
		/// misaligns it with rowIds.
		/// </summary>
		public List<DB_TasksRow> Rows = new List<DB_TasksRow>();

		private DB_Tasks()
		{
			// Rows are added in rowIds order. The first argument matches the enum name, the second
			// becomes _ID, and string.Empty fills blank cells, because the row constructor trims
			// every argument after the first and so cannot take null.
			Rows.Add(new DB_TasksRow("ID_0", "0", "Mine 50 Bitcoins", string.Empty, "1", "X", "Tap quickly to 'mine' bitcoins. You can use multiple fingers to go faster!", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_5", "5", "Buy 1 Investment in Lottery Tickets", string.Empty, "1", "X", "Open the Investments app on your smartphone and purchase a Lottery Ticket", "Investments earn you income every second you are playing without having to tap!", string.Empty));
			Rows.Add(new DB_TasksRow("ID_10", "10", "Upgrade Lottery Ticket Investment", string.Empty, "1", "X", "Use a Hyperbit (Hb) to upgrade your Lottery Ticket", "Upgrading an Investment allows you to earn bitcoins every time the game is closed!", string.Empty));
			Rows.Add(new DB_TasksRow("ID_15", "15", "Reach 200 Bitcoins", string.Empty, "1", "X", "Tap quickly to 'mine' bitcoins. You can use multiple fingers to go faster!", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_20", "20", "Upgrade BitMiner to v.1.3", string.Empty, "1", "X", "Open the Upgrades app on your smartphone and upgrade your BitMiner", "Upgrading your BitMiner makes each tap worth more bitcoins and unlocks room upgrades!", string.Empty));
			Rows.Add(new DB_TasksRow("ID_25", "25", "Spawn Random Good Event", string.Empty, string.Empty, "X", "Lucky! Here's 2 hyperbits, try doubling this!", "You can also watch videos to double these!", string.Empty));
			Rows.Add(new DB_TasksRow("ID_30", "30", "Own 3 Lottery Tickets", "CoinTier1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_35", "35", "Spawn Random Bad Event", string.Empty, string.Empty, "X", "Oh no!  Here's 2 hyperbits so you can skip this!", "You can also watch videos to skip these!", string.Empty));
			Rows.Add(new DB_TasksRow("ID_40", "40", "Template:BitMiner", "CoinTier1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_45", "45", "Use Daily Spin", "CoinTier1", string.Empty, "X", "Each day you will get one free spin in the Casino app!", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_50", "50", "Roll 5 Dice", string.Empty, "1", "X", "Hold down on dice as they appear for bonuses and hyperbits!", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_55", "55", "Template:Investments", "CoinTier1", string.Empty, string.Empty, "Comics", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_60", "60", "Template:BitMiner", "CoinTier1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_65", "65", "Template:RollDice", "CoinTier1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_70", "70", "Template:Investments", "CoinTier1", string.Empty, string.Empty, "Toys", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_75", "75", "Template:Move", string.Empty, "1", string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_80", "80", "Template:Investments", "CoinTier1", string.Empty, string.Empty, "Herb Farm", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_85", "85", "Template:BitMiner", "CoinTier1", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			// From here on, apart from ID_110, rows carry only their key and ID; all their text
			// fields read back as empty strings.
			Rows.Add(new DB_TasksRow("ID_90", "90", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_95", "95", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_100", "100", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_105", "105", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_110", "110", "Browse Supercharges", string.Empty, "1", "X", "Open the Store app and browse Supercharges", string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_115", "115", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_120", "120", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_125", "125", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_130", "130", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_135", "135", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_140", "140", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			Rows.Add(new DB_TasksRow("ID_145", "145", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
		}

		/// <summary>
		/// The explicit static constructor stops the runtime from running this class's initializer
		/// early. The single DB_Tasks is therefore built on the first read of Instance, and the
		/// runtime runs that initializer only once.
		/// </summary>
		private class NestedDB_Tasks
		{
			static NestedDB_Tasks() { }
			internal static readonly DB_Tasks instance = new DB_Tasks();
		}

		public static DB_Tasks Instance { get { return NestedDB_Tasks.instance; } }

		/// <summary>
		/// This Enum.Parse call is case-sensitive and also accepts numeric strings: "ID_15" and "3"
		/// both give ordinal 3 and the ID_15 row, while "id_15" or an unknown name throws
		/// ArgumentException. A number with no row, such as "40", makes the list indexer throw
		/// ArgumentOutOfRangeException. That exception derives from ArgumentException and is caught
		/// the same way, so the caller gets null and a logged error. A null string is handled
		/// likewise, through ArgumentNullException.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow returnRow = null;
			try
			{
				returnRow = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return returnRow;
		}

		/// <summary>
		/// Casts the enum straight to an index with no parsing, and returns the row through the
		/// IGoogle2uRow interface.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow returnRow = null;
			try
			{
				returnRow = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return returnRow;
		}

		/// <summary>
		/// Same lookup as the rowIds overload of GetGenRow, but returns the concrete DB_TasksRow so
		/// its fields can be read directly.
		/// </summary>
		public DB_TasksRow GetRow(rowIds in_RowID)
		{
			DB_TasksRow returnRow = null;
			try
			{
				returnRow = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return returnRow;
		}
		/// <summary>
		/// String form of GetRow. Parsing and error handling follow the string overload of
		/// GetGenRow, including numeric strings and null.
		/// </summary>
		public DB_TasksRow GetRow(string in_RowString)
		{
			DB_TasksRow returnRow = null;
			try
			{
				returnRow = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return returnRow;
		}

	}
}
