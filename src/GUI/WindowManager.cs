/*
 * Keeps a stack of menus in MenuList, where the last entry is the active one. OnTick reads the
 * phone controls each tick and closes or navigates the top menu. Update then runs ConstantUpdate
 * on every menu and draws only the top one. CloseAllMenus only sets a flag; the menus are closed
 * and the list cleared at the end of the next Update, after that frame has been drawn. AddMenu
 * pushes a menu and links it back to this manager.
 */
using GTA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valsatro.GUI
{
    public class WindowManager
    {
        /// <summary>
        /// Set by CloseAllMenus and cleared by Update once every menu has been closed.
        /// </summary>
        public bool managerWindowsNeedsClosing = false;

        public List<BaseMenu> MenuList = new List<BaseMenu>();

        public WindowManager()
        {
        }

        public void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        public void CloseCurrentWindow()
        {
            // Pops the top menu after calling its OnClose; with no menus it does nothing and plays
            // no sound.
            if (MenuList.Count > 0)
            {
                MenuList[MenuList.Count - 1].OnClose();
                MenuList.RemoveAt(MenuList.Count - 1);
                Game.PlaySound("CANCEL", "HUD_FRONTEND_DEFAULT_SOUNDSET");
            }
        }

        public void OnTick(object sender, EventArgs e)
        {
            // Passed with the control id to each IsControlJustPressedAndHold call.
            int interval = 20;
            if (MenuList.Count > 0)
            {
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneCancel, interval))
                {
                    // Blocks the frontend pause control briefly after closing so the same press
                    // does not also reach the game.
                    NativeInputManager.DisableControlForTicks((int)GTA.Control.FrontendPauseAlternate, 15);
                    CloseCurrentWindow();
                }
                // Each control is checked independently, so several actions can fire in one tick;
                // after a cancel, only while a menu is left.
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneSelect, interval) && MenuList.Count > 0)
                {
                    MenuList[MenuList.Count - 1].Select();
                }
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneDown, interval) && MenuList.Count > 0)
                {
                    MenuList[MenuList.Count - 1].NavigateDown();
                }
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneUp, interval) && MenuList.Count > 0)
                {
                    MenuList[MenuList.Count - 1].NavigateUp();
                }
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneRight, interval) && MenuList.Count > 0)
                {
                    MenuList[MenuList.Count - 1].NavigateRight();
                }
                if (NativeInputManager.IsControlJustPressedAndHold((int)GTA.Control.PhoneLeft, interval) && MenuList.Count > 0)
                {
                    MenuList[MenuList.Count - 1].NavigateLeft();
                }
            }
            // This runs every tick, even with no menus open.
            Update();
        }

        public void AddMenu(BaseMenu menu)
        {
            menu.Manager = this;
            MenuList.Add(menu);
        }

        void Update()
        {
            foreach (BaseMenu menu in MenuList)
                menu.ConstantUpdate();
            if (MenuList.Count > 0)
                MenuList[MenuList.Count - 1].DrawMenu();

            // Handled after drawing, so a close requested during this tick still lets the menus
            // update and the top one draw once more.
            if(managerWindowsNeedsClosing)
            {
                foreach(BaseMenu menu in MenuList)
                {
                    menu.OnClose();
                }
                MenuList.Clear();
                managerWindowsNeedsClosing = false;
            }
        }

        public void CloseAllMenus()
        {
            managerWindowsNeedsClosing = true;
        }

        public void RefreshAllMenus()
        {
            foreach(BaseMenu menu in MenuList)
            {
                menu.RefreshControls();
            }
        }
    }
}
