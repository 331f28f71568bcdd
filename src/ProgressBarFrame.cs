/*
 * Holds an integer value with minimum and maximum bounds. Each setter raises its own notification
 * only when the stored number changes, and none of them clamps Value to the range or compares
 * MinValue with MaxValue.
 */
namespace SolmeTix
{
	public class ProgressBarFrame : Frame, IProgressBarFrame
	{
		int _value;
		int _maxValue;
		int _minValue;

		public int Value
		{
			get { return _value; }
			set
			{
				if (_value == value)
				{
					return;
				}
				_value = value;
				FirePropertyChanged(nameof(Value));
			}
		}

		public int MaxValue
		{
			get { return _maxValue; }
			set
			{
				if (_maxValue == value)
				{
					return;
				}
				_maxValue = value;
				FirePropertyChanged(nameof(MaxValue));
			}
		}

		public int MinValue
		{
			get { return _minValue; }
			set
			{
				if (_minValue == value)
				{
					return;
				}
				_minValue = value;
				FirePropertyChanged(nameof(MinValue));
			}
		}

		public override string ToString()
		{
			return string.Format("[ProgressBarFrame: Value={0}]", Value);
		}
	}
}
