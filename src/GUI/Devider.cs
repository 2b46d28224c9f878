/*
 * A section header row that navigation skips. It draws an optional background and its text in
 * upper case in the menu's theme colour, with a fixed height.
 */
using GTA;
using GTA.Native;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace valsatro.GUI
{
    public class Devider : MenuControl
    {
        public string Text = "";
        public Color BackgroundColor = Color.Black;
        /// <summary>
        /// The row height in pixels, returned unchanged by GetItemHeight.
        /// </summary>
        public int Height = 25;
        public GTAFontAlign TextAlign;

        public Devider()
        {

        }

        public Devider(string text)
        {
            Text = text;
        }

        public override int GetItemHeight()
        {
            return Height;
        }

        public override bool IsSkipped()
        {
            return true;
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, System.Drawing.Color themeColor, bool selected)
        {
            // A colour with alpha 0, such as Color.Transparent, skips the background.
            if (BackgroundColor.A > 0)
            {
                GTANative.DrawRectangle(new Rectangle(parentMenu.WindowPosition.X, parentMenu.WindowPosition.Y + yOffset, parentMenu.Width, GetItemHeight()), BackgroundColor);
            }

            if (Text != "")
            {
                // The x position follows the same rule as Button: 4 pixels in, plus half the width
                // when centred.
                GTANative.DrawText(Text.ToUpper(), new System.Drawing.PointF(parentMenu.WindowPosition.X + 4 + (TextAlign == GTAFontAlign.Center ? parentMenu.Width / 2 : 0), parentMenu.WindowPosition.Y + yOffset + 3), 0.36f, themeColor,
                    GTAFont.UIDefault, TextAlign, GTAFontStyleOptions.None);
            }
        } 
    }
}
