/*
 * Opens a MIDI output device, plays each argument as a note number 250 ms apart, then closes it;
 * returns 1 when opening fails.
 */
using System;
using System.Threading;

namespace midioutput.example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            MidiOutDev midiOutDev = new();
            if (!midiOutDev.OpenDevice())
            {
                Console.WriteLine("No MIDI output device could be opened.");
                return 1;
            }

            foreach (string note in args)
            {
                // uint.Parse throws on non-numeric or negative arguments.
                midiOutDev.Play_Note(uint.Parse(note));
                Thread.Sleep(250); // So the notes sound as a beat.
            }

            midiOutDev.CloseDevice();
            return 0;
        }
    }
}
