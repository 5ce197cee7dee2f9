using System;

namespace Normevia.Models
{
    /// <summary>
    /// The version picked on the ribbon: its segment, major and minor ids and what the access list
    /// tells of the minor.
    /// </summary>
    public class ActiveVersion
    {
        public string Segment { get; set; }
        public int SegmentId { get; set; }
        public int MajorVersionId { get; set; }
        public int MinorVersionId { get; set; }
        public string Comments { get; set; }
        public string SavedBy { get; set; }
        public DateTime SavedOn { get; set; }
        public string BasedOn { get; set; }
        public int MinorVersion { get; set; }
        public string ModelName { get; set; }
        public int ModelId { get; set; }
        public int MajorVersion { get; set; }
    }
}
