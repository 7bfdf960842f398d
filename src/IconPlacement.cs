/*
 * Names the side, left or right, on which an icon sits.
 */
namespace caltevia.Common.WPF.Controls.Dev
{
    public enum IconPlacement
    {
        Left,
        Right
    }
}
