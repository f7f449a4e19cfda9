/*
 * Builds the full-screen menu panel. Four buttons are created, each with a click handler that
 * calls the game model taken from Game.Instance. Only the New Game button is put into a
 * ScrolledContainer, which is placed using the current resolution and added as this panel's child.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Common;
using Controls;
using Game.GameObjects.Buildings;
using Game;
using Game.GameObjects;

namespace Game
{
    class GameMenu : Controls.Panel
    {
        public GameMenu(Texture2D Background, Texture2D btn_bg_1, Texture2D btn_bg_2, SpriteFont font, SpriteBatch spriteBatch) : base(Background, spriteBatch)
        {
            // The model is read once here and shared by every click lambda below.
            IModel model = Game.Instance;
            
            #region Buttons
            Button Bye = new Button(spriteBatch, btn_bg_1, btn_bg_2, font);
            Button Back = new Button(spriteBatch, btn_bg_1, btn_bg_2,font);
            Button NewGame = new Button(spriteBatch, btn_bg_1, btn_bg_2, font);
            // Quit is given btn_bg_2 for both of its textures, unlike the other three buttons.
            Button Quit = new Button(spriteBatch, btn_bg_2, btn_bg_2, font);
            NewGame.Text = "New Game";
            ScrolledContainer sc = new ScrolledContainer(spriteBatch, null , null, 9, true);

            sc.AddChild(NewGame);
            #endregion

            #region Button_Click
            Bye.MouseClicked += ((sender, ms, r, v) =>
                                {
                                    Panels.MessageBox m = new Panels.MessageBox("See ya!! ;)", null, Panels.MessageBoxButtons.Ok);
                                    m.Show();
                                    
                                }
                                );

             Back.MouseClicked +=((sender, ms, r, v) =>
                                {
                                    model.QuitGame();
                                }
                                );

             Quit.MouseClicked += ((sender, ms, r, v) =>
                                 {
                                     model.FreeGame();
                                 }
                                 );

             NewGame.MouseClicked += ((sender, ms, r, v) =>
                                 {
                                     // Starting a game first calls BeetTheClock on the model, then
                                     // starts music through the Sounds singleton, passing this
                                     // menu.
                                     model.BeetTheClock();
                                     Common.Sounds.Get().StartMusic(this);
                                 }
                                 );
            #endregion

             
            // The container sits 100 pixels below the vertical centre and 80 pixels left of the
            // horizontal centre; at 1280x720 that gives Top 460 and Left 560.
            sc.Top = Game.Instance.CurrentResolution.Y / 2 + 100;
            sc.Left = Game.Instance.CurrentResolution.X / 2 - 80;
            // The panel covers the whole screen from the origin, so its background fills the
            // current resolution.
            this.Width = Game.Instance.CurrentResolution.X;
            this.Height = Game.Instance.CurrentResolution.Y;
            this.Top = 0;
            this.Left = 0;
           

            this.AddChild(sc);
        }


    }

}
