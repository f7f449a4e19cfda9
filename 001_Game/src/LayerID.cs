namespace Game
{
    /// <summary>
    /// Index of a layer in LayerManager. Lower indexes get the mouse first and are drawn last.
    /// </summary>
    public enum LayerID
    {
        None = -1,
        Cursor = 0,
        Tip = 1,
        Modal = 2,
        ContextMenu = 3,
        BuildingsPanel = 4,
        GameMenu = 5,
        HUD = 6,
        Buildings = 9,
        Ground = 10
    }
}
