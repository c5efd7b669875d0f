/*
 * Sends MIDI note-on messages through the Windows multimedia output API to the first output
 * device. OpenDevice stores the native handle in the instance field. Play_Note packs a short
 * message and sends it on that handle, so it needs a successful OpenDevice first. CloseDevice
 * releases the handle and zeroes the field, which lets OpenDevice open the device again.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace midioutput
{
    public class MidiOutDev
    {
        // https://learn.microsoft.com/en-us/windows/win32/api/mmeapi/ns-mmeapi-midioutcapsa
        public struct MidiOutCaps
        {
            public ushort wMid;
            public ushort wPid;
            public uint vDriverVersion;
            /// <summary>
            /// Marshals the name as a fixed inline buffer of 32 characters, so Marshal.SizeOf
            /// matches the size of the native struct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public ushort wTechnology;
            public ushort wVoices;
            public ushort wNotes;
            public ushort wChannelMask;
            public uint dwSupport;
        }

        // https://learn.microsoft.com/en-us/windows/win32/multimedia/wim-open
        private delegate void MidiCallBack(UInt32 handle, UInt32 msg, UInt32 instance, UInt32 param1, UInt32 param2);

        [DllImport("winmm.dll")]
        private static extern long mciSendString(
            string command,
            StringBuilder? returnValue,
            UInt32 returnLength,
            IntPtr winHandle);

        [DllImport("winmm.dll")]
        private static extern uint midiOutGetNumDevs();

        // https://learn.microsoft.com/en-us/previous-versions/dd798466(v=vs.85)
        [DllImport("winmm.dll")]
        private static extern uint midiOutGetDevCaps(
            uint uDeviceID,
            ref MidiOutCaps lpMidiOutCaps,
            uint cbMidiOutCaps);

        // https://learn.microsoft.com/en-us/previous-versions/dd798469(v=vs.85)
        [DllImport("winmm.dll")]
        private static extern uint midiOutOpen(
            ref IntPtr handle,
            UInt32 deviceID,
            MidiCallBack? proc,
            UInt32 instance,
            UInt32 flags);

        // https://learn.microsoft.com/en-us/previous-versions/dd798476(v=vs.85)
        [DllImport("winmm.dll")]
        private static extern uint midiOutShortMsg(
            IntPtr handle,
            uint message);

        // https://learn.microsoft.com/en-us/previous-versions/dd798470(v=vs.85)
        [DllImport("winmm.dll")]
        private static extern uint midiOutClose(IntPtr handle);

        /// <summary>
        /// Zero means no device is open; OpenDevice and CloseDevice both test against it.
        /// </summary>
        private IntPtr handle;

        public bool OpenDevice()
        {
            if (handle != 0) return true; // Already Open.

            midiOutGetNumDevs(); // https://learn.microsoft.com/en-us/previous-versions/dd798465(v=vs.85) - We do a MIDI out dev request 

            MidiOutCaps mOutCaps = new();
            midiOutGetDevCaps(0, ref mOutCaps, (uint)Marshal.SizeOf(mOutCaps));

            // Opens device 0 with no callback and flags 0. Success is judged by the handle
            // becoming nonzero, not by the returned code.
            midiOutOpen(ref handle, 0, null, 0, 0);
            if (handle != 0) return true; 
            return false;
        }

        public void CloseDevice()
        {
            if (handle == 0) return;

            midiOutClose(handle);
            // Zeroing the field lets a later OpenDevice open the device instead of returning
            // early.
            handle = 0;
        }

        public void Play_Note(uint note, uint volicty = 120, uint channel = 9)
        {
            // The status byte 0x90 plus channel goes in the low byte, the note in the second byte
            // and the velocity in the third. For example, note 36, velocity 120 and channel 9 give
            // 0x99 + 0x2400 + 0x780000 = 0x782499. Note and velocity must stay below 128 and
            // channel below 16, or they carry into the neighbouring byte.
            uint msg = 0x90 + note * 0x100 + volicty * 0x10000 + channel; // Note on
            midiOutShortMsg(handle, msg);
        }
    }
}
