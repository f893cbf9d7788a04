using System;
using System.Collections;
using System.ComponentModel;

namespace CalteZa.Jaltetro
{
    /// <summary>The page size of the diagram (the model's page), shown in the grid as Height and Width.</summary>
    [Serializable]
    [TypeConverter(typeof(JaltetroModelSizeConverter))]
    public class JaltetroModelSize
    {
        private JaltetroModel model;

        public JaltetroModelSize(JaltetroModel m)
        {
            model = m;
        }

        public float Height
        {
            get { return model.Height; }
            set { model.Height = value; }
        }

        public float Width
        {
            get { return model.Width; }
            set { model.Width = value; }
        }
    }

    /// <summary>The header text of the printed page: left, centre and right parts.</summary>
    [Serializable]
    [TypeConverter(typeof(JaltetroModelHeaderConverter))]
    public class JaltetroModelHeader
    {
        public JaltetroModelHeader(JaltetroModel m)
        {
        }

        public string Left { get; set; }
        public string Center { get; set; }
        public string Right { get; set; }
    }

    /// <summary>The footer text of the printed page: left, centre and right parts.</summary>
    [Serializable]
    [TypeConverter(typeof(JaltetroModelFooterConverter))]
    public class JaltetroModelFooter
    {
        public JaltetroModelFooter(JaltetroModel m)
        {
        }

        public string Left { get; set; }
        public string Center { get; set; }
        public string Right { get; set; }
    }

    /// <summary>The sample rates the diagram supports.</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SampleRates
    {
        public SampleRates(JaltetroModel m)
        {
        }

        public bool Sample8 { get; set; }
        public bool Sample12 { get; set; }
        public bool Sample16 { get; set; }
        public bool Sample24 { get; set; }
        public bool Sample32 { get; set; }
        public bool Sample44 { get; set; }
        public bool Sample48 { get; set; }
        public bool Sample88 { get; set; }
        public bool Sample96 { get; set; }
        public bool Sample176 { get; set; }
        public bool Sample192 { get; set; }
    }

    /// <summary>The device families the diagram supports (set per device by the model).</summary>
    [Serializable]
    [TypeConverter(typeof(DevicesConverter))]
    public class Devices
    {
        public Devices(JaltetroModel m)
        {
        }

        public bool D5705 { get; set; }
        public bool D5706 { get; set; }
        public bool D5706A { get; set; }
        public bool D5706B { get; set; }
        public bool D5707 { get; set; }
        public bool D5708 { get; set; }
        public bool D5709 { get; set; }
        public bool D5710 { get; set; }
        public bool D5711 { get; set; }
        public bool D5713 { get; set; }
        public bool D5715 { get; set; }
        public bool D5716 { get; set; }
        public bool D5717 { get; set; }
        public bool D5727 { get; set; }
    }

    /// <summary>The sample rates as the CurrentRate drop-down names them.</summary>
    public enum CurrentRate { Rate8, Rate12, Rate16, Rate24, Rate32, Rate44, Rate48, Rate88, Rate96, Rate176, Rate192 }

    /// <summary>The devices as the CurrentDevice drop-down names them (Enums.DeviceType names).</summary>
    public enum CurrentDevice { TAS5705_6EVM, TAS5707EVM, TAS5717NPIEVM, TAS5713_17EVM, TAS5719_18EVM, TAS5720_18EVM, TAS5721_18EVM }

    /// <summary>
    /// Provides the devices of the families enabled on the model as standard values in the
    /// PropertyGrid (the device each family is set to by the model's device settings).
    /// </summary>
    public class CurrentDeviceConverter : TypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList arrList = new ArrayList();
            JaltetroModel myModel = context.Instance as JaltetroModel;
            if (myModel != null)
            {
                Devices d = myModel.SupportedDevices;
                if (d.D5705) arrList.Add(CurrentDevice.TAS5705_6EVM.ToString());
                if (d.D5707) arrList.Add(CurrentDevice.TAS5707EVM.ToString());
                if (d.D5709 || d.D5717) arrList.Add(CurrentDevice.TAS5717NPIEVM.ToString());
                if (d.D5713) arrList.Add(CurrentDevice.TAS5713_17EVM.ToString());
                if (d.D5715) arrList.Add(CurrentDevice.TAS5719_18EVM.ToString());
                if (d.D5727) arrList.Add(CurrentDevice.TAS5720_18EVM.ToString());
                if (d.D5715) arrList.Add(CurrentDevice.TAS5721_18EVM.ToString());
            }
            return new StandardValuesCollection(arrList);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>One delay line in delay memory: owner, property, depth in samples, width in words (1 = 24-bit, 2 = 48-bit).</summary>
    public class DelayPtrUsage
    {
        public string Component;
        public string Property;
        public int Depth;
        public int Width;
    }

    /// <summary>Host-wide state shared between diagrams.</summary>
    public static class JaltetroConstants
    {
        /// <summary>The device GUI forms now open, by name; only one is kept open at a time.</summary>
        public static System.Collections.Generic.Dictionary<string, System.Windows.Forms.Form> allLoadedDeviceGUIs
            = new System.Collections.Generic.Dictionary<string, System.Windows.Forms.Form>();
    }

    /// <summary>An address or index outside the range it must lie in.</summary>
    public class OutOfBoundsException : Exception
    {
        public OutOfBoundsException(string message) : base(message) { }
    }
}
