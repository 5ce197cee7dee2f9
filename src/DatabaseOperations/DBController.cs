/*
 * Sends each data request of the add-in either to a remote service or straight to the local data
 * layer, and the shared setting NormeviaRibbon.connectionType decides which. Only the exact text
 * "Webservice" sends a call through a WCF channel to INormeviaService; any other value calls the
 * matching static method of DataCollection. In service mode the string in
 * NormeviaRibbon.webserviceProtocol picks the binding: BasicHttpBinding, BasicHttpsBinding, or
 * NetTcpBinding with Windows delegation. HelpClass.GetEndpointAddress supplies the address. Every
 * service branch builds a fresh ChannelFactory, creates one channel from it and hands the factory
 * to Closing, whose FactoryCloser closes it, or aborts it if closing fails. Several methods read
 * the current workbook's watermark and the useADlogin flag from shared static state instead of
 * taking them from their arguments.
 */
using System.Collections.Generic;
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Linq;
using System.Data;
using System.ServiceModel;
using Normevia.NormeviaService;
using System.Security.Principal;

namespace Normevia.DatabaseOperations
{
    /// <summary>
    /// All methods are static and the class keeps no fields, so every choice is made from the
    /// NormeviaRibbon settings as they stand when each call runs. A changed protocol or connection
    /// type applies from the next call on, with no reset or cached factory to clear.
    /// </summary>
    class DBController
    {
        //functional methods    

        /// <summary>
        /// Gets the latest existing model from today or earlier from ModelVersion. By definition it is the MAX(ID) of all existing copies of ModelVersion for the specific ModelId
        /// Model templates are segmented so all users of the same template are all updated to the newest version. Model Template version is the number of orders added to the template.
        /// Example if an additional 3 variables is added to the template, the template version will increase with 3 from e.g. 23 til 26.
        /// </summary>
        /// <returns>String containing the latest Version</returns>
        public static string GetLatestTemplateVersion(string wbWatermark)
        {
            // The == comparison is ordinal and case-sensitive, so "webservice", an empty string or
            // null all take the direct DataCollection path in the final else.
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    // new Uri throws UriFormatException when the configured endpoint is not an
                    // absolute URI, and ArgumentNullException when it is null. Nothing here
                    // catches either, so the exception reaches the caller before any factory
                    // exists.
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The watermark sent is the one on ThisAddIn.currentWorkbook, read when this
                    // line runs. The reply is evaluated before the using block ends, so the
                    // factory closes only after the version string has arrived.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetLatestTemplateVersion(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    // BasicHttpsBinding uses transport security, so the endpoint must be an https
                    // address. An address with another scheme makes the channel creation or call
                    // throw instead of falling back to plain HTTP.
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetLatestTemplateVersion(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        // The extra braces only open a nested scope; the net.tcp branch otherwise
                        // follows the same sequence as the HTTP ones.
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        // This must be set before CreateChannel, because creating the first
                        // channel opens the factory, and WCF makes client credentials read-only
                        // once it is open. Delegation lets the service act as the calling Windows
                        // user toward further resources, not just on its own machine.
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().GetLatestTemplateVersion(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    // Fallback for any protocol string not matched above: the call still goes out
                    // over plain BasicHttpBinding to whatever address GetEndpointAddress returns.
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetLatestTemplateVersion(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                // Direct mode passes only the watermark; the useADlogin flag that the service
                // receives has no counterpart on this path. If ThisAddIn.currentWorkbook is null,
                // reading WbWatermark throws NullReferenceException on either path.
                return DataCollection.GetLatestTemplateVersion(ThisAddIn.currentWorkbook.WbWatermark);
            }
        }

        /// <summary>
        /// Sets the connectionstring, which is used by the database data access layer.
        /// </summary>
        public static void SetDatabaseConnectionString()
        {
            // Returns nothing in either mode. In service mode the values are sent to the service,
            // and DataCollection in this process is not touched on that path.
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // Any exception from this void call propagates to the caller. The
                    // FactoryCloser still runs while the exception unwinds, so the factory is shut
                    // down either way.
                    using (Closing(channelFactory)) channelFactory.CreateChannel().SetDatabaseConnectionString(NormeviaRibbon.databaseServer,
                        NormeviaRibbon.databaseConnection, NormeviaRibbon.databaseUser, NormeviaRibbon.databasePwd, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().SetDatabaseConnectionString(NormeviaRibbon.databaseServer,
                        NormeviaRibbon.databaseConnection, NormeviaRibbon.databaseUser, NormeviaRibbon.databasePwd, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        // Same ordering rule as elsewhere: the impersonation level is fixed on the
                        // unopened factory, before CreateChannel opens it.
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) factory.CreateChannel().SetDatabaseConnectionString(NormeviaRibbon.databaseServer,
                            NormeviaRibbon.databaseConnection, NormeviaRibbon.databaseUser, NormeviaRibbon.databasePwd, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().SetDatabaseConnectionString(NormeviaRibbon.databaseServer,
                        NormeviaRibbon.databaseConnection, NormeviaRibbon.databaseUser, NormeviaRibbon.databasePwd, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                // Both paths hand over the same server, database, user and password fields from
                // NormeviaRibbon. The service receives useADlogin as the last argument, but
                // DataCollection receives authenticationType, so the two modes decide how to log
                // in from different settings.
                DataCollection.SetDatabaseConnectionString(NormeviaRibbon.databaseServer, 
                    NormeviaRibbon.databaseConnection, NormeviaRibbon.databaseUser, 
                    NormeviaRibbon.databasePwd, NormeviaRibbon.authenticationType);
            }
        }



        /// <summary>
        /// Checks if the excelmodel is a valid normevia workbook, ie. it contains a watermark code.
        /// </summary>
        /// <param name="wbWatermark">The workbook watermark value</param>
        /// <returns>true/false</returns>
        public static bool IsWbWatermarkValid(string wbWatermark)
        {
            // The watermark that is checked is the current workbook's, taken from
            // ThisAddIn.currentWorkbook at call time. Both the service contract and DataCollection
            // name this check WorkbookWatermarkIsValid.
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The bool comes straight from the service. An unreachable endpoint or a
                    // service fault throws out of this method instead of yielding false.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().WorkbookWatermarkIsValid(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().WorkbookWatermarkIsValid(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().WorkbookWatermarkIsValid(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().WorkbookWatermarkIsValid(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
            }
            else
                {
                // The direct check receives the watermark alone, without the login flag.
                return DataCollection.WorkbookWatermarkIsValid(ThisAddIn.currentWorkbook.WbWatermark);
            }
        }



        /// <summary>
        /// Checks if the user exists.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>true/false</returns>
        public static bool DoesUserExist(string userName)
        {
            // Unlike the watermark checks, both paths pass the userName argument and
            // NormeviaRibbon.useADlogin. The direct answer can therefore depend on the login mode
            // as well as on the name.
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // Each call builds and tears down its own factory, so checking several names
                    // in a row costs one factory setup and one closing per name.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().DoesUserExist(userName, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().DoesUserExist(userName, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().DoesUserExist(userName, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().DoesUserExist(userName, NormeviaRibbon.useADlogin);
                }
            }
            else
                {
                return DataCollection.DoesUserExist(userName, NormeviaRibbon.useADlogin);
            }

        }

        /// <summary>
        /// Checks if the logged in user has any access to read a NORMEVIA model.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="wbWatermark"></param>
        /// <returns>true/false</returns>
        public static bool LoggedInUserHasAnyAccess(string userName, string wbWatermark)
        {
            // Every path that reaches the return assigns this from the count below, so its
            // starting value never decides the result.
            bool controlFlag = false;
            // Every branch of the if-chain assigns this. After the chain it holds the number of
            // objects the user may access for this watermark.
            int nbrOfAccessibleObjects = 0;
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // Count<AccessibleObject> walks the whole returned sequence while the factory
                    // is still open. A null result would make Count throw ArgumentNullException.
                    using (Closing(channelFactory)) nbrOfAccessibleObjects = channelFactory.CreateChannel().GetUserAccess(userName, wbWatermark, NormeviaRibbon.useADlogin).Count<AccessibleObject>();
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) nbrOfAccessibleObjects = channelFactory.CreateChannel().GetUserAccess(userName, wbWatermark, NormeviaRibbon.useADlogin).Count<AccessibleObject>();
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        // Same count as the HTTP branches, taken over a net.tcp channel that
                        // carries the caller's Windows identity with delegation.
                        using (Closing(factory)) nbrOfAccessibleObjects = factory.CreateChannel().GetUserAccess(userName, wbWatermark, NormeviaRibbon.useADlogin).Count<AccessibleObject>();
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) nbrOfAccessibleObjects = channelFactory.CreateChannel().GetUserAccess(userName, wbWatermark, NormeviaRibbon.useADlogin).Count<AccessibleObject>();
                }
            }
            else
            {
                // The direct path returns DataCollectionInterface.AccessibleObject items, a type
                // distinct from the service's AccessibleObject, so the generic argument differs.
                // Only the count is kept, so the two item types never meet.
                nbrOfAccessibleObjects = DataCollection.GetUserAccess(userName, wbWatermark, NormeviaRibbon.useADlogin).Count<DataCollectionInterface.AccessibleObject>();
            }

            // Any positive count grants access: 3 accessible objects gives true, 0 gives false.
            // Which objects they are, or what kind of access each grants, is not examined here.
            if (nbrOfAccessibleObjects > 0)
            {
                controlFlag = true;
            }
            else
            {
                controlFlag = false;
            }

            return controlFlag;
        }

        /// <summary>
        /// Makes one record call per invocation, with no duplicate check here. Calling it twice for
        /// the same user makes two calls, and the service or DataCollection decides what is stored.
        /// </summary>
        public static void AddLoginHistoryRecord(string userName)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The call's result, if any, is not used; only an exception tells the caller
                    // that recording failed.
                    using (Closing(channelFactory)) channelFactory.CreateChannel().AddLoginHistoryRecord(userName, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().AddLoginHistoryRecord(userName, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) factory.CreateChannel().AddLoginHistoryRecord(userName, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().AddLoginHistoryRecord(userName, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                // Direct mode forwards the same two arguments the service gets, including
                // useADlogin.
                DataCollection.AddLoginHistoryRecord(userName, NormeviaRibbon.useADlogin);
            }
        }

        /// <summary>
        /// Asks about the current workbook's model: on both paths the watermark comes from
        /// ThisAddIn.currentWorkbook, read when the method runs.
        /// </summary>
        public static bool IsModelProtected(string wbWatermark)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The returned bool is taken before the factory closes. Transport or service
                    // errors throw instead of reporting the model as unprotected.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                // The direct call takes the watermark alone; useADlogin is sent only on the
                // service path.
                return DataCollection.IsModelProtected(ThisAddIn.currentWorkbook.WbWatermark);
            }
        }

        /// <summary>
        /// Unlike the other methods it never checks connectionType and has no DataCollection path,
        /// so it always calls the service, even in direct mode. The SQL text is sent as given,
        /// together with minorId and the caller's useAD flag rather than NormeviaRibbon.useADlogin.
        /// </summary>
        public static ModelData GetDataFromStatementWebservice(string sqlStatement, int minorId, bool useAD)
        {
            if (NormeviaRibbon.webserviceProtocol == "http://")
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                // The ModelData returned is the deserialized reply. It is complete before the
                // factory is closed, so the caller can still use it after the channel is gone.
                using (Closing(channelFactory)) return channelFactory.CreateChannel().GetDataFromSelectStatement(sqlStatement, minorId, useAD);
            }
            else if (NormeviaRibbon.webserviceProtocol == "https://")
            {
                BasicHttpsBinding binding = new BasicHttpsBinding();
                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                using (Closing(channelFactory)) return channelFactory.CreateChannel().GetDataFromSelectStatement(sqlStatement, minorId, useAD);
            }
            else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
            {
                {
                    NetTcpBinding binding = new NetTcpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                    // Same request over net.tcp; the delegation level set above lets the service
                    // act as the caller's Windows identity when it runs the statement.
                    using (Closing(factory)) return factory.CreateChannel().GetDataFromSelectStatement(sqlStatement, minorId, useAD);
                }
            }
            else
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                using (Closing(channelFactory)) return channelFactory.CreateChannel().GetDataFromSelectStatement(sqlStatement, minorId, useAD);
            }
        }

        /// <summary>
        /// The login flag comes from the caller's useAD argument here, not from
        /// NormeviaRibbon.useADlogin.
        /// </summary>
        public static bool IsColumnCalculated(int tableId, string columnName, bool useAD)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsColumnCalculated(tableId, columnName, useAD);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsColumnCalculated(tableId, columnName, useAD);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().IsColumnCalculated(tableId, columnName, useAD);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().IsColumnCalculated(tableId, columnName, useAD);
                }
            }
            else
            {
                // The direct path calls DataCollection with only the table id and column name;
                // useAD plays no part in this mode.
                return DataCollection.IsColumnCalculated(tableId, columnName);
            }
        }

        /// <summary>
        /// Answers for the given minorId. The service also receives NormeviaRibbon.useADlogin,
        /// while DataCollection gets just the id.
        /// </summary>
        public static bool MinorIsSubmitted(int minorId)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The bool is returned as the service sends it; failures throw rather than
                    // read as not submitted.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsSubmitted(minorId, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsSubmitted(minorId, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().MinorIsSubmitted(minorId, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsSubmitted(minorId, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                return DataCollection.MinorIsSubmitted(minorId);
            }
        }

        /// <summary>
        /// The only service call in this class that sends no login flag. Just userName and password
        /// go to the service or to DataCollection, so the check is the same whichever login mode is
        /// set.
        /// </summary>
        public static bool PasswordIsCorrect(string userName, string password)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // The verdict is the service's bool; connection problems throw instead of
                    // counting as a wrong password.
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().PasswordIsCorrect(userName, password);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().PasswordIsCorrect(userName, password);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().PasswordIsCorrect(userName, password);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().PasswordIsCorrect(userName, password);
                }
            }
            else
            {
                return DataCollection.PasswordIsCorrect(userName, password);
            }

        }
        /// <summary>
        /// The only method here wrapped in try/catch. Any exception from either path makes it
        /// return the localized NotConnected text instead of throwing, for example a bad endpoint
        /// URI, a failed service call, or a null current workbook.
        /// </summary>
        public static string GetActiveModelDesc(string wbWatermark)
        {
            try
            {
                if (NormeviaRibbon.connectionType == "Webservice")
                {
                    if (NormeviaRibbon.webserviceProtocol == "http://")
                    {
                        BasicHttpBinding binding = new BasicHttpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        // The description is for the current workbook's watermark, not one passed
                        // in, and the reply is read before the factory closes.
                        using (Closing(channelFactory)) return channelFactory.CreateChannel().GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                    else if (NormeviaRibbon.webserviceProtocol == "https://")
                    {
                        BasicHttpsBinding binding = new BasicHttpsBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        using (Closing(channelFactory)) return channelFactory.CreateChannel().GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                    else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                    {
                        {
                            NetTcpBinding binding = new NetTcpBinding();
                            EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                            ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                            factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                            using (Closing(factory)) return factory.CreateChannel().GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                        }
                    }
                    else
                    {
                        BasicHttpBinding binding = new BasicHttpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        using (Closing(channelFactory)) return channelFactory.CreateChannel().GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    return DataCollection.GetActiveModelDesc(ThisAddIn.currentWorkbook.WbWatermark);
                }
            }
            catch
            {
                // The caught exception is discarded. A caller gets a string in every case and can
                // tell this fallback from a real description only by comparing it with
                // NotConnected.
                return NormeviaRibbon.usedLanguageTranslation.NotConnected;
            }
        }
        /// <summary>
        /// Every path returns a List&lt;string&gt;, so callers never receive null from this method
        /// itself.
        /// </summary>
        public static List<string> CalculatedColumnNames(int tableId)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel();
                    return new List<string>();
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel();
                    return new List<string>();
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) factory.CreateChannel();
                        return new List<string>();
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel();
                    return new List<string>();
                }
            }
            else
            {
                // The direct path returns the list DataCollection.CalculatedColumnNames produces
                // for tableId.
                return DataCollection.CalculatedColumnNames(tableId);
            }
        }
        /// <summary>
        /// Forwards minorId and, on the service path, NormeviaRibbon.useADlogin. The bool answer
        /// comes from the service or DataCollection unchanged.
        /// </summary>
        public static bool MinorIsHigher(int minorId)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsHigher(minorId, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsHigher(minorId, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().MinorIsHigher(minorId, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().MinorIsHigher(minorId, NormeviaRibbon.useADlogin);
                }
            }
            else
                {
                // The direct call takes the id alone.
                return DataCollection.MinorIsHigher(minorId);
            }
        }

        /// <summary>
        /// Takes no input apart from the login flag on the service path. Nothing is stored here, so
        /// each call asks again, and the value is only as current as that reply.
        /// </summary>
        public static int GetNextAvailableMinorId()
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetNextAvailableMinorId(NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetNextAvailableMinorId(NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) return factory.CreateChannel().GetNextAvailableMinorId(NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) return channelFactory.CreateChannel().GetNextAvailableMinorId(NormeviaRibbon.useADlogin);
                }
            }
            else
                {
                return DataCollection.GetNextAvailableMinorId();
            }
        }

        /// <summary>
        /// All six arguments are passed on unchanged and in the same order to InsertMinorVersion on
        /// both paths, with NormeviaRibbon.useADlogin added at the end. Only the method name
        /// differs between this wrapper and the target.
        /// </summary>
        public static void AddNewMinorVersion(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                if (NormeviaRibbon.webserviceProtocol == "http://")
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    // A failed insert surfaces only as an exception, because nothing is returned
                    // to check.
                    using (Closing(channelFactory)) channelFactory.CreateChannel().InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "https://")
                {
                    BasicHttpsBinding binding = new BasicHttpsBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, NormeviaRibbon.useADlogin);
                }
                else if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
                {
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                        ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                        factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                        using (Closing(factory)) factory.CreateChannel().InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, NormeviaRibbon.useADlogin);
                    }
                }
                else
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    ChannelFactory<INormeviaService> channelFactory = new ChannelFactory<INormeviaService>(binding, endpointAddress);
                    using (Closing(channelFactory)) channelFactory.CreateChannel().InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, NormeviaRibbon.useADlogin);
                }
            }
            else
            {
                DataCollection.InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, NormeviaRibbon.useADlogin);
            }
        }

        /// <summary>
        /// Uses CreateServiceFactory instead of spelling out each binding, and sends its own
        /// wbWatermark argument rather than the current workbook's.
        /// </summary>
        public static DataCollectionInterface.LatestExcelTemplate GetLatestExcelTemplate(string wbWatermark)
        {
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                // The factory is built outside the using and wrapped on the next line. If building
                // it throws, for example on a malformed endpoint, there is nothing yet to close.
                ChannelFactory<INormeviaService> factory = CreateServiceFactory();
                using (Closing(factory)) return factory.CreateChannel().GetLatestExcelTemplate(wbWatermark, NormeviaRibbon.useADlogin);
            }
            else
            {
                // Direct mode reads the template for the same watermark from DataCollection.
                return DataCollection.GetLatestExcelTemplate(wbWatermark);
            }
        }

        /// <summary>
        /// Saves the rows of a sheet into its SQL table; the table's columns are the DataTable's.
        /// </summary>
        public static void InsertEntireDataTable(string insertCommand, int minorId, string sqlTableName, DataTable dataTable)
        {
            // Splits at the first dot: "dbo.Sales" gives schema "dbo" and table "Sales", and
            // "a.b.c" gives schema "a" and table "b.c". A name with no dot gives an empty schema.
            string schemaName = sqlTableName.IndexOf(".") == -1 ? "" : sqlTableName.Substring(0, sqlTableName.IndexOf("."));
            // With no dot IndexOf returns -1, so Substring(0) keeps the whole name as the table
            // name.
            string tableName = sqlTableName.Substring(sqlTableName.IndexOf(".") + 1);
            // The parameter names are taken from the insert command by HelpClass.MiddleColumnNames
            // and sent along with it. Only the service path uses them.
            string[] paramNames = HelpClass.MiddleColumnNames(insertCommand).ToArray();
            // A DataTable travels through the service only with a name.
            dataTable.TableName = tableName;

            // TableName has already been overwritten at this point, so the caller's DataTable is
            // renamed in both modes.
            if (NormeviaRibbon.connectionType == "Webservice")
            {
                ChannelFactory<INormeviaService> factory = CreateServiceFactory();
                // The service receives the command, minorId, the split schema and table names, the
                // parameter names and the rows in one call.
                using (Closing(factory)) factory.CreateChannel().InsertEntireDataTableInSQL(insertCommand, minorId, schemaName, tableName, paramNames, dataTable, NormeviaRibbon.useADlogin);
            }
            else
            {
                // Direct mode bulk-saves under the full, schema-qualified name. It takes neither
                // insertCommand nor minorId, nor the names derived above.
                DataCollection.SqlBulkSave(dataTable, sqlTableName);
            }
        }

        /// <summary>
        /// A channel factory for the service at the configured endpoint: https uses BasicHttpsBinding,
        /// net.tcp NetTcpBinding with delegation, anything else BasicHttpBinding, as every call here does.
        /// </summary>
        internal static ChannelFactory<INormeviaService> CreateServiceFactory()
        {
            // The address is built first, so a bad endpoint throws before any factory exists. The
            // factory returned is not yet opened and the caller owns it; callers here hand it to
            // Closing.
            EndpointAddress endpointAddress = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
            // The https check runs first, then net.tcp, and everything else falls through to plain
            // HTTP at the end.
            if (NormeviaRibbon.webserviceProtocol == "https://")
                return new ChannelFactory<INormeviaService>(new BasicHttpsBinding(), endpointAddress);
            if (NormeviaRibbon.webserviceProtocol == "net.tcp://")
            {
                ChannelFactory<INormeviaService> factory = new ChannelFactory<INormeviaService>(new NetTcpBinding(), endpointAddress);
                // Set while the factory is still unopened; the caller's first CreateChannel opens
                // it.
                factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                return factory;
            }
            return new ChannelFactory<INormeviaService>(new BasicHttpBinding(), endpointAddress);
        }

        /// <summary>
        /// Closes a channel factory, and with it the channels and connections it opened, when the
        /// call made through it is done; one that cannot close, as after a failed call, is aborted,
        /// so that the call's own error is the one that is seen.
        /// </summary>
        internal static IDisposable Closing(ICommunicationObject factory)
        {
            // Accepts any ICommunicationObject, not only a channel factory. The returned closer is
            // meant for a using block, whose end decides when Close runs.
            return new FactoryCloser(factory);
        }

        /// <summary>
        /// Wraps a single communication object and does its work only in Dispose; creating it has
        /// no effect on the factory.
        /// </summary>
        private sealed class FactoryCloser : IDisposable
        {
            /// <summary>
            /// Fixed at construction; a closer never switches to another object.
            /// </summary>
            private readonly ICommunicationObject factory;

            public FactoryCloser(ICommunicationObject factory)
            {
                this.factory = factory;
            }

            public void Dispose()
            {
                try
                {
                    // Close shuts the factory down gracefully and can throw, for example a
                    // CommunicationException when a channel has faulted, or a TimeoutException.
                    factory.Close();
                }
                catch
                {
                    // The bare catch takes every exception type from Close. Abort then tears the
                    // object down at once, so Dispose itself never lets an exception out.
                    factory.Abort();
                }
            }
        }
    }
}
