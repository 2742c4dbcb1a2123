namespace EvtaZa.CoreAudio.Structures
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Some properties can have a binary blob associated with them.  This structure describes
    /// the size and pointer to the actual data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BLOB
    {
        /// <summary>
        /// Length of the data
        /// </summary>
        public Int32 Length;
        /// <summary>
        /// Pointer to the actual data
        /// </summary>
        public IntPtr Data;

        /// <summary>
        /// Clears the structure
        /// </summary>
        private void Reset()
        {
            // Both fields are cleared together, so Length never describes memory that Data no
            // longer points to.
            Length = 0;
            Data = IntPtr.Zero;
        }
    }
}
