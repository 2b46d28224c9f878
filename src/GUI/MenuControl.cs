using GTA;
using GTA.Math;
using GTA.Native;
using System.Drawing;
using System.Windows.Forms;

namespace valsatro.GUI
{
    /// <summary>
    /// Base menu item: no height and skipped by default, so subclasses must override both to be
    /// selectable.
    /// </summary>
    public class MenuControl
    {
        public object UserData;
        public bool IsMouseOver;
        public bool WasMousePressed;
        
        public MenuControl()
        {
            
        }

        /// <summary>
        /// Called when the player selects the menu item
        /// </summary>
        public virtual void OnSelect()
        {

        }

        /// <summary>
        /// Called when the player presses the left key
        /// </summary>
        public virtual void OnLeft()
        {

        }

        /// <summary>
        /// Called when the player presses the right key
        /// </summary>
        public virtual void OnRight()
        {

        }

        /// <summary>
        /// Returns the height of the menu item.
        /// </summary>
        /// <returns></returns>
        public virtual int GetItemHeight()
        {
            return 0;
        }

        /// <summary>
        /// Returns wether or not the player can interact with the menu item.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSkipped()
        {
            return true;
        }

        /// <summary>
        /// Draws the control on the screen
        /// </summary>
        /// <param name="parentMenu">The menu the control is in</param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <param name="themeColor">The theme color for the menu</param>
        /// <param name="selected">Is this currently highlighted</param>
        public virtual void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, System.Drawing.Color themeColor, bool selected)
        {
            // Hit box spans the full menu width at this item's position and height.
            Rectangle bounds = new Rectangle(parentMenu.WindowPosition.X + xOffset, parentMenu.WindowPosition.Y + yOffset, parentMenu.Width, GetItemHeight());
            Rectangle mouseCheckPos = new Rectangle(GTANative.MouseX, GTANative.MouseY, 1, 1);

            IsMouseOver = bounds.IntersectsWith(mouseCheckPos);
            // A press counts only while the cursor is over the item. With MouseX and MouseY fixed
            // at -1000, this stays false in practice.
            WasMousePressed = IsMouseOver ? LORLAVONative.IsControlActionJustPressed(GTA.Control.PhoneSelect) : false;
        }
    }
}
