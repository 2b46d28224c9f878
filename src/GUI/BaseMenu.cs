/*
 * A vertical menu of MenuControl items, drawn once per call to DrawMenu. The first draw builds the
 * items through InitControls plus OnCreateMenuItems subscribers, then moves the selection onto a
 * usable item. Each draw then applies any pending SetSelectedItem request and draws the items
 * scrolled so the selection stays visible. The title bar is drawn over them, and Update blocks
 * game input and handles mouse clicks. SelectionIndex is the shared state that navigation, Select,
 * Left/Right and mouse handling read and write, and navigation passes over skipped items.
 * RefreshControls rebuilds the items later, and Close removes the menu from its WindowManager.
 */
using System;
using System.Drawing;
using System.Linq;
using GTA.Native;
using GTA;
using GTA.Math;
using System.Collections.Generic;

namespace valsatro.GUI
{
	public class BaseMenu
	{
		public string TitleText = "";
		public float TitleSize = 1.0f;
		public GTAFont TitleFont = GTAFont.Script;
		public Color TitleColor = Color.Black;
		/// <summary>
		/// Drawn at 150 alpha over the title text; set to null to leave it out.
		/// </summary>
		public SpriteDefinition TitleOverlay = new SpriteDefinition("CommonMenu", "header_gradient_script");
		/// <summary>
		/// Null by default, so a background is drawn only when one is assigned.
		/// </summary>
		public SpriteDefinition TitleBackground;

		/// <summary>
		/// Entire blocking takes precedence over partial blocking in BlockInput; when both are
		/// false, nothing is blocked.
		/// </summary>
		public bool BlockPlayerInputEntirely = false;
		public bool BlockPlayerInputPartially = true;

		public bool WindowEnabled = true;
		public int Width = 300;
		public Point WindowPosition = new Point(0, 0);

		/// <summary>
		/// Set to -1 by Init when no usable item exists; Select, NavigateLeft and NavigateRight
		/// check for a negative value before indexing.
		/// </summary>
		public int SelectionIndex = 0;

		private List<MenuControl> mMenuItems = new List<MenuControl>();
		private Color mThemeColor = Color.Blue;
		/// <summary>
		/// Any assignment, even of Blue, switches the custom theme on for good, and it then
		/// overrides the character colour in DrawMenu.
		/// </summary>
		public Color CustomThemeColor
		{
			get { return mThemeColor; }
			set
			{
				mCustomThemeEnabled = true;
				mThemeColor = value;
			}
		}

		public event EventHandler OnMenuPressUp;
	    public event EventHandler OnMenuPressDown;
	    public event EventHandler OnMenuClose;
	    public event EventHandler OnMenuControlsFinish;
	    public event EventHandler OnSelect;
	    public event EventHandler OnCreateMenuItems;
	    public event EventHandler OnMenuHighlightItem;

		public WindowManager Manager;

		public void AddMenuItem(MenuControl item)
		{
			mMenuItems.Add(item);
		}

		/// <summary>
		/// The request is only stored; the next DrawMenu applies it through UpdateSetSelectedItem,
		/// and a control that isn't in the list is dropped.
		/// </summary>
		public void SetSelectedItem(MenuControl control)
		{
			mSetSelectionControl = control;
		}

		/// <summary>
		/// Overrides add their items after calling the base, so the list is cleared first on every
		/// rebuild.
		/// </summary>
		public virtual void InitControls()
		{
			mMenuItems.Clear();
		}

		/// <summary>
		/// Callers need a non-empty list and a non-negative SelectionIndex, otherwise the list
		/// indexer throws.
		/// </summary>
		public MenuControl GetSelectedMenuItem()
		{
			return mMenuItems[SelectionIndex];
		}

		private void BlockInput()
		{
			if (BlockPlayerInputEntirely)
			{
				// Walks control ids 0 to 254 and disables every one except phone navigation, phone
				// select, phone cancel and frontend cancel.
				for(int i = 0; i < 255; i++)
				{
					if(i != (int)GTA.Control.PhoneUp && i != (int)GTA.Control.PhoneDown &&
					i != (int)GTA.Control.PhoneLeft && i != (int)GTA.Control.PhoneRight &&
					i != (int)GTA.Control.PhoneSelect && i != (int)GTA.Control.PhoneCancel &&
					i != (int)GTA.Control.FrontendCancel)
					{
						LORLAVONative.DisableControlAction(i);
					}
				}
			}
			else if (BlockPlayerInputPartially)
			{
				LORLAVONative.DisableControlAction((int)GTA.Control.FrontendPauseAlternate);
			    LORLAVONative.DisableControlAction((int)GTA.Control.InteractionMenu);
                LORLAVONative.DisableControlAction((int)GTA.Control.VehicleRadioWheel);
				LORLAVONative.DisableControlAction((int)GTA.Control.SelectWeapon);
				LORLAVONative.DisableControlAction((int)GTA.Control.CharacterWheel);
				LORLAVONative.DisableControlAction((int)GTA.Control.Phone);
				LORLAVONative.DisableControlAction((int)GTA.Control.MeleeAttackLight);
				LORLAVONative.DisableControlAction((int)GTA.Control.Sprint);
				LORLAVONative.DisableControlAction((int)GTA.Control.VehicleCinCam);
				LORLAVONative.DisableControlAction((int)GTA.Control.VehicleDuck);
				LORLAVONative.DisableControlAction((int)GTA.Control.MultiplayerInfo);
				LORLAVONative.DisableControlAction((int)GTA.Control.SniperZoomOutSecondary);
				LORLAVONative.DisableControlAction((int)GTA.Control.HUDSpecial);
			}
		}

		/// <summary>
		/// Unlike Init, this rebuilds even after initialisation and clamps a stale SelectionIndex
		/// before searching.
		/// </summary>
		public void RefreshControls()
		{
			InitControls();
			if (OnCreateMenuItems != null) OnCreateMenuItems(this, null);
			if (WindowEnabled)
			{
				//Don't bother
				if (GetUsableMenuItemCount() <= 0) return;

				//Sanity check to avoid infinite loop
				int sanity = 0;
				// The list may have shrunk, or Init left -1 while it was empty.
				if (SelectionIndex < 0 || SelectionIndex > mMenuItems.Count - 1) SelectionIndex = 0;
				// Steps forward past skipped items and wraps to 0, counting each wrap; the loop
				// stops after three wraps at the latest. For example, with items [divider, button]
				// and index 0, it stops at 1.
				do
				{
					if (!mMenuItems[SelectionIndex].IsSkipped()) break;
					SelectionIndex++;
					if (SelectionIndex > mMenuItems.Count - 1)
					{
						SelectionIndex = 0;
						sanity++;
					}
				} while (sanity <= 2);

				// Fires only when the window is enabled and at least one usable item exists.
				if (OnMenuControlsFinish != null) OnMenuControlsFinish(this, null);
			}
		}

		/// <summary>
		/// OnClose runs first, so close handlers see the menu still in the manager's list; Manager
		/// must be set.
		/// </summary>
		public void Close()
		{
			OnClose();
			Manager.MenuList.Remove(this);
		}

		/// <summary>
		/// Adds three items: a transparent 5-high spacer, a 2-high black line, then the label with
		/// the text.
		/// </summary>
		public void AddMenuInfo(String InfoText)
		{
			AddMenuItem(new Devider() { Height = 5, BackgroundColor = Color.Transparent });
			AddMenuItem(new Devider() { Height = 2, BackgroundColor = Color.Black });
			AddMenuItem(new Label() { Text = InfoText } );
		}

		public virtual void OnClose()
		{
			if (OnMenuClose != null) OnMenuClose(this, null);
		}

		/// <summary>
		/// Set only once a usable item is found, so a menu with none rebuilds its items on every
		/// DrawMenu.
		/// </summary>
		bool mHasInit = false;

		private void Init()
		{
			if (!mHasInit)
			{
				InitControls();
				if (OnCreateMenuItems != null) OnCreateMenuItems(this, null);
				if (GetUsableMenuItemCount() <= 0)
				{
					SelectionIndex = -1;
					return;
				}
				// This loop has no wrap limit; it ends because the count check above guarantees a
				// usable item.
				while (true)
				{
					if (!mMenuItems[SelectionIndex].IsSkipped()) break;
					SelectionIndex++;
					if (SelectionIndex > mMenuItems.Count - 1) SelectionIndex = 0;
				}

				mHasInit = true;

				if (OnMenuControlsFinish != null) OnMenuControlsFinish(this, null);
			}
		}

		/// <summary>
		/// The number of rows the selection lies past row 12; for example, a selection of 15 gives
		/// 3.
		/// </summary>
		int mOverflowAmount = 0;

		/// <summary>
		/// Order matters: Init and the pending selection come before layout, items come before the
		/// title so the title covers them, and Update comes last.
		/// </summary>
		public void DrawMenu()
		{
			Init();
			UpdateSetSelectedItem();
			Function.Call(Hash._SET_SCREEN_DRAW_POSITION, 76, 84);
			Function.Call(Hash._SCREEN_DRAW_POSITION_RATIO, 0f, 0f, 0f, 0f);

			Color color = Color.FromArgb(180, 180, 180);
			var pedmodel = Game.Player.Character.Model;
			// Default grey, replaced by the HUD colour of the player character when that is one of
			// the three protagonist models.
			if (pedmodel.Hash == new Model(PedHash.Michael).Hash) color = LORLAVONative.GetHUDColor(HudColour.MICHAEL);
			else if(pedmodel.Hash == new Model(PedHash.Franklin).Hash) color = LORLAVONative.GetHUDColor(HudColour.FRANKLIN);
			else if(pedmodel.Hash == new Model(PedHash.Trevor).Hash) color = LORLAVONative.GetHUDColor(HudColour.TREVOR);

			if (mCustomThemeEnabled) color = mThemeColor;

			int drawY = 0;
			// 71 is the title bar height, the same height as the title rectangle drawn below.
			if (TitleText != "") drawY += 71;

			int titleendingy = drawY;

			// Shifts the list up by the heights of items 12 through SelectionIndex-1. With 30-high
			// items and a selection of 14, drawY becomes 71-60=11, items 0 and 1 fall above 67 and
			// are hidden, and item 14 lands at 431.
			if (SelectionIndex > 12)
			{
				mOverflowAmount = SelectionIndex - 12;
				for (int i = 12; i < SelectionIndex; i++)
				{
					drawY -= mMenuItems[i].GetItemHeight();
				}
			}

			for (int i = 0; i < mMenuItems.Count; i++)
			{
				// Items scrolled above the title area are skipped but still advance drawY.
				if (drawY < titleendingy - 4)
				{
					drawY += mMenuItems[i].GetItemHeight();
				}
				else
				{
					// Stops once drawY passes 500, which caps the visible list height.
					if (drawY > 500) break;
					var selected = i == SelectionIndex;
					// A disabled window draws no highlight, although SelectionIndex is kept.
					if (!WindowEnabled) selected = false;
					mMenuItems[i].RenderItem(this, 0, drawY, color, selected);
					drawY += mMenuItems[i].GetItemHeight();
				}
			}

			//Draw title
			if (TitleText != "")
			{
				GTANative.DrawRectangle(new RectangleF(WindowPosition.X, WindowPosition.Y, Width, 71), color);

				if(TitleBackground != null)
					GTANative.DrawSpriteCentered(TitleBackground, new Point(WindowPosition.X + (Width / 2), WindowPosition.Y + 35), new Size(Width, 71), 0f, Color.FromArgb(255, 255, 255, 255));

				GTANative.DrawText(TitleText, new Point(WindowPosition.X + (Width / 2), WindowPosition.Y + 16), TitleSize, TitleColor, TitleFont, GTAFontAlign.Center, GTAFontStyleOptions.None);

				if(TitleOverlay != null)
					GTANative.DrawSpriteCentered(TitleOverlay, new Point(WindowPosition.X + (Width / 2), WindowPosition.Y + 35), new Size(Width, 71), 0f, Color.FromArgb(150, 255, 255, 255));
			}

			// Scroll arrows are placed at drawY, just below the last item drawn.
			if (GetUsableMenuItemCount() > 12)
			{
				GTANative.DrawRectangle(new RectangleF(WindowPosition.X, WindowPosition.Y + drawY, Width, 32), Color.FromArgb(170, 0, 0, 0));
				GTANative.DrawSpriteCentered(new SpriteDefinition("commonmenu", "shop_arrows_upanddown"), new PointF(WindowPosition.X + Width / 2f, WindowPosition.Y + drawY + 16), new SizeF(32, 32), 0, Color.White);
			}

			Update();

			Function.Call(Hash._SCREEN_DRAW_POSITION_END);
		}

		/// <summary>
		/// Scans for the pending control, moves the selection to it and fires OnMenuHighlightItem;
		/// the request is cleared whether or not it was found.
		/// </summary>
		public void UpdateSetSelectedItem()
		{
			for (int i = 0; i < mMenuItems.Count; i++)
			{
				if (mSetSelectionControl != null && mMenuItems[i] == mSetSelectionControl)
				{
					SelectionIndex = i;
					mSetSelectionControl = null;
					if (OnMenuHighlightItem != null) OnMenuHighlightItem(this, null);
					break;
				}
			}
			mSetSelectionControl = null;
		}

		private MenuControl mSetSelectionControl = null;

		/// <summary>
		/// A click on an item that isn't highlighted only highlights it, and a click on the
		/// highlighted item selects it; clicks on skipped items are ignored.
		/// </summary>
		public virtual void Update()
		{
			BlockInput();

			for (int i = 0; i < mMenuItems.Count; i++)
			{
				if (!mMenuItems[i].IsSkipped() && mMenuItems[i].WasMousePressed)
				{
					if (SelectionIndex == i)
					{
						Select();
					}
					else
					{
						PlayNavigateSound();
						SelectionIndex = i;
					}
				}
			}
		}

		/// <summary>
		/// An empty hook for subclasses.
		/// </summary>
		public virtual void ConstantUpdate()
		{
		    
        }

        bool mCustomThemeEnabled = false;

		int GetUsableMenuItemCount()
		{
			int count = 0;
			foreach (var m in mMenuItems)
			{
				if (!m.IsSkipped()) count++;
			}
			return count;
		}

		/// <summary>
		/// Steps back and wraps to the last item, repeating while the item is skipped; the
		/// usable-count guard makes this end. For example, with [A, divider, B] and index 2, it
		/// passes 1 and stops at 0.
		/// </summary>
		public virtual void NavigateUp()
		{
			if (GetUsableMenuItemCount() <= 0) return;
			do {
				SelectionIndex--;
				if (SelectionIndex < 0)
				{
					SelectionIndex = mMenuItems.Count - 1;
				}
			} while (mMenuItems[SelectionIndex].IsSkipped());
			PlayNavigateSound();

			if(OnMenuPressUp != null) OnMenuPressUp(this, null);
			if (OnMenuHighlightItem != null) OnMenuHighlightItem(this, null);
		}

		public virtual void NavigateDown()
		{
			if (GetUsableMenuItemCount() <= 0) return;
			do
			{
				SelectionIndex++;
				if (SelectionIndex > mMenuItems.Count - 1)
				{
					SelectionIndex = 0;
				}
			} while (mMenuItems[SelectionIndex].IsSkipped());
			PlayNavigateSound();

			if (OnMenuPressDown != null) OnMenuPressDown(this, null);
			if (OnMenuHighlightItem != null) OnMenuHighlightItem(this, null);
		}

		public void AddMenu(BaseMenu m)
		{
			Manager.AddMenu(m);
		}

		/// <summary>
		/// The item's own OnSelect runs before the menu-level OnSelect event.
		/// </summary>
		public virtual void Select()
		{
			if (mMenuItems.Count > 0 && SelectionIndex >= 0)
			{
				PlaySelectSound();
				mMenuItems[SelectionIndex].OnSelect();
				if (OnSelect != null) OnSelect(this, null);
			}
		}

		public void NavigateRight()
		{
			if (mMenuItems.Count > 0 && SelectionIndex >= 0) mMenuItems[SelectionIndex].OnRight();
		}

		public void NavigateLeft()
		{
			if (mMenuItems.Count > 0 && SelectionIndex >= 0) mMenuItems[SelectionIndex].OnLeft();
		}

		public static void PlayNavigateSound()
		{
			Game.PlaySound("NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET");
		}

		public static void PlaySelectSound()
		{
			Game.PlaySound("OK", "HUD_FRONTEND_DEFAULT_SOUNDSET");
		}
	}
}	
