/*
 * Stand-in for Windows' DirectSound device enumeration (dsound.dll): DirectSoundEnumerateW,
 * DirectSoundCaptureEnumerateW and GetDeviceID over playback and capture devices held in memory.
 * Tests fill it through the exported standin_dsound_* hooks.
 */
#include <pthread.h>
#include <stdint.h>
#include <string.h>

typedef struct
{
    uint32_t data1;
    uint16_t data2;
    uint16_t data3;
    uint8_t data4[8];
} dsound_guid;

/* WCHAR is two bytes on Windows; wchar_t is four here. The callback is stdcall on Windows,
 * which is the plain C convention on this platform. */
typedef int (*dsound_enum_callback)( const dsound_guid* guid, const uint16_t* description, const uint16_t* module, void* context );

#define DS_OK 0
#define DSERR_INVALIDPARAM ( (int32_t)0x80070057 )
#define DSERR_NODRIVER ( (int32_t)0x88780078 )

#define DEVICE_MAX 16
#define TEXT_MAX 128

typedef struct
{
    dsound_guid guid;
    uint16_t description[TEXT_MAX];
    uint16_t module[TEXT_MAX];
} dsound_device;

typedef struct
{
    dsound_device devices[DEVICE_MAX];
    int count;
    int default_index; /* -1: no default device */
} dsound_flow;

/* Index 0 is playback, 1 is capture. Clients poll on their own threads while tests change the
 * devices, so every access holds the lock. */
static dsound_flow s_flows[2] = { { .default_index = -1 }, { .default_index = -1 } };
static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;

/* DSDEVID_DefaultVoicePlayback {DEF00002-9C6D-47ED-AAF1-4DDA8F2B5C03} and
 * DSDEVID_DefaultVoiceCapture {DEF00003-9C6D-47ED-AAF1-4DDA8F2B5C03}. */
static const dsound_guid s_default_voice_ids[2] =
{
    { 0xdef00002, 0x9c6d, 0x47ed, { 0xaa, 0xf1, 0x4d, 0xda, 0x8f, 0x2b, 0x5c, 0x03 } },
    { 0xdef00003, 0x9c6d, 0x47ed, { 0xaa, 0xf1, 0x4d, 0xda, 0x8f, 0x2b, 0x5c, 0x03 } },
};

static const uint16_t s_primary_names[2][29] =
{
    u"Primary Sound Driver",
    u"Primary Sound Capture Driver",
};

static const uint16_t s_empty[1] = { 0 };

static int guid_equal( const dsound_guid* a, const dsound_guid* b )
{
    return memcmp( a, b, sizeof( dsound_guid ) ) == 0;
}

static void copy_text( uint16_t* dest, const uint16_t* src )
{
    int i = 0;

    for( ; src != NULL && src[i] != 0 && i < TEXT_MAX - 1; i++ )
    {
        dest[i] = src[i];
    }
    dest[i] = 0;
}

static int find_device( const dsound_flow* flow, const dsound_guid* guid )
{
    for( int i = 0; i < flow->count; i++ )
    {
        if( guid_equal( &flow->devices[i].guid, guid ) )
        {
            return i;
        }
    }
    return -1;
}

static int32_t enumerate( int capture, dsound_enum_callback callback, void* context )
{
    dsound_flow flow;

    if( callback == NULL )
    {
        return DSERR_INVALIDPARAM;
    }
    /* The callback runs on a copy, outside the lock, so it may call back in. */
    pthread_mutex_lock( &s_lock );
    flow = s_flows[capture];
    pthread_mutex_unlock( &s_lock );
    if( flow.count == 0 )
    {
        return DS_OK;
    }
    /* As on Windows, the primary driver comes first, with no GUID. */
    if( !callback( NULL, s_primary_names[capture], s_empty, context ) )
    {
        return DS_OK;
    }
    for( int i = 0; i < flow.count; i++ )
    {
        const dsound_device* device = &flow.devices[i];

        if( !callback( &device->guid, device->description, device->module, context ) )
        {
            break;
        }
    }
    return DS_OK;
}

int32_t DirectSoundEnumerateW( dsound_enum_callback callback, void* context )
{
    return enumerate( 0, callback, context );
}

int32_t DirectSoundCaptureEnumerateW( dsound_enum_callback callback, void* context )
{
    return enumerate( 1, callback, context );
}

int32_t GetDeviceID( const dsound_guid* src, dsound_guid* dest )
{
    int32_t result = DSERR_INVALIDPARAM;

    if( src == NULL || dest == NULL )
    {
        return result;
    }
    pthread_mutex_lock( &s_lock );
    for( int capture = 0; capture < 2; capture++ )
    {
        const dsound_flow* flow = &s_flows[capture];

        if( guid_equal( src, &s_default_voice_ids[capture] ) )
        {
            result = flow->default_index < 0 ? DSERR_NODRIVER : DS_OK;
            if( result == DS_OK )
            {
                *dest = flow->devices[flow->default_index].guid;
            }
            break;
        }
        if( find_device( flow, src ) >= 0 )
        {
            *dest = *src;
            result = DS_OK;
            break;
        }
    }
    pthread_mutex_unlock( &s_lock );
    return result;
}

/* Test hook: no devices and no defaults. */
void standin_dsound_reset( void )
{
    pthread_mutex_lock( &s_lock );
    for( int capture = 0; capture < 2; capture++ )
    {
        s_flows[capture].count = 0;
        s_flows[capture].default_index = -1;
    }
    pthread_mutex_unlock( &s_lock );
}

/* Test hook: adds a playback (capture = 0) or capture device; -1 when full or already there. */
int standin_dsound_add_device( int capture, const dsound_guid* guid, const uint16_t* description, const uint16_t* module )
{
    dsound_flow* flow = &s_flows[capture ? 1 : 0];
    int result = -1;

    pthread_mutex_lock( &s_lock );
    if( guid != NULL && flow->count < DEVICE_MAX && find_device( flow, guid ) < 0 )
    {
        dsound_device* device = &flow->devices[flow->count++];

        device->guid = *guid;
        copy_text( device->description, description );
        copy_text( device->module, module );
        result = 0;
    }
    pthread_mutex_unlock( &s_lock );
    return result;
}

/* Test hook: makes a listed device the default voice device of its flow; -1 when not listed. */
int standin_dsound_set_default( int capture, const dsound_guid* guid )
{
    dsound_flow* flow = &s_flows[capture ? 1 : 0];
    int index;

    pthread_mutex_lock( &s_lock );
    index = guid == NULL ? -1 : find_device( flow, guid );
    if( index >= 0 )
    {
        flow->default_index = index;
    }
    pthread_mutex_unlock( &s_lock );
    return index < 0 ? -1 : 0;
}
