/* Stand-in for winmm.dll's MIDI output where Windows isn't (a device is not rebuilt):
   one device, id 0, which prints each message it receives in hex. Return codes are the API's. */
#include <stdio.h>
#include <string.h>

typedef struct {
    unsigned short wMid, wPid;
    unsigned int vDriverVersion;
    char szPname[32];
    unsigned short wTechnology, wVoices, wNotes, wChannelMask;
    unsigned int dwSupport;
} MIDIOUTCAPS;

enum { MMSYSERR_NOERROR = 0, MMSYSERR_BADDEVICEID = 2, MMSYSERR_ALLOCATED = 4, MMSYSERR_INVALHANDLE = 5 };

static unsigned int last_message;
static char device; /* HMIDIOUT is pointer-sized: the handle is this device's address */
static void *open_handle;

unsigned int midiOutGetNumDevs(void) { return 1; }

unsigned int midiOutGetDevCaps(unsigned int id, MIDIOUTCAPS *caps, unsigned int size)
{
    MIDIOUTCAPS stand_in = { .szPname = "winmm stand-in" };
    if (id != 0) return MMSYSERR_BADDEVICEID;
    memcpy(caps, &stand_in, size < sizeof stand_in ? size : sizeof stand_in);
    return MMSYSERR_NOERROR;
}

unsigned int midiOutOpen(void **handle, unsigned int id, void *proc, unsigned int instance, unsigned int flags)
{
    if (id != 0) return MMSYSERR_BADDEVICEID;
    if (open_handle) return MMSYSERR_ALLOCATED;
    *handle = open_handle = &device;
    return MMSYSERR_NOERROR;
}

unsigned int midiOutShortMsg(void *handle, unsigned int message)
{
    if (!handle || handle != open_handle) return MMSYSERR_INVALHANDLE;
    printf("midiOutShortMsg 0x%08X\n", last_message = message);
    fflush(stdout);
    return MMSYSERR_NOERROR;
}

unsigned int midiOutClose(void *handle)
{
    if (!handle || handle != open_handle) return MMSYSERR_INVALHANDLE;
    open_handle = 0;
    return MMSYSERR_NOERROR;
}

/* Not winmm's: the last message ShortMsg accepted, for the tests to read back. */
unsigned int midiOutLastMsg(void) { return last_message; }
