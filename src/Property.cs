/*
 * Wraps one value and notifies on change, using object.Equals so that nulls or equal values count
 * as unchanged.
 */
namespace SolmeTix
{
	public class Property<T> : NotifyPropertyChangedBase
	{
		T _value;
		public T Value
		{
			get { return _value; }
			set
			{
				if (object.Equals(_value, value))
				{
					return;
				}

				_value = value;
				FirePropertyChanged(nameof(Value));
			}
		}

		public override string ToString()
		{
			return string.Format("[Property: Value={0}]", Value);
		}
	}
}
