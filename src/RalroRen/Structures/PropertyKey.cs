using System;

namespace EvtaZa.RalroRen.Structures
{
	/// <summary>
	/// Identifies a device property: a format id and a property id.
	/// </summary>
	public struct PropertyKey
	{
		public Guid fmtid;
		public int pid;

		public PropertyKey(Guid fmtid, int pid)
		{
			this.fmtid = fmtid;
			this.pid = pid;
		}
	}
}
