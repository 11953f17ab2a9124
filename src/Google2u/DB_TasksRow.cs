/*
 * Stores one task row as eight trimmed strings and exposes them by field, by column position or by
 * column name. Column positions 0 to 7 and the names matched by GetStringData follow the field
 * order, and Length reports that count. Any position or name outside them reads as an empty string
 * rather than failing.
 */
namespace Google2u
{
	using System;
	using UnityEngine;

	[Serializable]
	public class DB_TasksRow : IGoogle2uRow
	{
		public string _ID;
		public string _Description;
		public string _Coins;
		public string _Hb;
		public string _Tutorial;
		public string _Instructions;
		public string _RewardText1;
		public string _RewardText2;
		/// <summary>
		/// Every argument but __Key is trimmed, so each must be non-null. __Key itself is not kept,
		/// so the row does not know its own lookup name.
		/// </summary>
		public DB_TasksRow(string __Key, string __ID, string __Description, string __Coins, string __Hb, string __Tutorial, string __Instructions, string __RewardText1, string __RewardText2)
		{
			_ID = __ID.Trim();
			_Description = __Description.Trim();
			_Coins = __Coins.Trim();
			_Hb = __Hb.Trim();
			_Tutorial = __Tutorial.Trim();
			_Instructions = __Instructions.Trim();
			_RewardText1 = __RewardText1.Trim();
			_RewardText2 = __RewardText2.Trim();
		}

		#region ARRAY STUFF

		//0       { ID },
		//1	{ Description }, 
		//2	{ Coins }, 
		//3	{ Hb }, 
		//4	{ Tutorial }, 
		//5	{ Instructions }, 
		//6	{ RewardText1 }, 
		//7	{ RewardText2 }, 

		public int Length { get { return 8; } }  // number of elements in data

		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		/// <summary>
		/// Index 2 on the ID_30 row returns "CoinTier1". An index of -1 or 8 falls through to
		/// string.Empty, which a caller cannot tell apart from a blank cell.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			switch (index)
			{
				case (0): return _ID.ToString();
				case (1): return _Description.ToString();
				case (2): return _Coins.ToString();
				case (3): return _Hb.ToString();
				case (4): return _Tutorial.ToString();
				case (5): return _Instructions.ToString();
				case (6): return _RewardText1.ToString();
				case (7): return _RewardText2.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "Coins" works, but "coins" returns string.Empty.
		/// </summary>
		public string GetStringData(string colID)
		{
			switch (colID)
			{
				case ("ID"): return _ID.ToString();
				case ("Description"): return _Description.ToString();
				case ("Coins"): return _Coins.ToString();
				case ("Hb"): return _Hb.ToString();
				case ("Tutorial"): return _Tutorial.ToString();
				case ("Instructions"): return _Instructions.ToString();
				case ("RewardText1"): return _RewardText1.ToString();
				case ("RewardText2"): return _RewardText2.ToString();
			}
			return string.Empty;
		}
		#endregion

		/// <summary>
		/// For ID_0 the result begins "{ID : 0} {Description : Mine 50 Bitcoins} {Coins : } " and
		/// ends with a trailing space.
		/// </summary>
		public override string ToString()
		{
			string returnString = string.Empty;
			returnString += "{ID : " + _ID.ToString() + "} ";
			returnString += "{Description : " + _Description.ToString() + "} ";
			returnString += "{Coins : " + _Coins.ToString() + "} ";
			returnString += "{Hb : " + _Hb.ToString() + "} ";
			returnString += "{Tutorial : " + _Tutorial.ToString() + "} ";
			returnString += "{Instructions : " + _Instructions.ToString() + "} ";
			returnString += "{RewardText1 : " + _RewardText1.ToString() + "} ";
			returnString += "{RewardText2 : " + _RewardText2.ToString() + "} ";
			return returnString;
		}
	}
}
