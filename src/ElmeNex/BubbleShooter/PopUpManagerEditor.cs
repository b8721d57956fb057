namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Pop-up manager of the level editor.
    /// </summary>
    public class PopUpManagerEditor : PopUpsManager
    {
        public static readonly string POPUP_WALLS = "Popup_Walls";
    }
}
