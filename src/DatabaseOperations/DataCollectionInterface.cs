/*
 * Holds plain property classes that carry database rows and template details. None of them has
 * logic, so their values are exactly what the reader fills in. Only LatestExcelTemplate is marked
 * for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Normevia.DatabaseOperations
{
    /// <summary>
    /// The rows that DataCollection reads from the database.
    /// </summary>
    public class DataCollectionInterface
    {
        /// <summary>
        /// Each object names a model, segment, major version and minor version together. For each
        /// version level it gives both the database id and the shown number, plus the minor
        /// version's comment, author, save time, summary and what it was based on.
        /// </summary>
        public class AccessibleObject
        {
            public int ModelId { get; set; }
            public string ModelName { get; set; }
            public int SegmentId { get; set; }
            public string SegmentName { get; set; }
            public int SegmentMajorVersionId { get; set; }
            public int SegmentMajorVersionNr { get; set; }
            public string SegmentMajorVersionDescription { get; set; }
            public int SegmentMinorVersionId { get; set; }
            public int SegmentMinorVersionNr { get; set; }
            public string SegmentMinorVersionComment { get; set; }
            public string SegmentMinorVersionSavedBy { get; set; }
            public DateTime SegmentMinorVersionSavedAt { get; set; }
            public string SegmentMinorVersionSummary { get; set; }
            public string SegmentMinorVersionBasedOnVersion { get; set; }
        }

        public class ModelTableAndSheetInfo
        {
            public string SheetName { get; set; }
            public string SelectCommand { get; set; }
            public string InsertCommand { get; set; }
            public string SQLtableName { get; set; }
            public int TableId { get; set; }
            /// <summary>
            /// IsProtected and IsTable are ints rather than bools, so a test on them compares
            /// against a number, unlike RequiresUserIdentity.
            /// </summary>
            public int IsProtected { get; set; }
            public int IsTable { get; set; }
            public string BeforeGet { get; set; }
            public string AfterGet { get; set; }
            public string BeforeSave { get; set; }
            public string AfterSave { get; set; }
            public string BeforeClear { get; set; }
            public string AfterClear { get; set; }
            public bool RequiresUserIdentity { get; set; }
            public string AfterInsertCommand { get; set; }
            public string BeforeSelectCommand { get; set; }
        }

        /// <summary>
        /// Pairs a numeric key with its translated text.
        /// </summary>
        public class TranslationData
        {
            public int TranslationId { get; set; }
            public string Translation { get; set; }
        }

        public class Language
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// The model's latest released template; all empty for a model without template tracking.
        /// It also travels through NormeviaService, hence the data contract.
        /// </summary>
        [DataContract(Namespace = "")]
        public class LatestExcelTemplate
        {
            /// <summary>
            /// The namespace is empty, so members serialize without an XML namespace; each starts
            /// as an empty string rather than null.
            /// </summary>
            [DataMember]
            public string Version { get; set; } = "";

            /// <summary>
            /// Kept as text, not a DateTime, so the date is carried as a string and never parsed
            /// here.
            /// </summary>
            [DataMember]
            public string ReleaseDate { get; set; } = "";

            [DataMember]
            public string WhatsNew { get; set; } = "";
        }
    }
}
