using System;
using System.Collections.Generic;
using System.IO;
using BiQuad;
using CalteZa.Jaltetro;
using NUnit.Framework;
using PEQ;

namespace Jaltetro.Tests
{
	[TestFixture]
	public class BiQuadTests
	{
		[Test]
		public void PeqWritesTheDesignerPropertyNamesAndPassesOffFiltersThrough()
		{
			FakePropertyAccess props = new FakePropertyAccess();
			frmPEQ.WriteFilter(props, "PEQ1", 1, false, "EQ", 1000, 6, 1, frmPEQ.Design(false, "EQ", 1000, 6, 1, 48000));
			frmPEQ.WriteFilter(props, "PEQ1", 2, true, "EQ", 1000, 6, 1, frmPEQ.Design(true, "EQ", 1000, 6, 1, 48000));
			Assert.AreEqual("0", props.Values["PEQ1.Inst1_On"]);
			Assert.AreEqual(1.0, double.Parse(props.Values["PEQ1.Inst1_B0"]), 1e-12);
			Assert.AreEqual(0.0, double.Parse(props.Values["PEQ1.Inst1_A1"]), 1e-12);
			Assert.AreEqual("1", props.Values["PEQ1.Inst2_On"]);
			Assert.AreEqual("EQ", props.Values["PEQ1.Inst2_FilterType"]);
			Assert.AreEqual(1.0439530870, double.Parse(props.Values["PEQ1.Inst2_B0"]), 1e-10);
			Assert.AreEqual(-0.9116753718, double.Parse(props.Values["PEQ1.Inst2_A2"]), 1e-10);
		}

		[Test]
		public void PeqExportWritesEveryCoefficientOfEveryFilter()
		{
			string file = Path.GetTempFileName();
			try
			{
				frmPEQ.Export(file, "PEQ1", 48000, new[] { BiQuadCoefficients.AllPass(), BiQuadCoefficients.EQ(1000, 6, 1, 48000) });
				string[] lines = File.ReadAllLines(file);
				Assert.AreEqual(11, lines.Length);
				Assert.AreEqual("Inst1_B0 = 1.0000000000", lines[1]);
				Assert.AreEqual("Inst2_B0 = 1.0439530870", lines[6]);
				Assert.AreEqual("Inst2_A2 = -0.9116753718", lines[10]);
			}
			finally
			{
				File.Delete(file);
			}
		}

		private class FakePropertyAccess : IPropertyAccess
		{
			public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
			public string GetPropertyValue(string component, string property) { string v; return Values.TryGetValue(component + "." + property, out v) ? v : ""; }
			public void SetPropertyValue(string component, string property, string value) { Values[component + "." + property] = value; }
			public int GetEnumValue(string component, string property) { return 0; }
			public bool HasProperty(string component, string property) { return Values.ContainsKey(component + "." + property); }
			public void BeginUpdate() { }
			public void EndUpdate() { }
			public void EndUpdate(string component) { }
		}
	}
}
