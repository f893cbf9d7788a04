using System.Windows.Forms;
using SettingsNS;
using MathNS;
using DSP_Filter_NS;
using SignalProcessingNS;

namespace AutoEq_ns {
    /// <summary>
    /// Source format of a loaded measured speaker response: measurement-site export or plain CSV.
    /// </summary>
    public enum SpeakerResponseFileFormat { ASR, CSV }
}
