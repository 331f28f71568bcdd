namespace SolmeTix
{
    /// <summary>
    /// A loading or progress indicator; Exists tells whether the work it stands for is running.
    /// </summary>
    public class IndicatorFrame : Frame
    {
        bool _exists;

        public bool Exists
        {
            get { return _exists; }
            set
            {
                if (_exists == value)
                    return;
                _exists = value;
                FirePropertyChanged(nameof(Exists));
            }
        }

        public override string ToString()
        {
            return string.Format("[IndicatorFrame: Exists={0}, State={1}]", Exists, State);
        }
    }
}
