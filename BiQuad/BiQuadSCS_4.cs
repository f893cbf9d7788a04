/*
 * Declares two parameterless delegate types, one returning nothing and one returning int.
 */
using System.Windows.Forms;
using	Syncfusion.Windows.Chart;
using Syncfusion.Windows.Forms;
using System.Numerics;

namespace BiQuad
{
	public delegate void DrawGraph();
	public delegate int MyDelegate();
}
