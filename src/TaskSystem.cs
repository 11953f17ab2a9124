using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// The player's tasks from DB_Tasks; the ones done are kept in the save.
/// </summary>
public class TaskSystem : MonoBehaviour
{
	public static TaskSystem Instance;

	void Awake()
	{
		Instance = this;
	}

	List<string> Done()
	{
		return MySettings.Load(SaveKeys.tasksDone, string.Empty).Split(',').Where(s => s.Length > 0).ToList();
	}

	/// <summary>
	/// Marks every tutorial task done.
	/// </summary>
	public void SkipTutorial(bool bSilent)
	{
		List<string> done = Done();
		done.AddRange(DB_Tasks.Instance.Rows.Where(r => r._Tutorial == "X" && !done.Contains(r._ID)).Select(r => r._ID));
		MySettings.Save(SaveKeys.tasksDone, string.Join(",", done));
		if (!bSilent)
			D.LogD("TaskSystem: tutorial skipped");
	}
}
