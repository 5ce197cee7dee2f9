/*
 * Describes one sheet or table of a model, as returned in the array from GetSheetsAndTables for a
 * workbook watermark. It pairs the segment and its minor-version details with the Excel sheet and
 * table names and the SQL table with its select and insert command text. It also carries four
 * BeforeGet, AfterGet, BeforeSave and AfterSave strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class ModelTableAndSheetInfo
	{
		/// <summary>
		/// SegmentId is a string here, whereas AccessibleObject sends it as an int, so comparing
		/// the two needs a conversion.
		/// </summary>
		[DataMember]
		public string SegmentId
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentName
		{
			get;
			set;
		}

		[DataMember]
		public int MinorCount
		{
			get;
			set;
		}

		[DataMember]
		public string IncludeInPif
		{
			get;
			set;
		}

		[DataMember]
		public string UnExportedMinor
		{
			get;
			set;
		}

		[DataMember]
		public string WorksheetName
		{
			get;
			set;
		}

		[DataMember]
		public string TableName
		{
			get;
			set;
		}

		[DataMember]
		public string SheetName
		{
			get;
			set;
		}

		[DataMember]
		public string SelectCommand
		{
			get;
			set;
		}

		[DataMember]
		public string InsertCommand
		{
			get;
			set;
		}

		[DataMember]
		public string SQLtableName
		{
			get;
			set;
		}

		[DataMember]
		public int TableId
		{
			get;
			set;
		}

		/// <summary>
		/// IsProtected and IsTable are sent as int rather than bool, and this type puts no range on
		/// them.
		/// </summary>
		[DataMember]
		public int IsProtected
		{
			get;
			set;
		}

		[DataMember]
		public int IsTable
		{
			get;
			set;
		}

		[DataMember]
		public string BeforeGet
		{
			get;
			set;
		}

		[DataMember]
		public string AfterGet
		{
			get;
			set;
		}

		[DataMember]
		public string BeforeSave
		{
			get;
			set;
		}

		[DataMember]
		public string AfterSave
		{
			get;
			set;
		}
	}
}
