/*
 * Lists the three game modes a play session can use.
 */
namespace Game
{
    public enum GamePlayType
    {
        Campaign,
        FreePlay,
        BeetTheTime
    }
}
