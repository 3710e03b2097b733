/*
 * Declares the bitmap contracts: a read side that returns the bitmap as a reference type the
 * caller chooses, an editor that adds two ways to refresh it, and an image stream that exposes raw
 * bytes. BitmapManagerMode is internal and visible only inside its own assembly, while the other
 * types are public.
 */
using System;
using Ixsalin.Core;
using SkiaSharp;

namespace Ixsalin.Image
{
    public interface IIxsalinBitmap
    {
        /// <summary>
        /// The class constraint means T must be a reference type, so a value type cannot be
        /// requested.
        /// </summary>
        T GetBitmapAs<T>() where T : class;

        BitmapType Type { get; }

        ISetableSmartHandler<Boolean> UseMemoryMappedFile { get; }
    }

    /// <summary>
    /// The first Update overload takes a finished IImage. The second takes raw bytes from a
    /// memory-mapped file plus an ImageType and image details.
    /// </summary>
    public interface IIxsalinBitmapEditor : IIxsalinBitmap
    {
        void Update(IImage image);

        void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails);
    }

    public enum BitmapType
    {
        Standard = 0,
        WritableBitmap
    }

    public interface IIxsalinImageStream : IIxsalinSerialiser
    {
        byte[] Bytes { get; }
    }

    internal enum BitmapManagerMode
    {
        Normal = 0,
        MemoryMapped = 1
    }
}
