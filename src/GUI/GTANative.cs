/*
 * Static helpers that draw sprites, rectangles and text through game natives. Callers give
 * positions in a 1280x720 pixel space, and each call divides by 1280 or 720 to get the screen
 * fractions the natives expect. Sprites are given by their centre, and their texture dictionary is
 * requested on every call. A spinning placeholder is drawn until the dictionary has loaded. Text
 * goes through the LORLAVONative long-string helpers for both measuring and drawing.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;

namespace valsatro.GUI
{
    public class GTANative
    {
        /// <summary>
        /// Type names the texture dictionary and IconType the sprite inside it. For example,
        /// location (640, 360) becomes (0.5, 0.5), the screen centre.
        /// </summary>
        public static void DrawSpriteCentered(string Type, string IconType, PointF location, SizeF size, float rotation, Color color)
        {
            // Make sure the hud is loaded.
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "hud", true);

            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, Type, true);
            bool texLoaded = Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, Type);

            if (texLoaded)
            {
                Function.Call(Hash.DRAW_SPRITE, Type, IconType, location.X / 1280f, location.Y / 720f, size.Width / 1280f, size.Height / 720f, rotation, color.R, color.G, color.B, color.A);
            }
            else
            {
                // The placeholder size is capped at 32 pixels of the requested width on both axes.
                // It is rotated by half the game time, so it spins.
                Function.Call(Hash.DRAW_SPRITE, "hud", "gtav_savingspinner_g", location.X / 1280f, location.Y / 720f, Math.Min(32.0f, size.Width) / 1280f, Math.Min(32.0f, size.Width) / 720f, Game.GameTime / 2.0F, color.R, color.G, color.B, color.A);
            }
        }

        /// <summary>
        /// Both coordinates are a fixed -1000, the point that MenuControl tests against each row's
        /// bounds.
        /// </summary>
        public static int MouseX { get { return -1000; } }
        public static int MouseY { get { return -1000; } }

        public static void DrawSpriteCentered(SpriteDefinition sprite, PointF location, SizeF size, float rotation, Color color)
        {
            DrawSpriteCentered(sprite.Package, sprite.ID, location, size, rotation, color);
        }

        public static void DrawRectangle(RectangleF rectangle, Color color)
        {
            // DRAW_RECT takes a centre, so the top-left rectangle is shifted by half its size. For
            // example, (0, 0, 400, 26) gives a centre of (200, 13) and passes 0.15625 and about
            // 0.018.
            Function.Call(Hash.DRAW_RECT, (rectangle.X + (rectangle.Width / 2f)) / 1280f, (rectangle.Y + (rectangle.Height / 2f)) / 720f, rectangle.Width / 1280f, rectangle.Height / 720f, color.R, color.G, color.B, color.A);
        }

        public static float MeasureText(string Text, float scale, GTAFont font)
        {
            // Font and scale are set as in DrawText so the measured width matches what DrawText
            // renders.
            Function.Call(Hash._SET_TEXT_ENTRY_FOR_WIDTH, LORLAVONative.LongStringGXT);
            LORLAVONative.PushBigString(Text);
            Function.Call(Hash.SET_TEXT_FONT, (int)font);
            Function.Call(Hash.SET_TEXT_SCALE, 1f, scale);
            // The native's screen width fraction, at this font and scale, is turned into pixels
            // at 1280 wide.
            return Function.Call<float>(Hash._GET_TEXT_SCREEN_WIDTH, (int)font) * 1280;
        }

        /// <summary>
        /// Order matters: font, scale, colour, style and alignment are set first, then the text
        /// entry is started, the string pushed, and _DRAW_TEXT uses them all.
        /// </summary>
        public static void DrawText(string Text, PointF Position, float Scale, Color color, GTAFont Font, GTAFontAlign Alignment, GTAFontStyleOptions Options)
        {
           
            Function.Call(Hash.SET_TEXT_FONT, (int)Font);
            Function.Call(Hash.SET_TEXT_SCALE, 1f, Scale);
            Function.Call(Hash._SET_TEXT_COLOUR, color.R, color.G, color.B, color.A);

            if (Options.HasFlag(GTAFontStyleOptions.DropShadow))
            {
                Function.Call(Hash.SET_TEXT_DROP_SHADOW);
            }

            if (Options.HasFlag(GTAFontStyleOptions.Outline))
            {
                Function.Call(Hash.SET_TEXT_OUTLINE);
            }

           

            // Center is checked first, so a value with both Center and Right is centred.
            if (Alignment.HasFlag(GTAFontAlign.Center))
            {
                Function.Call(Hash.SET_TEXT_CENTRE, true);
            }
            else if (Alignment.HasFlag(GTAFontAlign.Right))
            {
                Function.Call(Hash.SET_TEXT_RIGHT_JUSTIFY, true);
            }

            Function.Call(Hash._SET_TEXT_ENTRY, LORLAVONative.LongStringGXT);

            LORLAVONative.PushBigString(Text);

            Function.Call(Hash._DRAW_TEXT, Position.X / 1280.0f, Position.Y / 720.0f);
        }

    }
}
