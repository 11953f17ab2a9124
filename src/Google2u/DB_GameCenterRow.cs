namespace Google2u
{
	using System;
	using UnityEngine;

	/// <summary>
	/// A leaderboard or achievement of the online services, and its id there.
	/// </summary>
	[Serializable]
	public class DB_GameCenterRow
	{
		public string _ID;
		public string _Name;
		public string _Type;
		public int _Era;
		public string _TYPEID;
		public string _GoogleID;

		public DB_GameCenterRow(string __ID, string __Name, string __Type, string __Era, string __TYPEID, string __GoogleID)
		{
			_ID = __ID.Trim();
			_Name = __Name.Trim();
			_Type = __Type.Trim();
			if (!int.TryParse(__Era, out _Era))
				Debug.LogError("Failed To Convert _Era string: " + __Era + " to int");
			_TYPEID = __TYPEID.Trim();
			_GoogleID = __GoogleID.Trim();
		}
	}
}
