/*
 * Describes one language in the array that GetTranslatedLanguages returns, keyed by LanguageKey, a
 * member that TranslationData also carries.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Normevia.NormeviaService {
	[DataContract(Namespace = "")]
	public partial class Language
	{
		[DataMember]
		public string LanguageKey
		{
			get;
			set;
		}

        [DataMember]
        public string MenuText
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
}
