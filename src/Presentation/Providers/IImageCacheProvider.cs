/*
 * Caches images by source bytes and maximum size; TryRestoreImage reports a hit through its return
 * value and out parameter.
 */
using System;

namespace SolmeTix.Presentation.Providers
{
    public interface IImageCacheProvider
    {
        bool TryRestoreImage<T>(byte[] data, Int32 maxHeight, Int32 maxWidth, out T image)
            where T : class;

        void SaveImage<T>(byte[] data, Int32 maxHeight, Int32 maxWidth, T image) 
            where T : class;
    }
}
