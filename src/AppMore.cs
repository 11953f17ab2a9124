/*
 * Each time it is enabled, shows the debug app only when the debug-menu flag is set, then re-lays
 * out the grid.
 */
using UnityEngine;

public class AppMore : AppBase
{
    public GameObject goDebugApp;
    public UIGrid goGrid;

    public override void OnEnable()
    {
        base.OnEnable();
        goDebugApp.SetActive(GameVars.Instance.DebugMenu);
        goGrid.repositionNow = true;
    }
}
