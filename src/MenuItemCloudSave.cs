using UnityEngine;

/// <summary>
/// A row of the cloud save list.
/// </summary>
public class MenuItemCloudSave : MonoBehaviour
{
	public UILabel LabelDevice;
	public UILabel LabelName;
	public AppCloudSave.BBCloudSaveFile bbCloudItem;
}
