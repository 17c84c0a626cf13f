/*
 * Three image states: Active (0), Disabled (1) and Pressed (2).
 */
namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public enum ImageStateEnum
    {
        Active,
        Disabled,
        Pressed
    }
}
