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
	}
}
