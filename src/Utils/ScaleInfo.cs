/*
 * Carries scale factors between an image, its proportionally scaled outer display box and the
 * final cropped display, as plain settable values with no computation or checks.
 */
using System.Drawing;

namespace SolmeTix.Utils
{
    public class ScaleInfo
    {
        /// <summary> 图片的原始宽高与按照比例缩放的外围显示框的宽高之间的Size比例信息</summary>
        private SizeF _aspectDiscrepancy;

        /// <summary> 图片的原始宽高与按照比例缩放的外围显示框的宽高之间的Size比例信息</summary>
        public SizeF AspectDiscrepancy
        {
            // Only a setter exists, so callers can assign this ratio but cannot read it back
            // through the property.
            set
            {
                this._aspectDiscrepancy = value;
            }
        }
        /// <summary> 外围显示框真实的缩放比例</summary>
        public float ScaleXOfWrap { get; set; }

        /// <summary> 外围显示框真实的缩放比例</summary>
        public float ScaleYOfWrap { get; set; }

        /// <summary>
        /// Auto-property; any float, including zero or negative, is stored as given.
        /// </summary>
        public float ScaleXOfFit { get; set; }

        public float ScaleYOfFit { get; set; }

        /// <summary>图片最终实际显示的宽高Size与按照比例缩放的外围显示框的宽高之间的Size比例信息</summary>
        public float ScaleXOfCrop { get; set; }

        /// <summary> 图片最终实际显示的宽高Size与按照比例缩放的外围显示框的宽高之间的Size比例信息</summary>
        public float ScaleYOfCrop { get; set; }
    }

}
