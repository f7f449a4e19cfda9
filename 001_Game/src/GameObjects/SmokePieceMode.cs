/*
 * Names the three motion phases a smoke piece can be in.
 */
namespace Game.GameObjects
{
    public enum SmokePieceMode
    {
        GOING_UP,
        FLOATING,
        GOING_DOWN
    }
}
