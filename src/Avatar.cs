/*
 * Reads the character's name from the save on each access, with "Player" when none is saved.
 */
using UnityEngine;

/// <summary>
/// The player's character.
/// </summary>
public class Avatar : MonoBehaviour
{
	public static Avatar Instance;

	public string CharName { get { return MySettings.Load(SaveKeys.charName, "Player"); } }

	void Awake()
	{
		Instance = this;
	}
}
