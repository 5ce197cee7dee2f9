using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class ModelTableAndSheetInfo
	{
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
	}
}
