/*
 * Attaches an UpgradeEntry reference to an object; carries no behaviour.
 */
using UnityEngine;

public class EditorModeItem : MonoBehaviour 
{
	public UpgradeEntry _ue;
}
