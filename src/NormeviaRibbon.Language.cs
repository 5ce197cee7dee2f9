/*
 * Loads the translated UI strings for the language currently selected in the cbLanguage ribbon
 * drop-down and applies them to the ribbon. The strings come from one of two sources: a WCF
 * service, reached through a channel whose binding is chosen by the webserviceProtocol prefix, or
 * DataCollection.GetTranslationData when connectionType is anything other than "Webservice". Each
 * source returns records keyed by a numeric TranslationId, and the method copies them one by one
 * into named fields of the shared usedLanguageTranslation object. A subset of those fields is then
 * written to the labels of ribbon buttons, groups and drop-downs, and the rest are only kept on
 * that object. Any exception stops the work silently and leaves whatever was already set in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data.Odbc;
using System.Data;
using System.Net.Sockets;

using System.ServiceModel;
using Normevia.DatabaseOperations;
using System.Configuration;

namespace Normevia
{
    public partial class NormeviaRibbon
    {

        /// <summary>
        /// Reads all language strings from the DB and places them in the ribbon and various info messages
        /// </summary>
        public void updateLanguage()
        {
            // The fetch, the id mapping and the label updates all sit inside this try, so a
            // failure at any step goes to the empty catch. Such a failure can be no selected
            // language, an unreachable service, a bad address, or a missing or duplicated id.
            // Fields assigned before the failure hold the new language, while later fields and
            // every ribbon label keep their previous text.
            try
            {
                // The comparison is exact and case-sensitive. Any other value, including null,
                // takes the DataCollection branch further down, which does not send useADlogin.
                if (connectionType == "Webservice")
                {
                    // Declared before the protocol branches so that each branch can fill it and
                    // the id mapping after them can read it. Every branch, including the final
                    // else, assigns it, which C# requires before those reads.
                    IEnumerable<NormeviaService.TranslationData> translationData;
                    if (webserviceProtocol == "http://")
                    {
                        // A default BasicHttpBinding has no transport security, which suits a
                        // plain http endpoint.
                        BasicHttpBinding binding = new BasicHttpBinding();
                        // Every branch uses the same address from HelpClass.GetEndpointAddress.
                        // new Uri throws UriFormatException if that string is not an absolute URI,
                        // and the outer catch swallows it, so the labels stay unchanged.
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));

                        // A new factory is built on every call to updateLanguage. Nothing from an
                        // earlier call is reused, so a changed address or protocol takes effect
                        // the next time the language is applied.
                        ChannelFactory<NormeviaService.INormeviaService> channelFactory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        // The address is passed to CreateChannel again. The returned proxy
                        // implements the service contract, and WCF opens it on its first operation
                        // call.
                        NormeviaService.INormeviaService normeviaService = channelFactory.CreateChannel(endpointAddress);

                        // The label text of the selected drop-down item is the language key sent
                        // to the service, and useADlogin travels with it. The using block around
                        // DBController.Closing ends as soon as GetTranslationData returns, so the
                        // id lookups below work only on the value already received. If cbLanguage
                        // has no selected item, SelectedItem is null and this line throws into the
                        // catch.
                        using (DBController.Closing(channelFactory)) translationData = normeviaService.GetTranslationData(cbLanguage.SelectedItem.Label.ToString(), useADlogin);

                    }
                    else if (webserviceProtocol == "https://")
                    {
                        // A default BasicHttpsBinding uses transport security, so this branch
                        // expects an https address from GetEndpointAddress.
                        BasicHttpsBinding binding = new BasicHttpsBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));

                        ChannelFactory<NormeviaService.INormeviaService> channelFactory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        NormeviaService.INormeviaService normeviaService = channelFactory.CreateChannel(endpointAddress);

                        // This request matches the one in the HTTP branch. Only the binding
                        // differs.
                        using (DBController.Closing(channelFactory)) translationData = normeviaService.GetTranslationData(cbLanguage.SelectedItem.Label.ToString(), useADlogin);
                    }
                    else if (webserviceProtocol == "net.tcp://")
                    {
                        // A default NetTcpBinding uses transport security with Windows client
                        // credentials, unlike the two HTTP bindings above.
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));

                        ChannelFactory<NormeviaService.INormeviaService> channelFactory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        // Only the TCP branch sets an impersonation level. It is set on the
                        // factory's Windows credentials before the channel is created, allowing
                        // delegation of the caller's Windows identity to the service. The HTTP
                        // branches leave their binding defaults in place.
                        channelFactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        NormeviaService.INormeviaService normeviaService = channelFactory.CreateChannel(endpointAddress);

                        // This branch uses the same call and cleanup pattern as the HTTP branches,
                        // with the same language key and useADlogin.
                        using (DBController.Closing(channelFactory)) translationData = normeviaService.GetTranslationData(cbLanguage.SelectedItem.Label.ToString(), useADlogin);
                    }
                    else
                    {
                        BasicHttpBinding binding = new BasicHttpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));

                        ChannelFactory<NormeviaService.INormeviaService> channelFactory = new ChannelFactory<NormeviaService.INormeviaService>(binding, endpointAddress);
                        NormeviaService.INormeviaService normeviaService = channelFactory.CreateChannel(endpointAddress);

                        // After this line, translationData holds the service's records for the
                        // selected language, whichever branch ran.
                        using (DBController.Closing(channelFactory)) translationData = normeviaService.GetTranslationData(cbLanguage.SelectedItem.Label.ToString(), useADlogin);

                    }


                    //Translate strings
                    usedLanguageTranslation.Login = translationData.Where(t => t.TranslationId == 1).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Each lookup filters by TranslationId, projects the Translation value and
                    // accepts at most one match. Two records with the same id make SingleOrDefault
                    // throw InvalidOperationException. No record yields the default value, and
                    // ToString on a null default throws NullReferenceException. Either way control
                    // jumps to the catch, so Login on the line above stays updated while Logout
                    // and everything after it keep their old values. Each line scans
                    // translationData again from the start.
                    usedLanguageTranslation.Logout = translationData.Where(t => t.TranslationId == 2).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Status = translationData.Where(t => t.TranslationId == 3).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Segment = translationData.Where(t => t.TranslationId == 4).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Major = translationData.Where(t => t.TranslationId == 5).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Minor = translationData.Where(t => t.TranslationId == 6).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Properties = translationData.Where(t => t.TranslationId == 7).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Selection = translationData.Where(t => t.TranslationId == 8).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Refresh = translationData.Where(t => t.TranslationId == 9).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Get = translationData.Where(t => t.TranslationId == 10).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Save = translationData.Where(t => t.TranslationId == 11).Select(t => t.Translation).SingleOrDefault().ToString();
                    // No field is filled from id 12. The table continues at 13 for ClearWb, so a
                    // record with id 12 is ignored.
                    usedLanguageTranslation.ClearWb = translationData.Where(t => t.TranslationId == 13).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Configuration = translationData.Where(t => t.TranslationId == 14).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Language = translationData.Where(t => t.TranslationId == 15).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Username = translationData.Where(t => t.TranslationId == 16).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Password = translationData.Where(t => t.TranslationId == 17).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.MajorVersion = translationData.Where(t => t.TranslationId == 18).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.MinorVersion = translationData.Where(t => t.TranslationId == 19).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Comment = translationData.Where(t => t.TranslationId == 20).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Model = translationData.Where(t => t.TranslationId == 21).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SavedBy = translationData.Where(t => t.TranslationId == 22).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SavedAt = translationData.Where(t => t.TranslationId == 23).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.BasedOn = translationData.Where(t => t.TranslationId == 24).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Data = translationData.Where(t => t.TranslationId == 25).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Connection = translationData.Where(t => t.TranslationId == 26).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Authentication = translationData.Where(t => t.TranslationId == 27).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Database = translationData.Where(t => t.TranslationId == 28).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfirmLogout = translationData.Where(t => t.TranslationId == 29).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Yes = translationData.Where(t => t.TranslationId == 30).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.No = translationData.Where(t => t.TranslationId == 31).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Config = translationData.Where(t => t.TranslationId == 32).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Server = translationData.Where(t => t.TranslationId == 33).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Port = translationData.Where(t => t.TranslationId == 34).Select(t => t.Translation).SingleOrDefault().ToString();
                    // LoginText1 to LoginText5 take the five consecutive ids 35 to 39.
                    usedLanguageTranslation.LoginText1 = translationData.Where(t => t.TranslationId == 35).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText2 = translationData.Where(t => t.TranslationId == 36).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText3 = translationData.Where(t => t.TranslationId == 37).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText4 = translationData.Where(t => t.TranslationId == 38).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText5 = translationData.Where(t => t.TranslationId == 39).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfigText1 = translationData.Where(t => t.TranslationId == 40).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfigText2 = translationData.Where(t => t.TranslationId == 41).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SingleModeText1 = translationData.Where(t => t.TranslationId == 42).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Sheet = translationData.Where(t => t.TranslationId == 43).Select(t => t.Translation).SingleOrDefault().ToString();
                    // The RibbonText fields are not numbered in step with their ids. RibbonText1
                    // to 5 use 44 to 48, Welcome takes 49, RibbonText6 to 9 use 50 to 53, and
                    // RibbonText10 to 14 use 56 to 60.
                    usedLanguageTranslation.RibbonText1 = translationData.Where(t => t.TranslationId == 44).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText2 = translationData.Where(t => t.TranslationId == 45).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText3 = translationData.Where(t => t.TranslationId == 46).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText4 = translationData.Where(t => t.TranslationId == 47).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText5 = translationData.Where(t => t.TranslationId == 48).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Welcome = translationData.Where(t => t.TranslationId == 49).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText6 = translationData.Where(t => t.TranslationId == 50).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText7 = translationData.Where(t => t.TranslationId == 51).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText8 = translationData.Where(t => t.TranslationId == 52).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Ids are matched by value, not by position, so the order of these lines does
                    // not matter. Ids 54 and 55 are read here, and id 53 two lines later for
                    // RibbonText9.
                    usedLanguageTranslation.Getting = translationData.Where(t => t.TranslationId == 54).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Saving = translationData.Where(t => t.TranslationId == 55).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText9 = translationData.Where(t => t.TranslationId == 53).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText10 = translationData.Where(t => t.TranslationId == 56).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText11 = translationData.Where(t => t.TranslationId == 57).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText12 = translationData.Where(t => t.TranslationId == 58).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText13 = translationData.Where(t => t.TranslationId == 59).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText14 = translationData.Where(t => t.TranslationId == 60).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.HigherVersion = translationData.Where(t => t.TranslationId == 61).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConnectionType = translationData.Where(t => t.TranslationId == 62).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBServer = translationData.Where(t => t.TranslationId == 63).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Database2 reads id 64, a separate string from Database at id 28, so the two
                    // fields can hold different text.
                    usedLanguageTranslation.Database2 = translationData.Where(t => t.TranslationId == 64).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBUser = translationData.Where(t => t.TranslationId == 65).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBPwd = translationData.Where(t => t.TranslationId == 66).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.InvalidModelError = translationData.Where(t => t.TranslationId == 67).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.InvalidModelErrorTitle = translationData.Where(t => t.TranslationId == 68).Select(t => t.Translation).SingleOrDefault().ToString();
                    // The connection error description (69) and title (70) are separate ids, so
                    // exchanging the numbers would put the body text in the caption and the
                    // caption in the body.
                    usedLanguageTranslation.ConnectionErrorDesc = translationData.Where(t => t.TranslationId == 69).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConnectionErrorTitle = translationData.Where(t => t.TranslationId == 70).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Id 71 is the highest read. In total 70 ids are used, 1 to 71 without 12, and
                    // records with any other id are ignored.
                    usedLanguageTranslation.NotConnected = translationData.Where(t => t.TranslationId == 71).Select(t => t.Translation).SingleOrDefault().ToString(); 
                }

                else
                {
                        // This non-webservice path sends the same language key but no useADlogin
                        // flag. The records come back as DataCollectionInterface.TranslationData,
                        // a different element type from the service's. Because of that, the id
                        // table below is a separate copy of the one above, and a new translation
                        // id has to be added to both tables to reach the ribbon in both connection
                        // modes.
                        IEnumerable<DataCollectionInterface.TranslationData> translationData = DataCollection.GetTranslationData(cbLanguage.SelectedItem.Label.ToString());

                    //Translate strings
                    usedLanguageTranslation.Login = translationData.Where(t => t.TranslationId == 1).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Logout = translationData.Where(t => t.TranslationId == 2).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Status = translationData.Where(t => t.TranslationId == 3).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Segment = translationData.Where(t => t.TranslationId == 4).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Major = translationData.Where(t => t.TranslationId == 5).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Minor = translationData.Where(t => t.TranslationId == 6).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Properties = translationData.Where(t => t.TranslationId == 7).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Selection = translationData.Where(t => t.TranslationId == 8).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Refresh = translationData.Where(t => t.TranslationId == 9).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Get = translationData.Where(t => t.TranslationId == 10).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Save = translationData.Where(t => t.TranslationId == 11).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Id 12 is skipped here too, matching the service branch.
                    usedLanguageTranslation.ClearWb = translationData.Where(t => t.TranslationId == 13).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Configuration = translationData.Where(t => t.TranslationId == 14).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Language = translationData.Where(t => t.TranslationId == 15).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Username = translationData.Where(t => t.TranslationId == 16).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Password = translationData.Where(t => t.TranslationId == 17).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.MajorVersion = translationData.Where(t => t.TranslationId == 18).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.MinorVersion = translationData.Where(t => t.TranslationId == 19).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Comment = translationData.Where(t => t.TranslationId == 20).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Model = translationData.Where(t => t.TranslationId == 21).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SavedBy = translationData.Where(t => t.TranslationId == 22).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SavedAt = translationData.Where(t => t.TranslationId == 23).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.BasedOn = translationData.Where(t => t.TranslationId == 24).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Data = translationData.Where(t => t.TranslationId == 25).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Connection = translationData.Where(t => t.TranslationId == 26).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Authentication = translationData.Where(t => t.TranslationId == 27).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Database = translationData.Where(t => t.TranslationId == 28).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfirmLogout = translationData.Where(t => t.TranslationId == 29).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Yes = translationData.Where(t => t.TranslationId == 30).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.No = translationData.Where(t => t.TranslationId == 31).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Config = translationData.Where(t => t.TranslationId == 32).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Server = translationData.Where(t => t.TranslationId == 33).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Port = translationData.Where(t => t.TranslationId == 34).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText1 = translationData.Where(t => t.TranslationId == 35).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText2 = translationData.Where(t => t.TranslationId == 36).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText3 = translationData.Where(t => t.TranslationId == 37).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText4 = translationData.Where(t => t.TranslationId == 38).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.LoginText5 = translationData.Where(t => t.TranslationId == 39).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfigText1 = translationData.Where(t => t.TranslationId == 40).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConfigText2 = translationData.Where(t => t.TranslationId == 41).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.SingleModeText1 = translationData.Where(t => t.TranslationId == 42).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Sheet = translationData.Where(t => t.TranslationId == 43).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText1 = translationData.Where(t => t.TranslationId == 44).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText2 = translationData.Where(t => t.TranslationId == 45).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText3 = translationData.Where(t => t.TranslationId == 46).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText4 = translationData.Where(t => t.TranslationId == 47).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText5 = translationData.Where(t => t.TranslationId == 48).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Welcome = translationData.Where(t => t.TranslationId == 49).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText6 = translationData.Where(t => t.TranslationId == 50).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText7 = translationData.Where(t => t.TranslationId == 51).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText8 = translationData.Where(t => t.TranslationId == 52).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Getting = translationData.Where(t => t.TranslationId == 54).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Saving = translationData.Where(t => t.TranslationId == 55).Select(t => t.Translation).SingleOrDefault().ToString();
                    // RibbonText9 again reads id 53 after Getting and Saving, matching the service
                    // branch.
                    usedLanguageTranslation.RibbonText9 = translationData.Where(t => t.TranslationId == 53).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText10 = translationData.Where(t => t.TranslationId == 56).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText11 = translationData.Where(t => t.TranslationId == 57).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText12 = translationData.Where(t => t.TranslationId == 58).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText13 = translationData.Where(t => t.TranslationId == 59).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.RibbonText14 = translationData.Where(t => t.TranslationId == 60).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.HigherVersion = translationData.Where(t => t.TranslationId == 61).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConnectionType = translationData.Where(t => t.TranslationId == 62).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBServer = translationData.Where(t => t.TranslationId == 63).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.Database2 = translationData.Where(t => t.TranslationId == 64).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBUser = translationData.Where(t => t.TranslationId == 65).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.DBPwd = translationData.Where(t => t.TranslationId == 66).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.InvalidModelError = translationData.Where(t => t.TranslationId == 67).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.InvalidModelErrorTitle = translationData.Where(t => t.TranslationId == 68).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConnectionErrorDesc = translationData.Where(t => t.TranslationId == 69).Select(t => t.Translation).SingleOrDefault().ToString();
                    usedLanguageTranslation.ConnectionErrorTitle = translationData.Where(t => t.TranslationId == 70).Select(t => t.Translation).SingleOrDefault().ToString();
                    // Reaching the end of this table means every field already holds the selected
                    // language before any ribbon label is touched.
                    usedLanguageTranslation.NotConnected = translationData.Where(t => t.TranslationId == 71).Select(t => t.Translation).SingleOrDefault().ToString();
                }

            // The Login text appears only when both tests hold. For example, LoggedOnUsername ""
            // with IsLoggedOn false shows Login. A non-empty username, or IsLoggedOn true even
            // with an empty name, shows Logout. If ThisAddIn.currentWorkbook is null, this line
            // throws into the catch and no label is changed.
            if (ThisAddIn.currentWorkbook.LoggedOnUsername == "" && ThisAddIn.currentWorkbook.IsLoggedOn == false) btnLogin.Label = usedLanguageTranslation.Login; else btnLogin.Label = usedLanguageTranslation.Logout;
            // The label assignments from here on only read fields filled above. Because they run
            // after the whole mapping has succeeded, a lookup failure can never leave the ribbon
            // partly in one language and partly in another.
            grpStatus.Label = usedLanguageTranslation.Status;
            // The segment, major and minor combo boxes get new captions only. Their item lists are
            // not touched here.
            cbSegments.Label = usedLanguageTranslation.Segment;
            cbMajorVersions.Label = usedLanguageTranslation.Major;
            cbMinorVersions.Label = usedLanguageTranslation.Minor;
            // Properties comes from id 7.
            btnProperties.Label = usedLanguageTranslation.Properties;
            grpSelection.Label = usedLanguageTranslation.Selection;
            btnRefresh.Label = usedLanguageTranslation.Refresh;
            // The fetch button shows Get (id 10) and the save button shows Save (id 11). The
            // progress words Getting and Saving are filled above but not shown here.
            btnGetData.Label = usedLanguageTranslation.Get;
            btnSave.Label = usedLanguageTranslation.Save;
            // ClearWb comes from id 13, the first id after the skipped 12.
            btnClearWb.Label = usedLanguageTranslation.ClearWb;
            grpConfiguration.Label = usedLanguageTranslation.Configuration;
            // The data group's caption comes from id 25, while grpSelection and grpStatus above
            // use ids 8 and 3.
            grpData.Label = usedLanguageTranslation.Data;
            // The language drop-down's own caption is translated, but its items are left alone.
            // The item labels read as the language key at the start therefore stay the same after
            // the switch.
            cbLanguage.Label = usedLanguageTranslation.Language;
            // btnConnCheck shows the Connection text from id 26, not Config (id 32) or
            // ConnectionType (id 62).
            btnConnCheck.Label = usedLanguageTranslation.Connection;
            // The config button takes Config from id 32, not Configuration (id 14), which labels
            // the configuration group above.
            btnConfig.Label = usedLanguageTranslation.Config;
            // This is the last label set. Many fields filled above, such as the login texts,
            // ribbon texts, Yes and No, and the error titles and descriptions, are not placed on
            // any ribbon control here and are only kept on usedLanguageTranslation.
            rddModel.Label = usedLanguageTranslation.Model;
            }
            catch
            {
                //Do nothing
            }
        }
    }
}
