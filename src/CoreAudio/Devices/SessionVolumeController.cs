namespace EvtaZa.CoreAudio.Devices
{
	using EvtaZa.Common.Interfaces;
	using EvtaZa.CoreAudio.Sessions;

	/// <summary>
	/// Session volume through CoreSimpleVolume.
	/// </summary>
	public class SessionVolumeController : IVolumeController
	{
		private CoreSimpleVolume _simpleVolume;
		private readonly bool _release;

		/// <summary>
		/// Wraps the session volume; release says whether Dispose disposes it.
		/// </summary>
		public SessionVolumeController(CoreSimpleVolume simpleVolume, bool release)
		{
			_simpleVolume = simpleVolume;
			_release = release;
		}

		public float Volume
		{
			get { return _simpleVolume.MasterVolume; }
			set { _simpleVolume.MasterVolume = value; }
		}

		public bool IsMuted
		{
			get { return _simpleVolume.Mute; }
			set { _simpleVolume.Mute = value; }
		}

		public void Dispose()
		{
			if (_release && _simpleVolume != null)
			{
				_simpleVolume.Dispose();
			}
			_simpleVolume = null;
		}
	}
}
