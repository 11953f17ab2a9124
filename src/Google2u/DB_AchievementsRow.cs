//------------------------------
//  This file is Auto Generated!
//  Do not manually edit
//------------------------------
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Google2u;

namespace Google2u
{
	/// <summary>
	/// Holds one row of an achievements table as typed public fields. The constructor receives
	/// every cell as a raw string, parses the numeric columns into ints and trims the text columns.
	/// Callers read values back as strings in three ways: by column position through
	/// GetStringDataByIndex or the indexer, by column name through GetStringData, or all at once
	/// through ToString. The field order, the constructor's parameter order, the index cases, the
	/// name cases and Length must all describe the same 25 columns in the same order.
	/// </summary>
	[Serializable]
	public class DB_AchievementsRow : IGoogle2uRow
	{
		/// <summary>
		/// Each int column stays at 0 when its source cell fails to parse, so a 0 here can mean a
		/// real zero or a bad cell.
		/// </summary>
		public int _ID;
		public int _Era;
		public int _Level;
		/// <summary>
		/// Each text column holds a trimmed copy of its cell and is never null after construction,
		/// because Trim always returns a string.
		/// </summary>
		public string _Type;
		public string _Description;
		public string _Bonus;
		public string _IconName;
		public string _Hidden;
		public string _Hint;
		public string _Name1;
		public string _Name2;
		public string _Name3;
		public string _Name4;
		public string _Name5;
		public int _Points1;
		public int _Points2;
		public int _Points3;
		public int _Points4;
		public int _Points5;
		public int _GameCenter;
		public string _Required1;
		public string _Required2;
		public string _Required3;
		public string _Required4;
		public string _Required5;

		static private Dictionary<string, int> c_cachedColumns = null;

		/// <summary>
		/// The parameters arrive in column order as raw cell text. __Key is accepted but not stored
		/// in any field. A null argument for a text column makes its Trim call throw
		/// NullReferenceException, and the rest of construction does not run.
		/// </summary>
		public DB_AchievementsRow (
			string __Key,
			string __ID,
			string __Era,
			string __Level,
			string __Type,
			string __Description,
			string __Bonus,
			string __IconName,
			string __Hidden,
			string __Hint,
			string __Name1,
			string __Name2,
			string __Name3,
			string __Name4,
			string __Name5,
			string __Points1,
			string __Points2,
			string __Points3,
			string __Points4,
			string __Points5,
			string __GameCenter,
			string __Required1,
			string __Required2,
			string __Required3,
			string __Required4,
			string __Required5
			)
		{
			// One scratch variable serves every parse. Each field is assigned only inside its
			// success branch, so a value left over from an earlier column never reaches a later
			// field.
			int parserInt;
			// NumberStyles.Any with the invariant culture accepts surrounding whitespace, a sign,
			// thousands separators and a decimal point with only zeros after it. For example, "
			// 1,200 " gives 1200 and "3.0" gives 3, while "3.5" and "abc" fail.
			if (int.TryParse(__ID, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_ID = parserInt;	
			 }
			 else
			 {
				// A failed parse only logs an error. Construction carries on, and the field keeps
				// its default of 0.
				Debug.LogError("Failed To Convert _ID string: " + __ID + " to int");
			 }
			if (int.TryParse(__Era, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Era = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Era string: " + __Era + " to int");
			 }
			if (int.TryParse(__Level, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Level = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Level string: " + __Level + " to int");
			 }
			// Trimming strips leading and trailing whitespace from the cell. For example, "  Gold
			// " becomes "Gold", and inner spaces are kept.
			_Type = __Type.Trim();
			_Description = __Description.Trim();
			_Bonus = __Bonus.Trim();
			_IconName = __IconName.Trim();
			_Hidden = __Hidden.Trim();
			_Hint = __Hint.Trim();
			_Name1 = __Name1.Trim();
			_Name2 = __Name2.Trim();
			_Name3 = __Name3.Trim();
			_Name4 = __Name4.Trim();
			_Name5 = __Name5.Trim();
			if (int.TryParse(__Points1, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Points1 = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Points1 string: " + __Points1 + " to int");
			 }
			if (int.TryParse(__Points2, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Points2 = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Points2 string: " + __Points2 + " to int");
			 }
			if (int.TryParse(__Points3, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Points3 = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Points3 string: " + __Points3 + " to int");
			 }
			if (int.TryParse(__Points4, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Points4 = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Points4 string: " + __Points4 + " to int");
			 }
			if (int.TryParse(__Points5, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_Points5 = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _Points5 string: " + __Points5 + " to int");
			 }
			if (int.TryParse(__GameCenter, NumberStyles.Any, CultureInfo.InvariantCulture, out parserInt))
			{
			 	_GameCenter = parserInt;	
			 }
			 else
			 {
				Debug.LogError("Failed To Convert _GameCenter string: " + __GameCenter + " to int");
			 }
			// These Required columns are stored as trimmed text like the other string columns,
			// with no parsing.
			_Required1 = __Required1.Trim();
			_Required2 = __Required2.Trim();
			_Required3 = __Required3.Trim();
			_Required4 = __Required4.Trim();
			_Required5 = __Required5.Trim();
		}

		/// <summary>
		/// This count is fixed at 25, one for each data field, matching cases 0 to 24 below. The
		/// unstored key is not counted.
		/// </summary>
		public int Length { get { return 25; } }
		/// <summary>
		/// The indexer behaves exactly like GetStringDataByIndex, including returning an empty
		/// string for an unknown position.
		/// </summary>
		public string this[int i] { get { return GetStringDataByIndex(i); } }

		/// <summary>
		/// The position follows the declaration order of the fields, starting with 0 for _ID and
		/// ending with 24 for _Required5. Any index outside 0 to 24, including a negative one,
		/// falls through the switch and returns an empty string instead of throwing.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string outData = string.Empty;
			switch (index)
			{
			case 0:
					// Int columns are formatted with the current culture and no group separators.
					// For example, a cell " 1,200 " is returned as "1200", not as its original
					// text.
					outData = _ID.ToString();
					break;
			case 1:
					outData = _Era.ToString();
					break;
			case 2:
					outData = _Level.ToString();
					break;
			case 3:
					outData = _Type.ToString();
					break;
			case 4:
					outData = _Description.ToString();
					break;
			case 5:
					outData = _Bonus.ToString();
					break;
			case 6:
					outData = _IconName.ToString();
					break;
			case 7:
					outData = _Hidden.ToString();
					break;
			case 8:
					outData = _Hint.ToString();
					break;
			case 9:
					outData = _Name1.ToString();
					break;
			case 10:
					outData = _Name2.ToString();
					break;
			case 11:
					outData = _Name3.ToString();
					break;
			case 12:
					outData = _Name4.ToString();
					break;
			case 13:
					outData = _Name5.ToString();
					break;
			case 14:
					outData = _Points1.ToString();
					break;
			case 15:
					outData = _Points2.ToString();
					break;
			case 16:
					outData = _Points3.ToString();
					break;
			case 17:
					outData = _Points4.ToString();
					break;
			case 18:
					outData = _Points5.ToString();
					break;
			case 19:
					outData = _GameCenter.ToString();
					break;
			case 20:
					outData = _Required1.ToString();
					break;
			case 21:
					outData = _Required2.ToString();
					break;
			case 22:
					outData = _Required3.ToString();
					break;
			case 23:
					outData = _Required4.ToString();
					break;
			case 24:
					outData = _Required5.ToString();
					break;
			}
			return outData;
		}

		/// <summary>
		/// The column name must match exactly: it is case-sensitive and has no leading underscore.
		/// So "ID" works, but "id" or "_ID" returns an empty string, just like any unknown name.
		/// </summary>
		public string GetStringData (string colID)
		{
			string outData = string.Empty;
			switch (colID)
			{
			case "ID":
					outData = _ID.ToString();
					break;
			case "Era":
					outData = _Era.ToString();
					break;
			case "Level":
					outData = _Level.ToString();
					break;
			case "Type":
					outData = _Type.ToString();
					break;
			case "Description":
					outData = _Description.ToString();
					break;
			case "Bonus":
					outData = _Bonus.ToString();
					break;
			case "IconName":
					outData = _IconName.ToString();
					break;
			case "Hidden":
					outData = _Hidden.ToString();
					break;
			case "Hint":
					outData = _Hint.ToString();
					break;
			case "Name1":
					outData = _Name1.ToString();
					break;
			case "Name2":
					outData = _Name2.ToString();
					break;
			case "Name3":
					outData = _Name3.ToString();
					break;
			case "Name4":
					outData = _Name4.ToString();
					break;
			case "Name5":
					outData = _Name5.ToString();
					break;
			case "Points1":
					outData = _Points1.ToString();
					break;
			case "Points2":
					outData = _Points2.ToString();
					break;
			case "Points3":
					outData = _Points3.ToString();
					break;
			case "Points4":
					outData = _Points4.ToString();
					break;
			case "Points5":
					outData = _Points5.ToString();
					break;
			case "GameCenter":
					outData = _GameCenter.ToString();
					break;
			case "Required1":
					outData = _Required1.ToString();
					break;
			case "Required2":
					outData = _Required2.ToString();
					break;
			case "Required3":
					outData = _Required3.ToString();
					break;
			case "Required4":
					outData = _Required4.ToString();
					break;
			case "Required5":
					outData = _Required5.ToString();
					break;
			}
			return outData;
		}
		/// <summary>
		/// Builds one "{Name : value} " segment per column in index order, so the result ends with
		/// a space. For example, it starts "{ID : 7} {Era : 2} " for a row with ID 7 and Era 2. The
		/// repeated concatenation creates a new string at each step.
		/// </summary>
		public override string ToString()
		{
			string outString = string.Empty;
			outString += "{ID : " + _ID.ToString() + "} ";
			outString += "{Era : " + _Era.ToString() + "} ";
			outString += "{Level : " + _Level.ToString() + "} ";
			outString += "{Type : " + _Type.ToString() + "} ";
			outString += "{Description : " + _Description.ToString() + "} ";
			outString += "{Bonus : " + _Bonus.ToString() + "} ";
			outString += "{IconName : " + _IconName.ToString() + "} ";
			outString += "{Hidden : " + _Hidden.ToString() + "} ";
			outString += "{Hint : " + _Hint.ToString() + "} ";
			outString += "{Name1 : " + _Name1.ToString() + "} ";
			outString += "{Name2 : " + _Name2.ToString() + "} ";
			outString += "{Name3 : " + _Name3.ToString() + "} ";
			outString += "{Name4 : " + _Name4.ToString() + "} ";
			outString += "{Name5 : " + _Name5.ToString() + "} ";
			outString += "{Points1 : " + _Points1.ToString() + "} ";
			outString += "{Points2 : " + _Points2.ToString() + "} ";
			outString += "{Points3 : " + _Points3.ToString() + "} ";
			outString += "{Points4 : " + _Points4.ToString() + "} ";
			outString += "{Points5 : " + _Points5.ToString() + "} ";
			outString += "{GameCenter : " + _GameCenter.ToString() + "} ";
			outString += "{Required1 : " + _Required1.ToString() + "} ";
			outString += "{Required2 : " + _Required2.ToString() + "} ";
			outString += "{Required3 : " + _Required3.ToString() + "} ";
			outString += "{Required4 : " + _Required4.ToString() + "} ";
			outString += "{Required5 : " + _Required5.ToString() + "} ";
			return outString;
		}
	}
}
