/*
 * Holds one string in a sequential struct, marshaled as ANSI text.
 */
using System.Runtime.InteropServices;

namespace valsatro
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    unsafe struct SFArgSprite
    {
        public string name;

        public SFArgSprite(string s) { name = s; }
    }

}
