/*
 * One row returned by GetTranslationData for the language passed in, pairing an English string
 * with its translations; it has both CountrySpecificTranslation and Translation members, and
 * nothing here chooses between them.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class TranslationData
	{
		[DataMember]
		public string LanguageKey
		{
			get;
			set;
		}

		[DataMember]
		public string EnglishString
		{
			get;
			set;
		}

		[DataMember]
		public string CountrySpecificTranslation
		{
			get;
			set;
		}

		[DataMember]
		public int TranslationId
		{
			get;
			set;
		}

		[DataMember]
		public string Translation
		{
			get;
			set;
		}
	}
}
