/*
 * Ways an image can be scaled: wrap, crop or fit.
 */
namespace SolmeTix.Utils
{
    public enum ScaleType
    {
        Wrap,
        Crop,
        Fit
    }
}
