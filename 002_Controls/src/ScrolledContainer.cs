using System;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Common;

namespace Controls
{
    /// <summary>
    /// Shows a fixed number of children per page, stacked vertically, with optional arrow buttons
    /// that cycle through the pages.
    /// </summary>
    public class ScrolledContainer : Control
    {
        const int Y_PADDING = 5;
        private Button leftButton;
        private Button rightButton;

        private Texture2D leftArrowTexture;
        private Texture2D rightArrowTexture;

        private int itemsPerPage;
        private int currentPage;

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Counts list items only; the two arrow buttons are in Children but never in this count.
        /// </summary>
        private int childrenOnList = 0;
        private int childrenInPrevFrame = 0;

        private bool arrowsEnabled;

        /// <summary>
        /// Loop only for children belonging to current page. Depending if arrows are enabled,
        /// we dont draw first button. If arrow buttons are disabled we draw items at position
        /// 0,1,2, if arrows enabled we draw at position (0,1 ; 1,2 - arrows)
        /// </summary>
        private int LOOP_BEGIN;
        private int LOOP_END;

        /// <param name="leftArrowTexture">Arrow needed for page switching</param>
        /// <param name="rightArrowTexture"></param>
        /// <param name="itemsPerPage">Number of Control that will be present on one page.</param>
        /// <param name="arrowsEnabled">Do we need arrows amouth childs?</param>
        public ScrolledContainer(SpriteBatch spriteBatch, Texture2D leftArrowTexture, Texture2D rightArrowTexture, int itemsPerPage, bool arrowsEnabled)
        {  
            this.arrowsEnabled = arrowsEnabled;
            this.itemsPerPage = itemsPerPage;
            this.leftArrowTexture = leftArrowTexture;
            this.rightArrowTexture = rightArrowTexture;
            this.spriteBatch = spriteBatch;
            
            currentPage = 0;

            if (arrowsEnabled)
            {
                // With arrows, Children[0] and Children[1] are the buttons, so list items start at
                // index 2; page p shows Children[2 + p*itemsPerPage] up to the next itemsPerPage
                // entries.
                LOOP_BEGIN = 2;
                LOOP_END = itemsPerPage + 2;

                this.Width = 100;
                this.Height = 50;

                leftButton = new Button(spriteBatch,leftArrowTexture,leftArrowTexture);
                
                leftButton.MouseClicked += delegate(object sender,MouseState state, Ray r, Vector3 v)
                {
                    if (childrenOnList > 0)
                    {
                        //currenet +page - 1 wont let currentPage ever become negative.
                        int pagesCount = GetPagesCount();
                        // Adding pagesCount before subtracting wraps page 0 back to the last page;
                        // with 3 pages, page 0 goes to (0+3-1)%3 = 2.
                        currentPage = (currentPage + pagesCount - 1) % pagesCount;
                        RepositionChildren();
                    }
                };

                rightButton = new Button(spriteBatch, rightArrowTexture, rightArrowTexture);
                rightButton.MouseClicked += delegate(object sender, MouseState state, Ray r, Vector3 v)
                {
                    if (childrenOnList > 0)
                    {
                        // Wraps past the last page back to page 0.
                        currentPage = (currentPage + 1) % GetPagesCount();
                        RepositionChildren();
                    }
                };

                // The buttons must be added before any list item, because LOOP_BEGIN = 2 assumes
                // they occupy the first two slots.
                this.AddChild(leftButton);
                this.AddChild(rightButton);
            }
            else
            {
                LOOP_BEGIN = 0;
                LOOP_END = itemsPerPage;
            }
        }

        /// <summary>
        /// With 7 items and 3 per page this gives ceil(7/3) = 3; with no items it gives 0, which is
        /// why the arrow handlers check the count first.
        /// </summary>
        private int GetPagesCount()
        {
            //I want to get float number(2/3 instead of integer 2/3 = 0
            return (int)Math.Ceiling((float)childrenOnList / itemsPerPage);
        }

        /// <summary>
        /// Stacks the current page's children from the top, each one below the last plus Y_PADDING,
        /// and stops at the end of the list.
        /// </summary>
        protected void RepositionChildren()
        {
            int sumH = 0;            
            
            for (int i = LOOP_BEGIN; i < LOOP_END; i++)
            {
                //No more pages - break down.
                if (currentPage * itemsPerPage + i >= Children.Count)
                    return;
                //Position children vertically little spaced.
                Control child = Children[itemsPerPage * currentPage + i];
                child.Top = sumH;
                sumH += (child.Height + Y_PADDING);
                child.Left = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {       
            for (int i = LOOP_BEGIN; i < LOOP_END; i++)
            {
                if (currentPage * itemsPerPage + i >= Children.Count)
                    break;

                Children[currentPage * itemsPerPage + i].Draw(gameTime);
            }
            //Draw buttons only if we have more than one page.
            if (childrenOnList > itemsPerPage && arrowsEnabled)
            {
                leftButton.Draw(gameTime);
                rightButton.Draw(gameTime);
            }
        }


        /// <summary>
        /// Adds a control and sets it left to zero => its ScreenPosition will be same as ScrolledContainer's ScreenPosition.
        /// Also recalculates height and width of whole container when adding childs
        /// </summary>
        /// <param name="control"></param>
        public void AddChild(Control control)
        {
            base.AddChild(control);

            //Dont recalculate dimensions for arrows
            if (control == leftButton || control == rightButton)
                return;

            //Viewport width is maximum width of childs
            int maxChildWidth = 0;

            //We need bigger Height as well
            int maxChildHeight = 0;

            if (arrowsEnabled)
            {
                //Width = space for two buttons + little padding
                maxChildWidth = leftButton.Width * 2 + Y_PADDING;
                maxChildHeight = control.Height;
            }

            // The arrow buttons are in Children too, so their sizes also count toward the
            // maximums.
            foreach (Control c in Children)
            {
                if (c.Width >= maxChildWidth)
                    maxChildWidth = c.Width;
                if (c.Height >= maxChildHeight)
                    maxChildHeight = c.Height;
            }

            this.Width = maxChildWidth;

            //Height is adding little padding between child and number of childs * child's height
            //plus Left - Right buttons' height                                    
            if (arrowsEnabled)
            {
                // Height reserves itemsPerPage rows of the tallest child, plus one row for the
                // arrow buttons; two 30-pixel rows give (30+5)*2 + button height.
                this.Height = (maxChildHeight + Y_PADDING) * itemsPerPage + leftButton.Height;
            }
            else
            {
                this.Height = (maxChildHeight + Y_PADDING) * itemsPerPage;
            }

            //Direct children to ScrolledContainer's coordinates 
            control.Left = 0;

            //One more child added
            childrenOnList++;


            if (arrowsEnabled)
            {
                //Update button positions.
                rightButton.Top = this.Height - rightButton.Height;
                rightButton.Left = this.Width - rightButton.Width;
                leftButton.Top = this.Height - leftButton.Height;
                leftButton.Left = 0;
            }
            
            RepositionChildren();
        }

        /// <summary>
        /// Only children on the current page get mouse input, so hidden pages cannot be clicked;
        /// the first handler to return true stops the search.
        /// </summary>
        public override bool DispatchMouseAction(MouseState mouseState, Microsoft.Xna.Framework.Ray mouseRay)
        {
            for (int i = LOOP_BEGIN; i < LOOP_END; i++)
            {
                if (currentPage * itemsPerPage + i >= Children.Count)
                    break;

                if (Children[currentPage * itemsPerPage + i].DispatchMouseAction(mouseState, mouseRay))
                {
                    return true;
                }
            }

            if (arrowsEnabled)
            {
                if (leftButton.DispatchMouseAction(mouseState, mouseRay))
                    return true;

                if (rightButton.DispatchMouseAction(mouseState, mouseRay))
                    return true;
            }

            // A non-transparent container takes the click itself when no child did.
            if (!this.transparent && this.controlMouseState.UpdateMouseState(mouseState, mouseRay))
                return true;
            else
                return false;
        }

public void Clear()
{
    int childrenCountTemp = childrenOnList;

    // Always removes the item at index LOOP_BEGIN, since each removal shifts the remaining items
    // down; the arrow buttons below that index stay.
    for (int i = LOOP_BEGIN; i < childrenOnList + LOOP_BEGIN; i++)
    {
        if (arrowsEnabled)
        {
            this.RemoveChild(this.Children[LOOP_BEGIN]);
        }
        else
        {
            this.RemoveChild(this.Children[LOOP_BEGIN]);
        }
    }

    childrenOnList -= childrenCountTemp;
}

public override void Update(GameTime t)
{
    base.Update(t);

    //If we do not have enough children to begin scrolling, we dont need scrolling buttons
    if (arrowsEnabled && itemsPerPage > childrenOnList)
    {
        //Arrows sit at the bottom, so ending at their top leaves their row out, however often it runs.
        this.Height = leftButton.Top;
    }

    //This is needed to update page position.
    if (childrenInPrevFrame != childrenOnList)
    {
        currentPage = 0;
        RepositionChildren();
    }

    childrenInPrevFrame = childrenOnList;
}

/// <param name="child">Child that should be added</param>
/// <param name="ScreenPosition">Children's position.</param>
public void AddChild(Control child, out Vector2 ScreenPosition)
{
    AddChild(child);
    Microsoft.Xna.Framework.Rectangle r = child.GetOnScreenPosition();
    ScreenPosition = new Vector2(r.X, r.Y);
}
    }
}
