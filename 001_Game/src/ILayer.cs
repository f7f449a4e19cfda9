/*
 * Contract for a layer: a game object that takes mouse actions, can capture the mouse and adds or
 * removes objects directly.
 */
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    public interface ILayer : IGameObject
    {
        bool DispatchMouseAction(MouseState mouseState, Ray mouseRay);
        void CaptureMouse();
        void ReleaseCaptureMouse();
        bool IsMouseCaptured { get; }
        void HardRemoveGameObject(IGameObject gameObject);
        void HardAddGameObject(IGameObject gameObject);
    }
}
