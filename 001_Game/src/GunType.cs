/*
 * Lists gun types; Shotgun is the only member.
 */
namespace Game
{
    public enum GunType
    {
        Shotgun
    }
}
