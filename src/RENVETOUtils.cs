/*
 * Colour helpers for the controls: turns a 0xAARRGGBB uint, alpha in the top byte, into a UIColor.
 */
using UIKit;
namespace Shared
{
    public static class RENVETOUtils
    {
        public static UIColor GetUIColorWithUint(uint color)
        {
            return UIColor.FromRGBA((byte)(color >> 16), (byte)(color >> 8), (byte)color, (byte)(color >> 24));
        }
    }
}
