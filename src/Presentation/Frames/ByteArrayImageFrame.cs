/*
 * A frame that carries image bytes, an optional width and height, and a low-quality flag, all
 * exposed read-only.
 */
using System.ComponentModel;

namespace SolmeTix.Presentation.Frames
{
	public class ByteArrayImageFrame: Frame, INotifyPropertyChanged
	{
		byte[] _data;

		bool _lowQuality;

		int? _width;

		int? _height;

		public byte[] Data
		{
			get { return _data; }
		}

		public bool LowQuality
		{
			get { return _lowQuality; }
		}

		public int? Width
		{
			get { return _width; }
		}

		public int? Height
		{
			get { return _height; }
		}
	}
}
