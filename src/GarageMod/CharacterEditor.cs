/*
 * Hooks empty key-press and per-tick handlers onto a game script, so it runs every frame but does
 * nothing yet.
 */
namespace valsatro.GarageMod
{
    using GTA;
    using GTA.Native;
    using System;
    using System.Windows.Forms;

    class CharacterEditor : Script
    {
        public CharacterEditor()
        {
            KeyDown += OnKeyDown;
            Tick += OnTick;
        }

        void OnTick(object sender, EventArgs e)
        {
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
