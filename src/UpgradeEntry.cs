/// <summary>
/// A room upgrade, as the editor-mode holders reference it.
/// </summary>
[System.Serializable]
public class UpgradeEntry
{
}
