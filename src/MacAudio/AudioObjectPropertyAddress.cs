using System.Runtime.InteropServices;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// Names a property of a Core Audio object: its selector, scope and element.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct AudioObjectPropertyAddress
	{
		public uint mSelector;
		public uint mScope;
		public uint mElement;
	}
}
