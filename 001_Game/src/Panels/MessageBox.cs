/*
 * A modal message box that covers the whole screen. It draws a background panel holding a 513 by
 * 360 inner panel with the text and either an Ok button or Yes and No buttons. Show puts it on the
 * Modal layer; any button removes it from that layer, disposes its SpriteBatch and raises
 * MessageBoxClosed with the matching result. Because the batch is disposed on close, each instance
 * can be shown only once.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Common;
using Controls;

namespace Game.Panels
{
  public class MessageBox : Control  
  {
    Panel panel;
    SpriteBatch spriteBatch;
    IModel model;
    IController ctrl;
    SpriteFont font;    
    string text;
    Texture2D icon;
    private MessageBoxButtons buttons;
    public event MessageBoxClosedHandler MessageBoxClosed;

    public MessageBox(string text,Texture2D icon,MessageBoxButtons buttons)
    {
      this.text = text;
      this.icon = icon;
      model = Game.Instance;
      this.buttons = buttons;
      
      // Each box creates its own batch, which the panel and buttons share; a button click disposes
      // it when the box closes.
      spriteBatch = new SpriteBatch( model.GraphicsDevice );

      font = model.Content.Load<SpriteFont>("MainFont");

      Texture2D bkg = model.Content.Load<Texture2D>("message_box_panel");
      
      //lets make it fullscreen so nobody could click outside w/o closing it
      
      Left = 0;
      Top = 0;
      Width = Game.Instance.CurrentResolution.X;
      Height = Game.Instance.CurrentResolution.Y;

      // The background panel is created at the texture's size and then stretched below to the
      // control's full-screen size.
      panel = new Panel( bkg, spriteBatch, 0, 0, bkg.Width, bkg.Height );

      this.panel.Top = 0;
      this.panel.Left = 0;
      this.panel.Width = this.width;
      this.panel.Height = this.height;

      AddChild( panel );

      // Game.Instance.PanelPosition places the inner panel, and the button positions below are
      // relative to its 513 by 360 size.
      Point panelPosition = Game.Instance.PanelPosition(513, 360);//base class uses width x height of viewport to hit test its childern
      Panel messBoxPanel = new Panel( null, null, panelPosition.X, panelPosition.Y, 513, 360 );

      panel.AddChild(messBoxPanel);

      

      // Any other MessageBoxButtons value adds no buttons and no text.
      if (buttons==MessageBoxButtons.Ok)
      {
        Texture2D okTexture = model.Content.Load<Texture2D>("btn_01_wide");
        
        // Centred horizontally and 20 pixels above the bottom edge; a button 100 pixels wide and
        // 40 tall lands at x 206, y 300.
        Button okButton = new Button(this.spriteBatch, okTexture, okTexture, (513 - okTexture.Width)/2, 360 - okTexture.Height - 20, okTexture.Width, okTexture.Height);
        okButton.Font = font;
        okButton.Text = "Ok";
        okButton.MouseClicked+=new MouseHandler(okButton_MouseClicked);
        messBoxPanel.AddChild(okButton);
        
        // The text is added twice, black at (14, 24) and white at (10, 20), for a 4-pixel
        // drop-shadow effect.
        Label lbl = new Label(model.GraphicsDevice, font,text, new Vector2(14, 24), Color.Black );
        
        messBoxPanel.AddChild(lbl);
        
        Label lbl2 = new Label(model.GraphicsDevice, font,text, new Vector2(10, 20), Color.White );
        
        messBoxPanel.AddChild(lbl2);
      }
      else if(buttons==MessageBoxButtons.YesNo)
      {
        Texture2D btn1 = model.Content.Load<Texture2D>("btn_01_wide");
        Texture2D btn2 = model.Content.Load<Texture2D>("btn_02_wide");

        // Yes sits one button width plus 10 pixels left of the centred slot and No the same
        // distance right; with 100-pixel buttons they land at x 96 and x 316.
        Button yesButton = new Button( this.spriteBatch, btn1, btn1, (513 - btn1.Width) / 2 - btn1.Width-10, 360 - btn1.Height - 20, btn1.Width, btn1.Height );
        yesButton.Font = font;
        yesButton.Text = "Yes";
        yesButton.MouseClicked += new MouseHandler(yesButton_MouseClicked);

        Button noButton = new Button( this.spriteBatch, btn2, btn2, (513 - btn2.Width) / 2 + btn2.Width + 10, 360 - btn2.Height - 20, btn2.Width, btn2.Height );
        noButton.Font = font;
        noButton.Text = "No";
        noButton.MouseClicked += new MouseHandler( noButton_MouseClicked );
        
        messBoxPanel.AddChild( yesButton );
        messBoxPanel.AddChild( noButton );

        Label lbl = new Label(model.GraphicsDevice, font,text, new Vector2(14, 24), Color.Black );
        
        messBoxPanel.AddChild(lbl);
        
        Label lbl2 = new Label(model.GraphicsDevice, font,text, new Vector2(10, 20), Color.White );
        
        messBoxPanel.AddChild(lbl2);
        
      }
    }

    void noButton_MouseClicked( object sender, MouseState mouseState, Ray mouseRay, Vector3 crossPoint )
    {
      // Handlers run after removal is requested and the batch is disposed, so they must not draw
      // this box again.
      model.LayerManager.RemoveGameObject( this, LayerID.Modal );
      spriteBatch.Dispose();
      if (MessageBoxClosed!=null)
      {
        MessageBoxClosed(this,MessageBoxResults.No);
      }
    }

    void yesButton_MouseClicked( object sender, MouseState mouseState, Ray mouseRay, Vector3 crossPoint )
    {
      model.LayerManager.RemoveGameObject( this, LayerID.Modal );
      spriteBatch.Dispose();
      if (MessageBoxClosed!=null)
      {
        MessageBoxClosed(this,MessageBoxResults.Yes);
      }
    }

    void okButton_MouseClicked( object sender, MouseState mouseState, Ray mouseRay, Vector3 crossPoint )
    {
      model.LayerManager.RemoveGameObject( this, LayerID.Modal );
      spriteBatch.Dispose();
      if (MessageBoxClosed!=null)
      {
        MessageBoxClosed(this,MessageBoxResults.Ok);
      }
    }
    public void Show()
    {
      model.LayerManager.AddGameObject( this, LayerID.Modal );
    }

  }
}
