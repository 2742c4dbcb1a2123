namespace EvtaZa.AudioMixer
{
	/// <summary>
	/// Result of a winmm call (MMRESULT): the MMSYSERR_* and MIXERR_* values of mmsystem.h
	/// </summary>
	public enum MMResult
	{
		/// <summary>
		/// MMSYSERR_NOERROR: success
		/// </summary>
		NoError = 0,

		/// <summary>
		/// MMSYSERR_ERROR: unspecified error
		/// </summary>
		Error = 1,

		/// <summary>
		/// MMSYSERR_BADDEVICEID: device id out of range
		/// </summary>
		BadDeviceId = 2,

		/// <summary>
		/// MMSYSERR_NOTENABLED: driver failed enable
		/// </summary>
		NotEnabled = 3,

		/// <summary>
		/// MMSYSERR_ALLOCATED: device already allocated
		/// </summary>
		Allocated = 4,

		/// <summary>
		/// MMSYSERR_INVALHANDLE: device handle is invalid
		/// </summary>
		InvalidHandle = 5,

		/// <summary>
		/// MMSYSERR_NODRIVER: no device driver present
		/// </summary>
		NoDriver = 6,

		/// <summary>
		/// MMSYSERR_NOMEM: memory allocation error
		/// </summary>
		NoMemory = 7,

		/// <summary>
		/// MMSYSERR_NOTSUPPORTED: function isn't supported
		/// </summary>
		NotSupported = 8,

		/// <summary>
		/// MMSYSERR_BADERRNUM: error value out of range
		/// </summary>
		BadErrorNumber = 9,

		/// <summary>
		/// MMSYSERR_INVALFLAG: invalid flag passed
		/// </summary>
		InvalidFlag = 10,

		/// <summary>
		/// MMSYSERR_INVALPARAM: invalid parameter passed
		/// </summary>
		InvalidParameter = 11,

		/// <summary>
		/// MMSYSERR_HANDLEBUSY: handle being used simultaneously on another thread
		/// </summary>
		HandleBusy = 12,

		/// <summary>
		/// MMSYSERR_INVALIDALIAS: specified alias not found
		/// </summary>
		InvalidAlias = 13,

		/// <summary>
		/// MMSYSERR_BADDB: bad registry database
		/// </summary>
		BadDatabase = 14,

		/// <summary>
		/// MMSYSERR_KEYNOTFOUND: registry key not found
		/// </summary>
		KeyNotFound = 15,

		/// <summary>
		/// MMSYSERR_READERROR: registry read error
		/// </summary>
		ReadError = 16,

		/// <summary>
		/// MMSYSERR_WRITEERROR: registry write error
		/// </summary>
		WriteError = 17,

		/// <summary>
		/// MMSYSERR_DELETEERROR: registry delete error
		/// </summary>
		DeleteError = 18,

		/// <summary>
		/// MMSYSERR_VALNOTFOUND: registry value not found
		/// </summary>
		ValueNotFound = 19,

		/// <summary>
		/// MMSYSERR_NODRIVERCB: driver does not call DriverCallback
		/// </summary>
		NoDriverCallback = 20,

		/// <summary>
		/// MMSYSERR_MOREDATA: more data to be returned
		/// </summary>
		MoreData = 21,

		/// <summary>
		/// MIXERR_INVALLINE: invalid mixer line
		/// </summary>
		MixerInvalidLine = 1024,

		/// <summary>
		/// MIXERR_INVALCONTROL: invalid mixer control
		/// </summary>
		MixerInvalidControl = 1025,

		/// <summary>
		/// MIXERR_INVALVALUE: invalid mixer control value
		/// </summary>
		MixerInvalidValue = 1026
	}
}
