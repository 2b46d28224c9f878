/*
 * A Button-based menu item that holds a float value and draws it as a filled bar beside the item.
 * Left and right input step the value by IncrementValue and clamp it to MinValue and MaxValue.
 * Each step then raises ValueChanged through the dg field, plays a sound and calls the base
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valsatro.GUI
{
    public class Slider : Button
    {
        /// <summary>
        /// This is not clamped when assigned directly; only the left and right handlers keep it
        /// within MinValue and MaxValue.
        /// </summary>
        public float Value;
        public float MinValue;
        public float MaxValue = 10;
        public float IncrementValue = 1;

        public bool ShowValue;

        EventHandler dg;
        public event EventHandler ValueChanged
        {
            add
            {
                // Lock-free add: dg is replaced only if it still holds the value read. If another
                // thread changed it, CompareExchange returns the new value and the loop retries
                // with it.
                EventHandler handler = dg;
                EventHandler comparison;
                do
                {
                    comparison = handler;
                    var combined = (EventHandler)Delegate.Combine(comparison, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dg, combined, comparison);
                }
                while (handler != comparison);
            }

            remove
            {
                EventHandler handler = dg;
                EventHandler comparison;
                do
                {
                    comparison = handler;
                    var removed = (EventHandler)Delegate.Remove(comparison, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dg, removed, comparison);
                } while (handler != comparison);
            }
        }

        public Slider()
        {
        }

        public Slider(string text)
        {
            this.Text = text;
        }

        public override void OnSelect()
        {
            base.OnSelect();
        }

        public override void OnLeft()
        {
            // Steps down and clamps, e.g. MinValue 0, IncrementValue 1 and Value 0.5 gives -0.5,
            // which is raised to 0.
            Value -= IncrementValue;
            if (Value < MinValue)
                Value = MinValue;

            // This is raised on every step, even when clamping left the value unchanged, and the
            // event args are null.
            if (dg != null)
                dg(this, null);

            PlayTinkerSound();
            base.OnLeft();
        }

        public override void OnRight()
        {
            Value += IncrementValue;
            if (Value > MaxValue)
                Value = MaxValue;

            if (dg != null)
                dg(this, null);

            PlayTinkerSound();
            base.OnLeft();
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, Color themeColor, bool selected)
        {
            base.RenderItem(parentMenu, xOffset, yOffset, themeColor, selected);

            int lineHeight = 6;
            int maxLineWidth = 128;

            //Draw line background
            GTANative.DrawRectangle(new RectangleF(parentMenu.WindowPosition.X + parentMenu.Width - maxLineWidth - 16, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2 - lineHeight / 2, maxLineWidth, lineHeight), Color.FromArgb(80, themeColor.R, themeColor.G, themeColor.B));
            // Fraction of the range to fill, e.g. Value 5 with MinValue 0 and MaxValue 10 gives
            // 0.5, so the bar below is 64 of 128 pixels wide.
            float percentage = (Value - MinValue) / Math.Abs(MaxValue - MinValue);

            //Draw slider
            GTANative.DrawRectangle(new RectangleF(parentMenu.WindowPosition.X + parentMenu.Width - maxLineWidth - 16, parentMenu.WindowPosition.Y + yOffset + GetItemHeight() / 2 - lineHeight / 2, (int)(maxLineWidth * percentage), lineHeight), themeColor);

            // When selected, the value is wrapped as "< 5 >" and drawn black.
            if(ShowValue)
                GTANative.DrawText(String.Format("{0}{1}{2}", (selected == true)?"< ":"", Value.ToString(), (selected == true)? " >":""), new PointF(parentMenu.WindowPosition.X + parentMenu.Width - 100, parentMenu.WindowPosition.Y + yOffset + 3), 0.36f, (selected) ? Color.Black : (Enabled) ? Color.White : Color.Gray, GTAFont.UIDefault, GTAFontAlign.Center, GTAFontStyleOptions.None);
        }
    }
}
