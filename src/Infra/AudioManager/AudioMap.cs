/*
 * Sound ids looked up by PlaySound, plus format strings for numbered variants. Formatting
 * ColoringFormat with 3 gives Coloring_3, and each format has a paired Count constant.
 */
using UnityEngine;

namespace Infra.AudioManager
{
    public class AudioMap
    {
        public const string Background = "Background";
        public const string FlyingStar = "FlyingStar";
        public const string TileCompleted = "TileCompleted";
        public const string ButtonClicked = "ButtonClicked";
        public const string PopupOpen = "PopupOpen";
        public const string PopupClose = "PopupClose";

        public const int ColoringCount = 10;
        public const string ColoringFormat = "Coloring_{0}";

        public const int NewTileSelectPopupCount = 2;
        public const string NewTileSelectPopupFormat = "NewTileSelectPopup_{0}";

        public const int NewBoardUnlockCount = 2;
        public const string NewBoardUnlockFormat = "NewBoardUnlock_{0}";
    }
}
