/*
 * Contract for the visible gun, told of shooting, reloading and walking.
 */
namespace Game
{
    public interface IGunView
    {
        void Shoot();
        void Reload();
        void StartWalking();
        void StopWalking();
        void ChangeGun(GunType gunType);
    }
}
