/*
 * Starts msiexec.exe with this program's command-line arguments passed through, then exits without
 * waiting for it to finish.
 */
using System.Text;

namespace Uninstall
{
    class Program
    {
        static void Main(string[] args)
        {
            StringBuilder sb = new StringBuilder(100);
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments are joined without quotes, so one containing spaces reaches msiexec as
                // several, and a trailing space remains.
                sb.Append(args[i] + " ");
            }

            System.Diagnostics.Process ps = new System.Diagnostics.Process();
            ps.StartInfo.FileName = "msiexec.exe";
            ps.StartInfo.Arguments = sb.ToString();
            ps.StartInfo.UseShellExecute = false;
            ps.Start();
        }
    }
}
