
/*
 * KeyBindingState tracks choosing a primary or secondary key, numbered 0 to 4; KeyBindingType
 * gives each bindable action an explicit number from MoveUp = 0 to Chat = 41, with None = -1 for
 * no action.
 */
namespace Keplerth
{
    public enum KeyBindingState
    {
        Default,
        /// <summary>
        /// None is an alias of Default, so SelectPrimary is 1, not 2.
        /// </summary>
        None = Default,
        SelectPrimary,
        SelectSecondary,
        ActivePrimary,
        ActiveSecondary
    }

    public enum KeyBindingType
    {
        /// <summary>
        /// -1 sits outside 0 to 41, so it never collides with a real action.
        /// </summary>
        None = -1,
        MoveUp = 0,
        MoveDown = 1,
        MoveLeft = 2,
        MoveRight = 3,
        /// <summary>
        /// Quickbar1 to Quickbar9 are 4 to 12 and Quickbar0 is 13, so a slot's value is its digit
        /// plus 3, with 0 counted as 10 (Quickbar5 is 8).
        /// </summary>
        Quickbar1 = 4,
        Quickbar2 = 5,
        Quickbar3 = 6,
        Quickbar4 = 7,
        Quickbar5 = 8,
        Quickbar6 = 9,
        Quickbar7 = 10,
        Quickbar8 = 11,
        Quickbar9 = 12,
        Quickbar0 = 13,
        Clockwise = 14,
        Anticlockwise = 15,
        Backpack = 16,
        Handcraft = 17,
        OpenDoor = 18,
        Unpack = 19,
        Trash = 20,
        MiniMap = 21,
        BoundaryControl = 22,
        BoundaryMiniMap = 23,
        MiniMapClose = 24,
        MiniMapZoomIn = 25,
        MiniMapZoomOut = 26,
        MiniMapSetWaypoint = 27,
        MiniMapAddMarker = 28,
        MiniMapCurrentLocation = 29,
        MiniMapSelectMarkerColorLeft = 30,
        MiniMapSelectMarkerColorRight = 31,
        MiniMapRename = 32,
        MiniMapDeleteMarker = 33,
        MiniMapConfirm = 34,
        MiniMapUp = 35,
        MiniMapDown = 36,
        MiniMapLeft = 37,
        MiniMapRight = 38,
        Achievement = 39,
        DNA = 40,
        Chat = 41,
    }
}
