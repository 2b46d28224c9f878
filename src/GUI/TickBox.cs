/*
 * A Button-based menu item that flips IsChecked on each select. On every render it sets its suffix
 * icon to a tick or blank box sprite from the CommonMenu dictionary, using the B variants while
 * the item is selected.
 */
using System.Drawing;

namespace valsatro.GUI
{
    public class TickBox : Button
    {
        public bool IsChecked;

        public TickBox()
        {
        }
        public TickBox(string text)
        {
            this.Text = text;
        }

        public override void OnSelect()
        {
            IsChecked = !IsChecked;
            base.OnSelect();
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, Color themeColor, bool selected)
        {
            base.RenderItem(parentMenu, xOffset, yOffset, themeColor, selected);

            // A new SpriteDefinition is created on each render call.
            if (IsChecked)
                SuffixIcon = (selected) ? new SpriteDefinition("CommonMenu", "Shop_Box_TickB") : new SpriteDefinition("CommonMenu", "Shop_Box_Tick");
            else
                SuffixIcon = (selected) ? new SpriteDefinition("CommonMenu", "Shop_Box_BlankB") : new SpriteDefinition("CommonMenu", "Shop_Box_Blank");
        }
    }
}
