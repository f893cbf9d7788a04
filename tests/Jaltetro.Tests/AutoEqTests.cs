using System;
using System.IO;
using AutoEq_ns;
using NUnit.Framework;

namespace Jaltetro.Tests
{
	/// <summary>001 AutoEQ: Draw (amspkeq run, its output parsed for Write).</summary>
	[TestFixture]
	public class AutoEqTests
	{
		[Test]
		public void DrawRunsOptimiserAndParsesOneFilterPerAddress()
		{
			string dir = TestContext.CurrentContext.TestDirectory, oldCwd = Environment.CurrentDirectory;
			string spk = Path.Combine(dir, "AutoEqTestSpeaker.csv"), tgt = Path.Combine(dir, "AutoEqTestTarget.tmp");
			// A speaker 6 dB low around 1 kHz against a flat target: the first filter must boost.
			File.WriteAllLines(spk, new[] { "100, 0", "500, 0", "1000, -6", "2000, 0", "10000, 0" });
			File.WriteAllLines(tgt, new[] { "-zerocurve", "0", "80, 0", "200, 0", "512, 0", "1280, 0", "3200, 0", "8000, 0", "20000, 0" });
			try
			{
				Environment.CurrentDirectory = dir;   // where amspkeq.exe is, as in the run folder
				AutoEQ eq = new AutoEQ();
				for (int i = 0; i < AutoEQ.NumberOfFilters; i++)
					eq.SetHexAddress(i, (0x11 + i).ToString("X"));
				eq.SpeakerResponseFile = spk;
				eq.TargetResponseFile = tgt;
				Assert.IsTrue(eq.ShowDialog());
				StringAssert.StartsWith("0x11 ", eq.RawData);
				Assert.IsTrue(eq.ParseRawData(AutoEQ.NumberOfFilters));
				Assert.Greater(Convert.ToInt32(eq.GetData(0, 0).Substring(2), 16), 0x00800000, "B0 of a boost exceeds 1.0");
			}
			finally
			{
				Environment.CurrentDirectory = oldCwd;
				File.Delete(spk);
				File.Delete(tgt);
			}
		}
	}
}
