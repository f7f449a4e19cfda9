/*
 * Lists tool box modes; HAND is the only one and the controller's default.
 */
namespace Game
{
    public enum ToolBoxState
    {
        HAND
    }
}
