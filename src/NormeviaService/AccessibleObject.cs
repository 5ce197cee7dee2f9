/*
 * Carries one entry of the access list that GetUserAccess returns as an array. Each entry ties an
 * object name, type and access level to its model, its segment, and the major and minor version of
 * that segment. DataContract with an empty namespace makes the serialized elements carry no XML
 * namespace, so both ends of the service must agree on that.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class AccessibleObject
	{
		[DataMember]
		public string ObjectName
		{
			get;
			set;
		}
		
		[DataMember]
		public string ObjectType
		{
			get;
			set;
		}
		
		[DataMember]
		public string AccessLevel
		{
			get;
			set;
		}

		[DataMember]
		public int ModelId
		{
			get;
			set;
		}

		[DataMember]
		public string ModelName
		{
			get;
			set;
		}

		[DataMember]
		public int SegmentId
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
		public int SegmentMajorVersionId
		{
			get;
			set;
		}

		[DataMember]
		public int SegmentMajorVersionNr
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentMajorVersionDescription
		{
			get;
			set;
		}

		[DataMember]
		public int SegmentMinorVersionId
		{
			get;
			set;
		}

		[DataMember]
		public int SegmentMinorVersionNr
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentMinorVersionComment
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentMinorVersionSavedBy
		{
			get;
			set;
		}

		/// <summary>
		/// This is a non-nullable DateTime, so an entry always serializes some value, and
		/// DateTime.MinValue when it was never set.
		/// </summary>
		[DataMember]
		public System.DateTime SegmentMinorVersionSavedAt
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentMinorVersionSummary
		{
			get;
			set;
		}

		[DataMember]
		public string SegmentMinorVersionBasedOnVersion
		{
			get;
			set;
		}
	}
}
