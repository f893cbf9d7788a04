using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// The jobs that talk to the evaluation board: run/edit mode, download of the generated
    /// image to the EEPROM, the I2C command tool, I2C logging and the device address.
    /// </summary>
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        private BarItem barItemChangeDeviceAddress;

        /// <summary>
        /// Build > Run: connects to the target (the command file first when it is set to run on
        /// reset), then every PFC in init order writes its component; a second click returns to
        /// edit mode.
        /// </summary>
        private void barItemRun_Click(object sender, EventArgs e)
        {
            if (runMode == RunEditModeType.RunMode)
            {
                SetEditMode();
                return;
            }
            JaltetroModel model = ActiveDiagram == null ? null : ActiveDiagram.Model;
            if (model == null)
                return;
            SetRunMode();
            ShowOutputWindow(false);
            if (executeCommandOnReset && File.Exists(activeCommandFile))
                PrintOutputWindowMessage(ExecuteCommandFile(activeCommandFile));
            using (WaitCursorManager manager = new WaitCursorManager(this))
            {
                // The volume PFC mutes while the model is connecting and MuteOnConnect is on.
                model.ConnectionStatus = CalteZa.Common.Enums.ConnectionStatusType.Connecting;
                try
                {
                    model.FireAllPFCs();
                }
                finally
                {
                    model.ConnectionStatus = CalteZa.Common.Enums.ConnectionStatusType.Disconnected;
                }
            }
        }

        private static string ExecuteCommandFile(string fileName)
        {
            I2CCommandFile cmdFile = new I2CCommandFile(File.OpenText(fileName));
            cmdFile.Execute();
            return cmdFile.Output;
        }

        /// <summary>
        /// Build > Download: writes the image that Generate Code built next to the process flow
        /// into the board's EEPROM.
        /// </summary>
        private void barItemDownloadCode_Click(object sender, EventArgs e)
        {
            DiagramForm form = ActiveDiagramForm;
            if (form == null)
                return;
            ShowOutputWindow(true);
            string imageName = form.HasFileName ? Path.ChangeExtension(Path.GetFullPath(form.FileName), ".image") : null;
            if (imageName == null || !File.Exists(imageName))
            {
                PrintOutputWindowError(string.Format("Download: no image file {0}; generate code first.\n", imageName ?? "(process flow not saved)"));
                return;
            }
            PrintOutputWindowMessage(string.Format("Downloading {0} .", imageName));
            try
            {
                using (WaitCursorManager manager = new WaitCursorManager(this))
                {
                    int bytes = DownloadImage(imageName, new I2C(), verifyEPROM, epromSize);
                    PrintOutputWindowMessage(string.Format(" {0} bytes written{1}. Done.\n", bytes, verifyEPROM ? " and verified" : ""));
                }
                downloadedDiagram = ActiveDiagram;
            }
            catch (Exception ex)
            {
                PrintOutputWindowMessage("\n");
                PrintOutputWindowError(string.Format("Download failed: {0}\n", ex.Message));
            }
        }

        /// <summary>
        /// Writes the data records of an Intel HEX image (ImageBuilder /intel; its addresses are
        /// EEPROM addresses, from /start) to the EEPROM, reading each back when verify is set.
        /// Returns the number of bytes written.
        /// </summary>
        internal static int DownloadImage(string imageName, I2C i2c, bool verify, int epromSize)
        {
            int total = 0;
            int upper = 0;
            int lineNumber = 0;
            foreach (string text in File.ReadAllLines(imageName))
            {
                lineNumber++;
                string line = text.Trim();
                if (line.Length == 0)
                    continue;
                if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0)
                    throw new FormatException(string.Format("line {0} is not an Intel HEX record", lineNumber));
                byte[] rec = new byte[(line.Length - 1) / 2];
                byte sum = 0;
                for (int i = 0; i < rec.Length; i++)
                    sum += rec[i] = byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber);
                if (sum != 0 || rec.Length != rec[0] + 5)
                    throw new FormatException(string.Format("line {0}: bad record length or checksum", lineNumber));
                int length = rec[0];
                int address = upper + (rec[1] << 8) + rec[2];
                byte[] data = new byte[length];
                Array.Copy(rec, 4, data, 0, length);
                switch (rec[3])
                {
                    case 0x00:
                        if (length == 0)
                            break;
                        if (address + length > epromSize)
                            throw new InvalidOperationException(string.Format("line {0}: address 0x{1:X4} is beyond the EPROM size ({2} bytes)", lineNumber, address + length - 1, epromSize));
                        I2C.Status status = i2c.WriteEEPROM((byte)(address >> 8), (byte)address, length, data);
                        if (status != I2C.Status.success)
                            throw new IOException(string.Format("EEPROM write at 0x{0:X4}: {1}", address, i2c.StatusMessage(status)));
                        if (verify)
                        {
                            byte[] readBack = new byte[length];
                            status = i2c.ReadEEPROM((byte)(address >> 8), (byte)address, length, ref readBack);
                            for (int i = 0; i < length; i++)
                                if (status != I2C.Status.success || readBack[i] != data[i])
                                    throw new IOException(string.Format("EEPROM verify failed at 0x{0:X4}", address + i));
                        }
                        total += length;
                        break;
                    case 0x01:
                        return total;
                    case 0x02:
                        upper = ((data[0] << 8) + data[1]) << 4;
                        break;
                    case 0x04:
                        upper = ((data[0] << 8) + data[1]) << 16;
                        break;
                }
            }
            return total;
        }

        /// <summary>
        /// Tools > I²C Command: picks the command file, runs it on demand and sets whether it runs
        /// when the target is reset (entering run mode).
        /// </summary>
        private void i2CCommandbarItem_Click(object sender, EventArgs e)
        {
            ShowOutputWindow(false);
            using (I2CCommandDlg dlg = new I2CCommandDlg())
            {
                dlg.OutputWindow = outputWindow;
                dlg.CommandFile = activeCommandFile;
                dlg.ExecuteCommandOnReset = executeCommandOnReset;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    activeCommandFile = dlg.CommandFile;
                    executeCommandOnReset = dlg.ExecuteCommandOnReset;
                }
            }
        }

        /// <summary>
        /// Tools > I²C Logging: logs every I2C write to a file ("X" lines, as the command files
        /// use) until clicked again.
        /// </summary>
        private void i2CLoggingBarItem_Click(object sender, EventArgs e)
        {
            if (I2C.IsI2CLogging)
            {
                I2C.IsI2CLogging = false;
                i2CLoggingBarItem.Checked = false;
                PrintOutputWindowMessage(string.Format("I²C logging to {0} stopped.\n", I2C.I2CFilePath));
                return;
            }
            using (SaveFileDialog sd = new SaveFileDialog())
            {
                sd.DefaultExt = "i2c";
                sd.Filter = "I²C Log Files (*.i2c)|*.i2c|All files (*.*)|*.*";
                sd.Title = "I²C Log File";
                if (sd.ShowDialog(this) != DialogResult.OK)
                    return;
                // The log is appended write by write, so a file the user chose to replace starts empty.
                File.Delete(sd.FileName);
                I2C.I2CFilePath = sd.FileName;
            }
            I2C.IsI2CLogging = true;
            i2CLoggingBarItem.Checked = true;
            ShowOutputWindow(false);
            PrintOutputWindowMessage(string.Format("I²C logging to {0}.\n", I2C.I2CFilePath));
        }

        private void barItemChangeDeviceAddress_Click(object sender, EventArgs e)
        {
            using (ChangeDeviceAddressForm form = new ChangeDeviceAddressForm())
                form.ShowDialog(this);
        }
    }
}
