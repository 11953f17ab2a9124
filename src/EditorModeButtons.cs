/*
 * Holds a button prefab reference assigned in the inspector; no behaviour.
 */
using UnityEngine;

public class EditorModeButtons : MonoBehaviour 
{
	public GameObject goButtonPrefab;
}
