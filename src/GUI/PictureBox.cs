/*
 * A non-selectable row that draws one sprite at ImageSize, against the window's left edge, with a
 * row height equal to the image height.
 */
namespace valsatro.GUI
{
    public class PictureBox : MenuControl
    {
        public System.Drawing.Size ImageSize = new System.Drawing.Size();
        public SpriteDefinition Sprite;

        public override int GetItemHeight()
        {
            return ImageSize.Height;
        }

        public override bool IsSkipped()
        {
            return true;
        }

        public override void RenderItem(BaseMenu parentMenu, int xOffset, int yOffset, System.Drawing.Color themeColor, bool selected)
        {
            // DrawSpriteCentered takes a centre, so half of ImageSize is added to put the sprite's
            // top-left at the row's top-left.
            GTANative.DrawSpriteCentered(Sprite,
                new System.Drawing.PointF(parentMenu.WindowPosition.X + (ImageSize.Width / 2), parentMenu.WindowPosition.Y + yOffset + ImageSize.Height / 2),
                ImageSize, 0f, System.Drawing.Color.White);
        }
    }

}
