/*
 * Declares a cache of decoded images that are looked up and saved by source bytes and size limits,
 * with a Try-pattern restore.
 */
namespace SolmeTix
{
    public interface IImageCacheProvider
    {
        bool TryRestoreImage<T>(byte[] data, int maxHeight, int maxWidth, out T image) where T : class;
        void SaveImage<T>(byte[] data, int maxHeight, int maxWidth, T image) where T : class;
    }
}
