namespace GTA.Native
{
    /// <summary>
    /// Phone control indexes the menus read through NativeInputManager.
    /// </summary>
    static class GTAControl
    {
        public const int CellphoneUp = 172;
        public const int CellphoneDown = 173;
        public const int CellphoneLeft = 174;
        public const int CellphoneRight = 175;
        public const int CellphoneSelect = 176;
        public const int CellphoneCancel = 177;
    }
}
