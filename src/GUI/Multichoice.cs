/*
 * A Button that cycles through the Choices strings with left and right, wrapping at both ends.
 * Each step raises ValueChanged and plays the tinker sound. The current choice is shown as suffix
 * text, wrapped in "< " and " >" while selected.
 */
using GTA.Native;
using System;
using System.Windows.Forms;

namespace valsatro.GUI
{
    public class Multichoice : Button
    {
        public string[] Choices;
        /// <summary>
        /// Starts at 0, and both GetSelectedChoice and RenderItem index Choices with it, so Choices
        /// needs at least one entry.
        /// </summary>
        private int m_SelectionIndex;

        public string GetSelectedChoice() { return Choices[m_SelectionIndex]; }
        public int GetChoiceIndex() { return m_SelectionIndex; }

        public event EventHandler ValueChanged;

        public override void OnSelect()
        {
            base.OnSelect();
        }

        public override void OnLeft()
        {
            m_SelectionIndex--;
            // Wrap example with three choices: index 0 becomes -1, then 2.
            if (m_SelectionIndex < 0)
            {
                m_SelectionIndex = Choices.Length - 1;
            }

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }

            PlayTinkerSound();
            base.OnLeft();
        }

        public override void OnRight()
        {
            m_SelectionIndex++;
            // Wrap example with three choices: index 2 becomes 3, which is more than 2, so it
            // resets to 0.
            if (m_SelectionIndex > Choices.Length - 1)
            {
                m_SelectionIndex = 0;
            }

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }

            PlayTinkerSound();
            base.OnRight();
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, System.Drawing.Color themeColor, bool selected)
        {
            base.RenderItem(parentMenu, xOffset, yOffset, themeColor, selected);
            
            SuffixText = string.Format("{0}{1}{2}", selected ? "< " : "", Choices[m_SelectionIndex], selected ? " >" : "");
        }
    }
}
