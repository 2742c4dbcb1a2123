namespace EvtaZa.RalroRen.Helpers
{
	/// <summary>
	/// Core Audio device state masks.
	/// </summary>
	public static class Constants
	{
		/// <summary>DEVICE_STATE_ACTIVE</summary>
		public const uint DEVICE_STATE_ACTIVE = 0x1;

		/// <summary>DEVICE_STATEMASK_ALL</summary>
		public const uint DEVICE_STATE_ALL = 0xF;
	}
}
