using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// ComponentCache/Singletons/Singletons.xml: the components of which a diagram may hold one
    /// only (a component names its singleton in its "singleton" element).
    /// </summary>
    [XmlRoot("singletons")]
    public class SingletonComponent
    {
        [XmlElement("singleton")]
        public List<SingletonItem> SingletonList = new List<SingletonItem>();
    }

    /// <summary>One singleton; Value tells whether the diagram holds it now.</summary>
    public class SingletonItem
    {
        /// <summary>A Required singleton must be on the diagram before code is generated.</summary>
        public enum SingletonType { Required, Optional }

        [XmlElement("name")] public string Name;
        [XmlElement("type")] public SingletonType SingleType;
        [XmlIgnore] public bool Value;
    }
}
