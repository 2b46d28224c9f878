/*
 * A Button that navigation skips: it looks like a button but cannot be selected.
 */
namespace valsatro.GUI
{
    public class Label : Button
    {
        public Label()
        {

        }

        public Label(string text)
        {
            Text = text;
        }

        public override bool IsSkipped()
        {
            return true;
        }
    }
}
