/*
 * Lists the ways content can be scaled: wrapped, cropped or fitted.
 */
namespace SolmeTix
{
    public enum ScaleType
    {
        Wrap,
        Crop,
        Fit
    }
}
