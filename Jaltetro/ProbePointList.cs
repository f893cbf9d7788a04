using System.ComponentModel;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Collection of ProbePoints
    /// </summary>
    public class ProbePointList:BindingList<ProbePoint>
    {
    }
}
