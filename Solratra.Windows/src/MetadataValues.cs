/*
 * Enumerations of fixed choices for color representation, framing and flash mode.
 */
namespace Solratra
{
    public enum ColorRepresentation
    {
        sRGB,
        Uncalibrated
    };

    public enum Framing
    {
        Box,
        Crop
    };

    public enum FlashMode
    {
        FlashFired,
        FlashNotFire
    };
}
