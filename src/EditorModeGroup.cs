/*
 * Inspector data only: button parent, prefab, move-mode flag and UpgradeEntry.
 */
using UnityEngine;

public class EditorModeGroup : MonoBehaviour 
{
	public GameObject goButtonsParent;
	public GameObject goButtonPrefab;
	public bool isMoveMode;
	public UpgradeEntry _ue;
}
