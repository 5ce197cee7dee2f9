using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;

namespace Normevia.Models {
    /// <summary>
    /// Defines types of user authentication approach
    /// </summary>
    public enum AuthenticationType {
        //
        // AD Trusted Domain
        [EnumMember(Value = "AD (Trusted Domain)")]
        ADTrustedDomain = 0,

        //
        // AD Cross-domain or VPN
        [EnumMember(Value = "AD (Cross-domain/VPN)")]
        ADCrossDomain = 1,

        //
        // Database user authentication
        [EnumMember(Value = "User & Password")]
        UserAndPass = 2
    }
}
