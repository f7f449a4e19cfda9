/*
 * Declares what other code reads from the game: graphics device, content, view and projection
 * matrices, camera, layer manager and building controller, plus health, panel placement and cursor
 * tips. It also declares calls to quit or start a game mode. Layer additions and removals can also
 * be handed over through the two list methods instead of going straight to the layer manager.
 */
using Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Game.GameObjects.Buildings;

namespace Game
{
    /// <summary>
    /// The game as the rest of the program sees it.
    /// </summary>
    public interface IModel
    {
        Point CurrentResolution { get; }
        ContentManager Content { get; }
        GraphicsDevice GraphicsDevice { get; }
        Matrix ProjectionMatrix { get; }
        Matrix ViewMatrix { get; }
        LayerManager LayerManager { get; }
        Camera Camera { get; }
        int Health { get; set; }
        Point PanelPosition(int width, int height);
        void ShowTipOnCursor(string tipText);
        void QuitGame();
        void QuitGameWithoutAsking();
        void FreeGame();
        void BeetTheClock();
        BuildingController GetBuildingManager();
        void AddObjectToAddToLayerList(IGameObject gameObject, LayerID layer);
        void AddObjectToRemoveFromLayerList(IGameObject gameObject, LayerID layer);
    }
}
