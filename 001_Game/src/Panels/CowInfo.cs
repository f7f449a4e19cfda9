/*
 * Holds a skinned cow model with its own animation player and world matrix. It advances the
 * animation on each Update and draws the outline and interior with a view matrix the caller
 * supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Common;

namespace Game.Panels
{
    class CowInfo
    {
        private Model model;
        private AnimationPlayer cowPlayer;
        private Matrix worldMatrix;
    
        public CowInfo(Model model, AnimationPlayer cowPlayer, Matrix worldMatrix)
        {
            this.model = model;
            this.cowPlayer = cowPlayer;
            this.worldMatrix = worldMatrix;
        }

        public void Update(GameTime gameTime)
        {
            // The world matrix goes to the player as the root transform, so the skin transforms
            // already contain it and drawing passes Matrix.Identity as world.
            cowPlayer.Update(gameTime.ElapsedGameTime, true, worldMatrix);
        }

        public void BeforeDrawEffects(GameTime time, Matrix viewMatrix)
        {
            DrawingRoutines.DrawOutline(model, Game.Instance.ProjectionMatrix, viewMatrix, Matrix.Identity, cowPlayer.GetSkinTransforms());
        }

        public void  Draw(GameTime time, Matrix viewMatrix)
        {
            // The light direction is passed unchanged, without conversion into the supplied view's
            // space.
            DrawingRoutines.DrawInterior(model, Game.Instance.ProjectionMatrix, viewMatrix, Matrix.Identity, DrawingRoutines.LightDirection, cowPlayer.GetSkinTransforms());
        }
    }
}
