/*
 * Stand-in for Windows' winmm mixer API (mixerGetNumDevs, mixerGetDevCapsW, mixerGetLineInfoW,
 * mixerGetID), built into libstandin.so and reached from EvtaZa.Audio through the dllmap of
 * winmm.dll. It holds in memory a list of mixers, each with one destination line (name,
 * component type, connection count), the mixer that waveOut 0 and waveIn 0 belong to, and one
 * call that is made to fail with a chosen MMRESULT. Every answer is computed from that state.
 * Tests change the state through the standin_mixer_* and standin_wave* functions.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>

typedef uint32_t MMRESULT;

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_NODRIVER 6
#define MMSYSERR_NOTSUPPORTED 8
#define MMSYSERR_INVALPARAM 11
#define MIXERR_INVALLINE 1024

#define MAXPNAMELEN 32
#define MIXER_SHORT_NAME_CHARS 16
#define MIXER_LONG_NAME_CHARS 64

#define MIXER_OBJECTF_TYPEMASK 0xF0000000u
#define MIXER_OBJECTF_MIXER 0x00000000u
#define MIXER_OBJECTF_WAVEOUT 0x10000000u
#define MIXER_OBJECTF_WAVEIN 0x20000000u
#define MIXER_GETLINEINFOF_QUERYMASK 0x0000000Fu
#define MIXER_GETLINEINFOF_DESTINATION 0x00000000u

#define MIXERLINE_COMPONENTTYPE_DST_SPEAKERS 4u
#define MIXERLINE_COMPONENTTYPE_DST_WAVEIN 7u
#define MIXERLINE_TARGETTYPE_UNDEFINED 0u
#define MIXERLINE_TARGETTYPE_WAVEOUT 1u
#define MIXERLINE_TARGETTYPE_WAVEIN 2u

/* mmsystem.h lays its structures out with byte packing. */
#pragma pack(push, 1)
typedef struct {
	uint16_t wMid;
	uint16_t wPid;
	uint32_t vDriverVersion;
	uint16_t szPname[MAXPNAMELEN];
	uint32_t fdwSupport;
	uint32_t cDestinations;
} MIXERCAPSW;

typedef struct {
	uint32_t cbStruct;
	uint32_t dwDestination;
	uint32_t dwSource;
	uint32_t dwLineID;
	uint32_t fdwLine;
	uintptr_t dwUser;
	uint32_t dwComponentType;
	uint32_t cChannels;
	uint32_t cConnections;
	uint32_t cControls;
	uint16_t szShortName[MIXER_SHORT_NAME_CHARS];
	uint16_t szName[MIXER_LONG_NAME_CHARS];
	struct {
		uint32_t dwType;
		uint32_t dwDeviceID;
		uint16_t wMid;
		uint16_t wPid;
		uint32_t vDriverVersion;
		uint16_t szPname[MAXPNAMELEN];
	} Target;
} MIXERLINEW;
#pragma pack(pop)

#define MAX_MIXERS 16

typedef struct {
	uint16_t name[MIXER_LONG_NAME_CHARS];
	uint32_t componentType;
	uint32_t connections;
} mixer_t;

static pthread_mutex_t mixerLock = PTHREAD_MUTEX_INITIALIZER;
static mixer_t mixers[MAX_MIXERS];
static int mixerCount;
static int waveOutMixer = -1;
static int waveInMixer = -1;
static char failingCall[64];
static MMRESULT failingResult;

/* Copies a NUL-terminated UTF-16 string, cut to fit size units with its NUL. */
static void copy_name(uint16_t *to, const uint16_t *from, size_t size)
{
	size_t i = 0;
	for (; from[i] != 0 && i + 1 < size; i++)
		to[i] = from[i];
	for (; i < size; i++)
		to[i] = 0;
}

/* The failure set for the named call, or MMSYSERR_NOERROR. Called with mixerLock held. */
static MMRESULT chosen_failure(const char *call)
{
	return strcmp(failingCall, call) == 0 ? failingResult : MMSYSERR_NOERROR;
}

uint32_t mixerGetNumDevs(void)
{
	pthread_mutex_lock(&mixerLock);
	uint32_t count = (uint32_t)mixerCount;
	pthread_mutex_unlock(&mixerLock);
	return count;
}

MMRESULT mixerGetDevCapsW(uintptr_t uMxId, MIXERCAPSW *pmxcaps, uint32_t cbmxcaps)
{
	MIXERCAPSW caps;
	MMRESULT result;

	pthread_mutex_lock(&mixerLock);
	result = chosen_failure("mixerGetDevCapsW");
	if (result == MMSYSERR_NOERROR && pmxcaps == NULL)
		result = MMSYSERR_INVALPARAM;
	if (result == MMSYSERR_NOERROR && uMxId >= (uintptr_t)mixerCount)
		result = MMSYSERR_BADDEVICEID;
	if (result == MMSYSERR_NOERROR) {
		memset(&caps, 0, sizeof caps);
		copy_name(caps.szPname, mixers[uMxId].name, MAXPNAMELEN);
		caps.cDestinations = 1;
		/* As Windows does, only cbmxcaps bytes (or fewer) are copied. */
		memcpy(pmxcaps, &caps, cbmxcaps < sizeof caps ? cbmxcaps : sizeof caps);
	}
	pthread_mutex_unlock(&mixerLock);
	return result;
}

MMRESULT mixerGetLineInfoW(uintptr_t hmxobj, MIXERLINEW *pmxl, uint32_t fdwInfo)
{
	MMRESULT result;
	const mixer_t *mixer;

	pthread_mutex_lock(&mixerLock);
	result = chosen_failure("mixerGetLineInfoW");
	if (result == MMSYSERR_NOERROR && (pmxl == NULL || pmxl->cbStruct < sizeof(MIXERLINEW)))
		result = MMSYSERR_INVALPARAM;
	/* Only what the library asks: a destination line of a mixer given by its id. */
	if (result == MMSYSERR_NOERROR && ((fdwInfo & MIXER_OBJECTF_TYPEMASK) != MIXER_OBJECTF_MIXER
			|| (fdwInfo & MIXER_GETLINEINFOF_QUERYMASK) != MIXER_GETLINEINFOF_DESTINATION))
		result = MMSYSERR_NOTSUPPORTED;
	if (result == MMSYSERR_NOERROR && hmxobj >= (uintptr_t)mixerCount)
		result = MMSYSERR_BADDEVICEID;
	if (result == MMSYSERR_NOERROR && pmxl->dwDestination != 0)
		result = MIXERR_INVALLINE;
	if (result == MMSYSERR_NOERROR) {
		mixer = &mixers[hmxobj];
		memset((char *)pmxl + sizeof pmxl->cbStruct, 0, sizeof(MIXERLINEW) - sizeof pmxl->cbStruct);
		pmxl->dwComponentType = mixer->componentType;
		pmxl->cConnections = mixer->connections;
		copy_name(pmxl->szShortName, mixer->name, MIXER_SHORT_NAME_CHARS);
		copy_name(pmxl->szName, mixer->name, MIXER_LONG_NAME_CHARS);
		pmxl->Target.dwType = mixer->componentType == MIXERLINE_COMPONENTTYPE_DST_SPEAKERS ? MIXERLINE_TARGETTYPE_WAVEOUT
			: mixer->componentType == MIXERLINE_COMPONENTTYPE_DST_WAVEIN ? MIXERLINE_TARGETTYPE_WAVEIN
			: MIXERLINE_TARGETTYPE_UNDEFINED;
		copy_name(pmxl->Target.szPname, mixer->name, MAXPNAMELEN);
	}
	pthread_mutex_unlock(&mixerLock);
	return result;
}

MMRESULT mixerGetID(uintptr_t hmxobj, uint32_t *puMxId, uint32_t fdwId)
{
	MMRESULT result;
	int mixer = -1;

	pthread_mutex_lock(&mixerLock);
	result = chosen_failure("mixerGetID");
	if (result == MMSYSERR_NOERROR && puMxId == NULL)
		result = MMSYSERR_INVALPARAM;
	if (result == MMSYSERR_NOERROR) {
		switch (fdwId & MIXER_OBJECTF_TYPEMASK) {
		case MIXER_OBJECTF_MIXER:
			mixer = (int)hmxobj;
			break;
		case MIXER_OBJECTF_WAVEOUT:
			mixer = hmxobj == 0 ? waveOutMixer : -1;
			break;
		case MIXER_OBJECTF_WAVEIN:
			mixer = hmxobj == 0 ? waveInMixer : -1;
			break;
		default:
			result = MMSYSERR_NOTSUPPORTED;
		}
	}
	/* The only wave devices are waveOut 0 and waveIn 0, and only while they name a mixer. */
	if (result == MMSYSERR_NOERROR && mixer < 0)
		result = MMSYSERR_BADDEVICEID;
	if (result == MMSYSERR_NOERROR && mixer >= mixerCount)
		result = MMSYSERR_NODRIVER;
	if (result == MMSYSERR_NOERROR)
		*puMxId = (uint32_t)mixer;
	pthread_mutex_unlock(&mixerLock);
	return result;
}

/* Test hook: no mixers, no wave devices, no failing call. */
void standin_mixer_reset(void)
{
	pthread_mutex_lock(&mixerLock);
	mixerCount = 0;
	waveOutMixer = -1;
	waveInMixer = -1;
	failingCall[0] = 0;
	failingResult = MMSYSERR_NOERROR;
	pthread_mutex_unlock(&mixerLock);
}

/* Test hook: adds a mixer with one destination line; returns its id, or -1 when full. */
int standin_mixer_add(const uint16_t *name, uint32_t componentType, uint32_t connections)
{
	int id = -1;

	pthread_mutex_lock(&mixerLock);
	if (mixerCount < MAX_MIXERS) {
		id = mixerCount++;
		copy_name(mixers[id].name, name, MIXER_LONG_NAME_CHARS);
		mixers[id].componentType = componentType;
		mixers[id].connections = connections;
	}
	pthread_mutex_unlock(&mixerLock);
	return id;
}

/* Test hook: makes every later call of the named function return result (NULL: none fails). */
void standin_mixer_fail(const char *call, MMRESULT result)
{
	pthread_mutex_lock(&mixerLock);
	failingCall[0] = 0;
	if (call != NULL)
		strncat(failingCall, call, sizeof failingCall - 1);
	failingResult = result;
	pthread_mutex_unlock(&mixerLock);
}

/* Test hooks: the mixer that waveOut 0 / waveIn 0 belong to; -1 removes the wave device. */
void standin_waveout_set_mixer(int mixerId)
{
	pthread_mutex_lock(&mixerLock);
	waveOutMixer = mixerId;
	pthread_mutex_unlock(&mixerLock);
}

void standin_wavein_set_mixer(int mixerId)
{
	pthread_mutex_lock(&mixerLock);
	waveInMixer = mixerId;
	pthread_mutex_unlock(&mixerLock);
}
