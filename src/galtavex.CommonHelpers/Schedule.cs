using System;
using System.IO;
using System.Xml.Serialization;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// A schedule of antivirus scans
    /// </summary>
    public class Schedule
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// Reads a schedule from its XML form, a Schedule element with Id, Name and StartTime
        /// </summary>
        public static Schedule Unpack(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (Schedule)new XmlSerializer(typeof(Schedule)).Deserialize(reader);
            }
        }
    }
}
