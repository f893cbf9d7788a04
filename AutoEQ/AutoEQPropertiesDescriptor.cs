/*
 * Holds AutoEQ settings as plain public fields with defaults (filter addresses, selected filter
 * count, response files and format, raw filter data, normalization choice) and has no behavior of
 * its own.
 */
using System.Windows.Forms;

namespace AutoEq_ns
{
    public class AutoEQPropertiesDescriptor
    {
        public  string[] FiltersDefaultAddress = null;
        public  string[] FiltersAddress = null;
        /// <summary>
        /// Starts at AutoEQ.NumberOfFilters, which is 7.
        /// </summary>
        public  int      NumberOfSelectedFilters = AutoEQ.NumberOfFilters;
        public  string   SpeakerResponseFile = "";
        public  SpeakerResponseFileFormat SpeakerResponseFileFormat = SpeakerResponseFileFormat.CSV;
        public  string   TargetResponseFile = "";
        public  string   FiltersRawData = "";
        public  bool     NormalizeSpeakerResponse = false;
        public  SpeakerResponse SpeakerResponseData = null;
        public  TargetResponse TargetResponseData = null;
    }
}
