/*
 * A pressable menu row that draws a dark background, a gradient highlight when selected or
 * hovered, optional prefix and suffix icons, its main text and a right-aligned suffix text. Its
 * height grows by one 26-pixel line for each newline in Text. OnSelect raises OnPress, and Label
 * and Multichoice reuse this drawing.
 */
using GTA;
using GTA.Native;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valsatro.GUI
{
    public class Button : MenuControl
    {
        /// <summary>
        /// Each '\n' in Text adds another 26-pixel line to the row height.
        /// </summary>
        public string Text = "Button Text";
        public string SuffixText = "";

        public SpriteDefinition PrefixIcon;
        public SpriteDefinition SuffixIcon;

        public SpriteDefinition PrefixIconSelected;
        public SpriteDefinition SuffixIconSelected;

        /// <summary>
        /// In this class Enabled only picks the text colour, white or gray; OnSelect does not check
        /// it.
        /// </summary>
        public bool Enabled = true;

        public Color PrefixIconColor = Color.White;
        public Color SuffixIconColor = Color.White;

        public Color PrefixIconSelectedColor = Color.White;
        public Color SuffixIconSelectedColor = Color.White;

        /// <summary>
        /// Icon sizes are in the 1280x720 pixel space that GTANative scales to the screen.
        /// </summary>
        public int SuffixIconSize = 32;
        public int PrefixIconSize = 32;

        /// <summary>
        /// Center moves the text start to the middle of the row and stops a prefix icon from
        /// shifting it.
        /// </summary>
        public GTAFontAlign TextAlign;

        public Button(string text)
        {
            Text = text;
        }

        public Button()
        {

        }

        /// <summary>
        /// Raised by OnSelect with this button as sender and null event args.
        /// </summary>
        public event EventHandler OnPress;

        /// <summary>
        /// Plays the default 'move left/right' sound from the original game
        /// </summary>
        public void PlayTinkerSound()
        {
            Game.PlaySound("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
        }

        /// <summary>
        /// Returning false makes the row interactive, so menu navigation can land on it.
        /// </summary>
        public override bool IsSkipped()
        {
            return false;
        }

        /// <summary>
        /// Sets the suffix to a garage icon pair; the "_b" sprite is drawn while the row is
        /// selected.
        /// </summary>
        public void AddModIcons()
        {
            SuffixIcon = new SpriteDefinition("commonmenu", "shop_garage_icon_a");
            SuffixIconSelected = new SpriteDefinition("commonmenu", "shop_garage_icon_b");
        }

        public override void OnSelect()
        {
            // The check avoids invoking the event when it has no subscribers.
            if (OnPress != null)
            {
                OnPress(this, null);
            }
        }

        public override int GetItemHeight()
        {
            // For example, "Line one\nLine two" has one newline, so the height is 26 + 26 = 52.
            int numNewLines = Text.Count(f => f == '\n');
            return 26 + numNewLines * 26;
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, Color themeColor, bool selected)
        {
            // The base call updates IsMouseOver, which the hover branch below reads, so it must
            // come first.
            base.RenderItem(parentMenu, xOffset, yOffset, themeColor, selected);

            GTANative.DrawRectangle(new RectangleF(parentMenu.WindowPosition.X, parentMenu.WindowPosition.Y + yOffset, parentMenu.Width, GetItemHeight()), Color.FromArgb(150,0,0,0));

            // Selection takes precedence over hover; the hover case draws the same gradient with
            // alpha 60.
            if (selected)
            {
                GTANative.DrawSpriteCentered(new SpriteDefinition("commonmenu", "gradient_nav"),
                new PointF(parentMenu.WindowPosition.X + parentMenu.Width / 2, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2),
                new Size(parentMenu.Width, GetItemHeight()), 0, System.Drawing.Color.White);
            }
            else if( IsMouseOver && IsSkipped() == false)
            {
                GTANative.DrawSpriteCentered(new SpriteDefinition("commonmenu", "gradient_nav"),
                new PointF(parentMenu.WindowPosition.X + parentMenu.Width / 2, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2),
                new Size(parentMenu.Width, GetItemHeight()), 0, Color.FromArgb(60,255,255,255));
            }

            int xOffsetForText = 0;

            if (PrefixIcon != null)
            {
                Point positionOfIcon = new Point(parentMenu.WindowPosition.X + 16, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2);
                // With left alignment and a prefix icon, the text moves 24 pixels right to clear
                // the icon centred at X + 16.
                if (TextAlign != GTAFontAlign.Center) {
                    xOffsetForText += 24;
                }

                // The selected sprite is used only when it is set; otherwise the normal prefix
                // icon is drawn.
                GTANative.DrawSpriteCentered(
                    (selected && PrefixIconSelected != null) ? PrefixIconSelected : PrefixIcon,
                    new Point(positionOfIcon.X, positionOfIcon.Y),
                    new Size(PrefixIconSize, PrefixIconSize),
                    0f,
                    selected ? PrefixIconSelectedColor : PrefixIconColor
                    );
            }

            // The suffix text is measured before the icon branch so the icon's space can be added
            // to it.
            float suffixTextWidth = GTANative.MeasureText(SuffixText, 0.36f, GTAFont.UIDefault);

            if (SuffixIcon != null)
            {
                Point iconLocation = new Point(parentMenu.WindowPosition.X + parentMenu.Width - 16, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2);
                GTANative.DrawSpriteCentered(
                    (selected && SuffixIconSelected != null) ? SuffixIconSelected : SuffixIcon,
                    new Point(iconLocation.X, iconLocation.Y),
                    new Size(SuffixIconSize, SuffixIconSize),
                    0f,
                    selected ? SuffixIconSelectedColor : SuffixIconColor
                    );

                // The 22 pixels keep the suffix text clear of the icon. For example, a 40-pixel
                // suffix becomes 62, so the text starts at X + Width - 62 - 4.
                suffixTextWidth += 22.0f;
            }

            // Text x is window X + xOffsetForText + 4, plus half the width when centred. For
            // example, with a width of 400 and centred text, the text starts at X + 204.
            GTANative.DrawText(Text, new Point(
                parentMenu.WindowPosition.X + xOffsetForText + 4 + (TextAlign == GTAFontAlign.Center ? parentMenu.Width / 2 : 0),
                parentMenu.WindowPosition.Y + yOffset + 3),
                0.36f,
                selected ? Color.Black : (Enabled ? Color.White : Color.Gray),
                GTAFont.UIDefault,
                TextAlign,
                GTAFontStyleOptions.None);

            // An empty suffix is not drawn at all.
            if (SuffixText != "")
            {
                GTANative.DrawText(SuffixText, new Point(
                parentMenu.WindowPosition.X + parentMenu.Width - (int)suffixTextWidth - 4, 
                parentMenu.WindowPosition.Y + yOffset + 3),
                0.36f,
                selected ? Color.Black : (Enabled ? Color.White : Color.Gray),
                GTAFont.UIDefault,
                GTAFontAlign.Left,
                GTAFontStyleOptions.None);
            }
        }
    }
}
