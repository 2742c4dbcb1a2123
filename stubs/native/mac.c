/* Stand-in for the macOS Core Audio frameworks (CoreAudio, AudioUnit, AudioToolbox) that
 * src/MacAudio and the MonoMac stand-in call: the four property functions they import, over
 * devices held in memory (nominal sample rate with the rates each accepts, data source), the
 * system's default input and output device, each unit's current device and each converter's
 * properties. The standin_* functions let tests add devices, change defaults and read state. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>

typedef int32_t OSStatus;
typedef struct { uint32_t mSelector, mScope, mElement; } AudioObjectPropertyAddress;

#define FOURCC(s) ((uint32_t)(s)[0] << 24 | (uint32_t)(s)[1] << 16 | (uint32_t)(s)[2] << 8 | (uint32_t)(s)[3])
#define MAX_RATES 8
#define MAX_ITEMS 64

enum { kAudioObjectSystemObject = 1, kAudioOutputUnitProperty_CurrentDevice = 2000,
       kAudioUnitErr_InvalidProperty = -10879, kAudioUnitErr_InvalidPropertyValue = -10851 };

struct mac_device { uint32_t id; double rate; double accepted[MAX_RATES]; int accepted_count; uint32_t data_source; };
struct mac_handle { const void *handle; uint32_t device; uint32_t algorithm, quality; };

static struct mac_device mac_devices[MAX_ITEMS];
static struct mac_handle mac_handles[MAX_ITEMS];
static uint32_t mac_default_input, mac_default_output;
static pthread_mutex_t mac_lock = PTHREAD_MUTEX_INITIALIZER;

static struct mac_device *mac_find_device(uint32_t id)
{
	for (int i = 0; id != 0 && i < MAX_ITEMS; i++)
		if (mac_devices[i].id == id)
			return &mac_devices[i];
	return NULL;
}

/* The entry of a unit or converter handle; with create, a free entry is taken for a new one. */
static struct mac_handle *mac_find_handle(const void *handle, int create)
{
	struct mac_handle *free_entry = NULL;
	for (int i = 0; handle != NULL && i < MAX_ITEMS; i++) {
		if (mac_handles[i].handle == handle)
			return &mac_handles[i];
		if (mac_handles[i].handle == NULL && free_entry == NULL)
			free_entry = &mac_handles[i];
	}
	if (!create || free_entry == NULL)
		return NULL;
	memset(free_entry, 0, sizeof *free_entry);
	free_entry->handle = handle;
	return free_entry;
}

OSStatus AudioObjectGetPropertyData(uint32_t object, const AudioObjectPropertyAddress *address, uint32_t qualifier_size,
                                    const void *qualifier, uint32_t *size, void *data)
{
	OSStatus status = 0;
	uint32_t selector = address->mSelector;
	pthread_mutex_lock(&mac_lock);
	struct mac_device *device = mac_find_device(object);
	if (object == kAudioObjectSystemObject && (selector == FOURCC("dIn ") || selector == FOURCC("dOut"))) {
		uint32_t value = selector == FOURCC("dIn ") ? mac_default_input : mac_default_output;
		if (*size < sizeof value) status = FOURCC("!siz"); else memcpy(data, &value, *size = sizeof value);
	} else if (device == NULL) {
		status = FOURCC("!obj");
	} else if (selector == FOURCC("nsrt")) {
		if (*size < sizeof device->rate) status = FOURCC("!siz"); else memcpy(data, &device->rate, *size = sizeof device->rate);
	} else if (selector == FOURCC("ssrc")) {
		if (*size < sizeof device->data_source) status = FOURCC("!siz");
		else memcpy(data, &device->data_source, *size = sizeof device->data_source);
	} else {
		status = FOURCC("who?");
	}
	pthread_mutex_unlock(&mac_lock);
	return status;
}

/* A nominal rate is taken only if the device accepts it. */
OSStatus AudioObjectSetPropertyData(uint32_t object, const AudioObjectPropertyAddress *address, uint32_t qualifier_size,
                                    const void *qualifier, uint32_t size, const void *data)
{
	OSStatus status = FOURCC("who?");
	pthread_mutex_lock(&mac_lock);
	struct mac_device *device = mac_find_device(object);
	if (device == NULL) {
		status = FOURCC("!obj");
	} else if (address->mSelector == FOURCC("nsrt")) {
		double rate;
		status = size != sizeof rate ? FOURCC("!siz") : FOURCC("!dat");
		if (size == sizeof rate) {
			memcpy(&rate, data, sizeof rate);
			for (int i = 0; i < device->accepted_count; i++)
				if (device->accepted[i] == rate) {
					device->rate = rate;
					status = 0;
				}
		}
	} else if (address->mSelector == FOURCC("ssrc")) {
		status = size != sizeof device->data_source ? FOURCC("!siz") : 0;
		if (status == 0)
			memcpy(&device->data_source, data, size);
	}
	pthread_mutex_unlock(&mac_lock);
	return status;
}

OSStatus AudioUnitSetProperty(const void *unit, uint32_t property, uint32_t scope, uint32_t element, const void *data,
                              uint32_t size)
{
	uint32_t id;
	if (property != kAudioOutputUnitProperty_CurrentDevice || size != sizeof id)
		return kAudioUnitErr_InvalidProperty;
	memcpy(&id, data, sizeof id);
	pthread_mutex_lock(&mac_lock);
	struct mac_handle *entry = mac_find_device(id) ? mac_find_handle(unit, 1) : NULL;
	if (entry != NULL)
		entry->device = id;
	pthread_mutex_unlock(&mac_lock);
	return entry != NULL ? 0 : kAudioUnitErr_InvalidPropertyValue;
}

/* Takes the sample rate converter's algorithm ('srca') and quality ('srcq'). */
OSStatus AudioConverterSetProperty(const void *converter, uint32_t property, uint32_t size, const void *data)
{
	if ((property != FOURCC("srca") && property != FOURCC("srcq")) || size != sizeof(uint32_t))
		return FOURCC("prop");
	pthread_mutex_lock(&mac_lock);
	struct mac_handle *entry = mac_find_handle(converter, 1);
	if (entry != NULL)
		memcpy(property == FOURCC("srca") ? &entry->algorithm : &entry->quality, data, size);
	pthread_mutex_unlock(&mac_lock);
	return entry != NULL ? 0 : FOURCC("!cvt");
}

/* Adds the device, or puts an existing one back to the rate and data source given. */
void standin_add_device(uint32_t id, double nominal_rate, const double *accepted, int accepted_count, uint32_t data_source)
{
	pthread_mutex_lock(&mac_lock);
	struct mac_device *device = mac_find_device(id);
	for (int i = 0; device == NULL && i < MAX_ITEMS; i++)
		if (mac_devices[i].id == 0)
			device = &mac_devices[i];
	if (device != NULL) {
		device->id = id;
		device->rate = nominal_rate;
		device->accepted_count = accepted_count < MAX_RATES ? accepted_count : MAX_RATES;
		memcpy(device->accepted, accepted, device->accepted_count * sizeof(double));
		device->data_source = data_source;
	}
	pthread_mutex_unlock(&mac_lock);
}

void standin_set_defaults(uint32_t input, uint32_t output)
{
	pthread_mutex_lock(&mac_lock);
	mac_default_input = input;
	mac_default_output = output;
	pthread_mutex_unlock(&mac_lock);
}

double standin_nominal_rate(uint32_t id)
{
	pthread_mutex_lock(&mac_lock);
	struct mac_device *device = mac_find_device(id);
	double rate = device ? device->rate : 0;
	pthread_mutex_unlock(&mac_lock);
	return rate;
}

uint32_t standin_data_source(uint32_t id)
{
	pthread_mutex_lock(&mac_lock);
	struct mac_device *device = mac_find_device(id);
	uint32_t data_source = device ? device->data_source : 0;
	pthread_mutex_unlock(&mac_lock);
	return data_source;
}

/* A unit that was never given a device is on the default output device, as an AUHAL unit is. */
uint32_t standin_unit_device(const void *unit)
{
	pthread_mutex_lock(&mac_lock);
	struct mac_handle *entry = mac_find_handle(unit, 0);
	uint32_t id = entry ? entry->device : mac_default_output;
	pthread_mutex_unlock(&mac_lock);
	return id;
}

/* Forgets a disposed unit or converter. */
void standin_release(const void *handle)
{
	pthread_mutex_lock(&mac_lock);
	struct mac_handle *entry = mac_find_handle(handle, 0);
	if (entry != NULL)
		entry->handle = NULL;
	pthread_mutex_unlock(&mac_lock);
}
