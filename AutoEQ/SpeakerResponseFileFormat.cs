/*
 * Declares a two-value enum, ASR or CSV, selecting a speaker response file format.
 */
using System.Windows.Forms;

namespace AutoEq_ns {
    public enum SpeakerResponseFileFormat { ASR, CSV }
}
