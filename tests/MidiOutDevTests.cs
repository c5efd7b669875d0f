/*
 * Checks MidiOutDev against winmm.dll: opening again succeeds, a second instance is refused until
 * the first closes, and each played note is read back through midiOutLastMsg.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace midioutput.tests
{
    // One class, so the tests run one after another: the winmm.dll stand-in has one device.
    public class MidiOutDevTests
    {
        [DllImport("winmm.dll")]
        private static extern uint midiOutLastMsg();

        [Fact]
        public void OpenDevice_HoldsTheDeviceUntilClosed()
        {
            MidiOutDev first = new(), second = new();
            Assert.True(first.OpenDevice());
            Assert.True(first.OpenDevice());
            // A second instance cannot open while first holds the device.
            Assert.False(second.OpenDevice());
            first.CloseDevice();
            // A repeated close must not throw.
            first.CloseDevice();
            Assert.True(second.OpenDevice());
            second.CloseDevice();
        }

        [Fact]
        public void Play_Note_SendsNoteOn()
        {
            MidiOutDev midiOutDev = new();
            Assert.True(midiOutDev.OpenDevice());
            midiOutDev.Play_Note(36);
            Assert.Equal(0x00782499u, midiOutLastMsg());
            midiOutDev.Play_Note(60, 64, 0);
            // Expects 0x90 in the low byte, 60 (0x3C) in the next byte and the second argument 64
            // (0x40) above it.
            Assert.Equal(0x00403C90u, midiOutLastMsg());
            midiOutDev.CloseDevice();
        }
    }
}
