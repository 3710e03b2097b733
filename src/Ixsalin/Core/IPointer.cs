namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a pointer to memory.
    /// </summary>
    public interface IPointer : System.IDisposable
    {
        /// <summary>
        /// Shuts down the pointer.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// Represents a pointer to unsigned short memory.
    /// </summary>
    public interface IUShortPointer : IPointer
    {
        /// <summary>
        /// Pointer to the start of the memory.
        /// </summary>
        unsafe ushort* Pointer { get; }

        /// <summary>
        /// Pointer to the given index.
        /// </summary>
        unsafe ushort* PointerAt(int i);
    }
}
