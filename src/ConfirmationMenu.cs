/*
 * Shows a prompt with an optional message label and one button per choice. It records the pressed
 * choice's index in Answer, which stays -1 until a press.
 */
using GTA.Native;
using System.Drawing;
using valsatro.GUI;
using GTA;

namespace valsatro
{
    class ConfirmationMenu : BaseMenu
    {
        public string[] _Choices;
        public string _Message;
        public int Answer = -1;

        public ConfirmationMenu(string[] Choices, string Message)
        {
            _Choices = Choices;
            _Message = Message;
            TitleText = "Are you sure?";
            TitleFont = GTAFont.Title;
            TitleColor = Color.White;
            TitleBackground = new SpriteDefinition("commonmenu", "interaction_bgd");
            CustomThemeColor = Color.Red;
        }
        /// <summary>
        /// Any selection closes the menu right after the base selection handling runs.
        /// </summary>
        public override void Select()
        {
            base.Select();
            Close();
        }
        public override void InitControls()
        {
            base.InitControls();
            if (_Message != "")
            {
                AddMenuItem(new Label(_Message));
            }
            for (int i = 0; i < _Choices.Length; i++)
            {
                Button choice = new Button(_Choices[i]);
                // The button keeps its own position in _Choices, so pressing the third choice sets
                // Answer to 2.
                choice.UserData = i;
                choice.OnPress += (sender, args) =>
                {
                    Answer = (int)choice.UserData;
                };
                AddMenuItem(choice);
            }
        }
    }
}
