/*
 * Adds an indeterminate flag and a caption to the progress bar. Each raises its own notification
 * only when it changes, and Text uses string equality.
 */
namespace SolmeTix
{
	public class ProgressIndicatorFrame : ProgressBarFrame, IProgressIndicatorFrame
	{
		bool _isIndeterminate;
		string _text;

		public bool IsIndeterminate
		{
			get { return _isIndeterminate; }
			set
			{
				if (_isIndeterminate == value)
				{
					return;
				}
				_isIndeterminate = value;
				FirePropertyChanged(nameof(IsIndeterminate));
			}
		}

		public string Text
		{
			get { return _text; }
			set
			{
				if (_text == value)
				{
					return;
				}
				_text = value;
				FirePropertyChanged(nameof(Text));
			}
		}
	}
}
