/*
 * Holds inspector references to the editor-mode UI, and declares serializable classes for a saved
 * layout: one parent position plus named child positions.
 */
using UnityEngine;

public class EditorModeManager : MonoBehaviour 
{
	public GameObject goEditorButtons;
	public UILabel _LabelTop;
	public GameObject goEditorUI;
	public UILabel _LabelKeys;
	public GameObject goSideBars;
	
	[System.Serializable]
	public class SaveVars
	{
		public SaveVarsParentItem parent;	
		public SaveVarsChildItem[] children;
	}
	
	[System.Serializable]
	public class SaveVarsParentItem
	{
		public float xPos;
		public float yPos;
	}
	
	[System.Serializable]
	public class SaveVarsChildItem
	{
		public string name;
		public float xPos;
		public float yPos;
	}
}
