using System;
using EvtaZa.Common.Interfaces;

namespace EvtaZa.Common
{
	/// <summary>
	/// Keeps a volume and mute state across a stop: Unload reads it, Load puts it back.
	/// The controllers it gets are not disposed here.
	/// </summary>
	public class VolumeStateTracker
	{
		private readonly Func<IVolumeController> m_controller;
		private bool m_hasState;
		private float m_volume;
		private bool m_isMuted;

		public VolumeStateTracker(Func<IVolumeController> controller)
		{
			m_controller = controller;
		}

		/// <summary>
		/// Puts back the kept volume and mute state, once one has been kept.
		/// </summary>
		public void Load()
		{
			if (!m_hasState)
			{
				return;
			}
			IVolumeController controller = m_controller();
			controller.Volume = m_volume;
			controller.IsMuted = m_isMuted;
		}

		/// <summary>
		/// Reads and keeps the current volume and mute state.
		/// </summary>
		public void Unload()
		{
			IVolumeController controller = m_controller();
			m_volume = controller.Volume;
			m_isMuted = controller.IsMuted;
			m_hasState = true;
		}
	}
}
