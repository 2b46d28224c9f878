/*
 * Text-drawing option sets for the GUI: font face, alignment and style, each numbered from zero in
 * declaration order.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using System.Media;

namespace valsatro.GUI
{
    public enum GTAFont { UIDefault, Script, TitleWSymbols, Symbols, Title, Symbols2, Title2, Pricedown };
    public enum GTAFontAlign { Left, Center, Right };
    public enum GTAFontStyleOptions { None, DropShadow, Outline };
}
