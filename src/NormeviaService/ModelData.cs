/*
 * Holds the result of GetDataFromSelectStatement: the selected rows as a DataTable, plus three
 * string arrays giving column aliases, column names and SQL type names.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class ModelData
	{
		[DataMember]
		public string[] ColumnAliasNames
		{
			get;
			set;
		}

		[DataMember]
		public string[] ColumnNames
		{
			get;
			set;
		}

		[DataMember]
		public string[] ColumnSqlTypes
		{
			get;
			set;
		}

		[DataMember]
		public DataTable SelectResult
		{
			get;
			set;
		}
	}
}
