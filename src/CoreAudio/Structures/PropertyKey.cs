namespace EvtaZa.CoreAudio.Structures
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A PROPERTYKEY: a format id and a property id.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PropertyKey
	{
		/// <summary>
		/// The format id.
		/// </summary>
		public Guid fmtid;

		/// <summary>
		/// The property id.
		/// </summary>
		public int pid;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyKey"/> struct.
		/// </summary>
		public PropertyKey(Guid fmtid, int pid)
		{
			this.fmtid = fmtid;
			this.pid = pid;
		}
	}
}
