/*
 * Holds a map push-pin's text, title, image tag and location, and raises PropertyChanged only when
 * a setter gets a value different from the stored one, so bound views refresh on real changes. The
 * click callback is never null, because assigning null stores Frame.EmptyAction instead.
 */
using System.ComponentModel;
using System;

namespace SolmeTix
{
	public class PushPinFrame : IPushPinFrame, INotifyPropertyChanged
	{
		Location _location;
		String _text;
		String _title;
		String _imageTag;

		/// <summary>
		/// Starts as the empty action so the pin can be clicked before any handler is assigned.
		/// </summary>
		private Action _click = Frame.EmptyAction;

		public PushPinFrame()
		{
		}

		public String Text
		{
			get { return _text; }
			set
			{
				if (_text == value)
					return;

				_text = value;
				FirePropertyChanged("Text");
			}
		}


		public Location Location
		{
			get { return _location; }
			set
			{
				if (_location == value)
					return;

				_location = value;
				FirePropertyChanged("Location");
			}
		}

		public String Title
		{
			get { return _title; }
			set
			{
				if (_title == value)
					return;

				_title = value;
				FirePropertyChanged("Title");
			}
		}

		public String ImageTag
		{
			get { return _imageTag; }
			set
			{
				if (_imageTag == value)
					return;

				_imageTag = value;
				FirePropertyChanged("ImageTag");
			}
		}

		public Action Click
		{
			get { return _click; }
			set { _click = value ?? Frame.EmptyAction; }
		}

		protected void FirePropertyChanged(String name)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a null invocation.
			var handler = PropertyChanged;

			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		void IPushPinFrame.Click()
		{
			// Invokes the Action held by the public Click property, not this method, so this does
			// not recurse.
			Click();
		}

		public override String ToString()
		{
			return String.Format("[PushPinFrame: Title={0}, Location={1}]", Title, Location);
		}
	}
}
