namespace SolmeTix
{
    /// <summary>
    /// An add-on for <see cref="IFrame.Inject{T}"/>, which stores Instance under T whatever the
    /// runtime type of Instance.
    /// </summary>
    public class FrameExtention<T>
    {
        public FrameExtention(T instance)
        {
            Instance = instance;
        }

        public T Instance { get; }
    }
}
