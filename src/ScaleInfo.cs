/*
 * Plain data holder with no logic: a SizeF plus three pairs of settable float X and Y scale
 * values, named for wrap, fit and crop.
 */
using System.Drawing;

namespace SolmeTix
{
    public class ScaleInfo
    {
        public SizeF AspectDiscrepancy { get; set; }
        public float ScaleXOfWrap { get; set; }
        public float ScaleYOfWrap { get; set; }
        public float ScaleXOfFit { get; set; }
        public float ScaleYOfFit { get; set; }
        public float ScaleXOfCrop { get; set; }
        public float ScaleYOfCrop { get; set; }
    }
}
