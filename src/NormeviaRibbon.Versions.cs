/*
 * Fills the two ribbon drop-downs for major and minor versions from the current user's access
 * records, either through a WCF service or through local data access, depending on connectionType.
 * RefreshMajors filters the records by the segment chosen in cbSegments and reduces them to one
 * entry per major version. RefreshMinors also filters by the major version chosen in
 * cbMajorVersions, so it depends on that combo already holding an entry whose Tag is a numeric id,
 * normally one placed there by RefreshMajors. Both lists are sorted by version number, highest
 * first, and reselect a caller-supplied id when it is present. ClearMajors and ClearMinors add a
 * blank entry to their combo and select its first item.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.ServiceModel;
using Normevia.DatabaseOperations;
using Normevia.NormeviaService;
using File = System.IO.File;

namespace Normevia
{
    public partial class NormeviaRibbon : RibbonBase
    {
        /// <summary>
        /// Rebuilds cbMajorVersions for the segment selected in cbSegments, then selects the entry
        /// whose id equals selectedMajorId, or the first entry when no id matches.
        /// </summary>
        public void RefreshMajors(int selectedMajorId)
        {
            // Index of the entry to select, which stays 0 when selectedMajorId is not found.
            // Because the list is sorted descending, 0 is the highest major number, so versions 3,
            // 2, 1 with an unknown id select version 3.
            var counter = 0;
            // Any connectionType other than "Webservice" uses DataCollection directly instead of a
            // service proxy.
            if (connectionType == "Webservice")
            {
                IEnumerable<AccessibleObject> accessibleObjectList;
                // The protocol string picks the WCF binding. Http, https and any unrecognised
                // value build the same query; only the binding type differs.
                if (webserviceProtocol == "http://")
                {
                    var myBinding = new BasicHttpBinding();
                    // The endpoint URI comes from HelpClass, so the scheme in that address has to
                    // fit the binding chosen here.
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    // The proxy is created from the same endpoint that was given to the factory.
                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    // The service call runs here, while the query is built, so it happens inside
                    // the using. Only the filter, grouping and ordering are deferred until Count()
                    // and the foreach below, which each evaluate them again. Grouping on number,
                    // id and description collapses the many per-minor records of one major into
                    // one record, of which the first is kept.
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMajorVersionNr,
                                               o.SegmentMajorVersionId,
                                               o.SegmentMajorVersionDescription
                                           }
                                           into g
                                           select g.First()
                                           into a
                                           orderby a.SegmentMajorVersionNr descending
                                           select a;
                }
                else if (webserviceProtocol == "https://")
                {
                    // Same as the http branch, but with the HTTPS transport binding.
                    var myBinding = new BasicHttpsBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMajorVersionNr,
                                               o.SegmentMajorVersionId,
                                               o.SegmentMajorVersionDescription
                                           }
                                           into g
                                           select g.First()
                                           into a
                                           orderby a.SegmentMajorVersionNr descending
                                           select a;
                }
                else if (webserviceProtocol == "net.tcp://")
                {
                    // TCP branch: it builds the filter and the grouping as two queries. The result
                    // is the same as the single query in the other branches.
                    var myBinding = new NetTcpBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);
                    // Permits Windows credential delegation, so the service may pass the caller's
                    // identity on to other resources.
                    myChannelFactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    IEnumerable<AccessibleObject> z;
                    // GetUserAccess is called here, inside the using. The segment filter still
                    // runs lazily when z is enumerated below.
                    using (DBController.Closing(myChannelFactory)) z = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                            where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString())
                            select o;
                    // Collapses to one record per major version and sorts it by number, highest
                    // first, matching the other branches.
                    accessibleObjectList = from o in z
                                           group o by new
                                           {
                                               o.SegmentMajorVersionNr,
                                               o.SegmentMajorVersionId,
                                               o.SegmentMajorVersionDescription
                                           }
                                               into g
                                           select g.First()
                                               into a
                                           orderby a.SegmentMajorVersionNr descending
                                           select a;
                }
                else
                {
                    // Fallback for unrecognised protocol values, which are treated like plain
                    // HTTP.
                    var myBinding = new BasicHttpBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMajorVersionNr,
                                               o.SegmentMajorVersionId,
                                               o.SegmentMajorVersionDescription
                                           }
                        into g
                                           select g.First()
                        into a
                                           orderby a.SegmentMajorVersionNr descending
                                           select a;
                }

                // The old entries are removed before any are added. With no matching records, the
                // combo stays empty and its selection is not set.
                cbMajorVersions.Items.Clear();
                // Count() evaluates the deferred query once, and the foreach evaluates it a second
                // time.
                if (accessibleObjectList.Count() > 0)
                {
                    foreach (var majorItem in accessibleObjectList)
                    {
                        var ddiMajor = Factory.CreateRibbonDropDownItem();
                        // The label is the number, " - ", then the description, so number 3 with
                        // description "Release" reads "3 - Release".
                        ddiMajor.Label = majorItem.SegmentMajorVersionNr.ToString() + " - " + majorItem.SegmentMajorVersionDescription.ToString();
                        // The Tag stores the numeric id as text. RefreshMinors parses it back with
                        // Convert.ToInt32, so it must stay an integer string.
                        ddiMajor.Tag = majorItem.SegmentMajorVersionId.ToString();
                        cbMajorVersions.Items.Add(ddiMajor);

                        // The combo's index of the newly added entry is recorded. If the same id
                        // appeared in two groups, the later one would win.
                        if (selectedMajorId == majorItem.SegmentMajorVersionId)
                        {
                            counter = cbMajorVersions.Items.Count - 1;
                        }
                    }

                    if (cbMajorVersions.Items.Count > 0)
                    {
                        // Applies the remembered index, or 0 when selectedMajorId was not among
                        // the results.
                        cbMajorVersions.SelectedItem = cbMajorVersions.Items[counter];
                    }
                }
            }
            else
            {
                // Local-data path: the same filter, grouping and ordering as the service path,
                // applied to DataCollection.GetUserAccess with the same three arguments.
                var majors = from o in DataCollection.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                             where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString())
                             group o by new
                             {
                                 o.SegmentMajorVersionNr,
                                 o.SegmentMajorVersionId,
                                 o.SegmentMajorVersionDescription
                             } into g
                             select g.First() into a
                             orderby a.SegmentMajorVersionNr descending
                             select a;

                cbMajorVersions.Items.Clear();
                if (majors.Count() > 0)
                {
                    foreach (var majorItem in majors)
                    {
                        var ddiMajor = Factory.CreateRibbonDropDownItem();
                        ddiMajor.Label = majorItem.SegmentMajorVersionNr.ToString() + " - " + majorItem.SegmentMajorVersionDescription.ToString();
                        ddiMajor.Tag = majorItem.SegmentMajorVersionId.ToString();
                        cbMajorVersions.Items.Add(ddiMajor);

                        if (selectedMajorId == majorItem.SegmentMajorVersionId)
                        {
                            counter = cbMajorVersions.Items.Count - 1;
                        }
                    }

                    if (cbMajorVersions.Items.Count > 0)
                    {
                        cbMajorVersions.SelectedItem = cbMajorVersions.Items[counter];
                    }
                }
            }
        }

        /// <summary>
        /// Adds one entry with an empty label and an empty Tag, then selects Items[0].
        /// </summary>
        public void ClearMajors()
        {
            // An entry with an empty label and an empty Tag.
            var ddiMajor = Factory.CreateRibbonDropDownItem();
            ddiMajor.Label = "";
            ddiMajor.Tag = "";
            cbMajorVersions.Items.Add(ddiMajor);
            // Items is not cleared first, so Items[0] is the blank entry only when the combo was
            // empty before this call. Otherwise, the existing first entry is selected.
            cbMajorVersions.SelectedItem = cbMajorVersions.Items[0];
        }

        /// <summary>
        /// Rebuilds cbMinorVersions for the selected segment and the selected major version, then
        /// selects selectedMinorId or the first entry. The Tag of cbMajorVersions.SelectedItem is
        /// parsed inside the filter, so it must hold an integer string when the query is
        /// enumerated.
        /// </summary>
        public void RefreshMinors(int selectedMinorId)
        {
            // As in RefreshMajors: the index to select, which defaults to 0, the highest minor
            // number.
            var counter = 0;
            // The branches mirror RefreshMajors. Only the filter, which also takes the major id,
            // and the grouping key differ.
            if (connectionType == "Webservice")
            {
                IEnumerable<AccessibleObject> accessibleObjectList;

                if (webserviceProtocol == "http://")
                {
                    var myBinding = new BasicHttpBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    // Both combo Tags are read and parsed each time the deferred filter runs,
                    // which happens after the using has ended. Grouping on minor number and id
                    // leaves one record per minor version, and its summary is taken from the first
                    // record in the group.
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString()) && o.SegmentMajorVersionId == Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMinorVersionNr,
                                               o.SegmentMinorVersionId
                                           }
                                               into g
                                           select g.First()
                                               into a
                                           orderby a.SegmentMinorVersionNr descending
                                           select a;
                }
                else if (webserviceProtocol == "https://")
                {
                    var myBinding = new BasicHttpsBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString()) && o.SegmentMajorVersionId == Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMinorVersionNr,
                                               o.SegmentMinorVersionId
                                           }
                                               into g
                                           select g.First()
                                               into a
                                           orderby a.SegmentMinorVersionNr descending
                                           select a;
                }
                else if (webserviceProtocol == "net.tcp://")
                {
                    // TCP variant. Like the major list, it filters in one query and groups in a
                    // second.
                    var myBinding = new NetTcpBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);
                    // Windows delegation is allowed here too, as in the TCP branch of
                    // RefreshMajors.
                    myChannelFactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    IEnumerable<AccessibleObject> x;
                    // The service is called here, inside the using. The segment and major filters
                    // are applied later, when x is enumerated.
                    using (DBController.Closing(myChannelFactory)) x = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                            where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString()) && o.SegmentMajorVersionId == Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString())
                            select o;
                    accessibleObjectList = from o in x
                                           group o by new
                                           {
                                               o.SegmentMinorVersionNr,
                                               o.SegmentMinorVersionId
                                           }
                                               into g
                                           select g.First()
                                               into a
                                           orderby a.SegmentMinorVersionNr descending
                                           select a;
                }
                else
                {
                    var myBinding = new BasicHttpBinding();
                    var myEndpoint = new EndpointAddress(new Uri(HelpClass.GetEndpointAddress()));
                    var myChannelFactory = new ChannelFactory<INormeviaService>(myBinding, myEndpoint);

                    var proxy = myChannelFactory.CreateChannel(myEndpoint);
                    using (DBController.Closing(myChannelFactory)) accessibleObjectList = from o in proxy.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                                           where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString()) && o.SegmentMajorVersionId == Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString())
                                           group o by new
                                           {
                                               o.SegmentMinorVersionNr,
                                               o.SegmentMinorVersionId
                                           }
                                               into g
                                           select g.First()
                                               into a
                                           orderby a.SegmentMinorVersionNr descending
                                           select a;
                }

                // Stale minor entries are dropped first. An empty result leaves the combo empty,
                // with no selection set.
                cbMinorVersions.Items.Clear();
                if (accessibleObjectList.Count() > 0)
                {
                    foreach (var minorItem in accessibleObjectList)
                    {
                        var ddiMinor = Factory.CreateRibbonDropDownItem();
                        // Unlike the major list, the label shows only the summary text of the
                        // first record in each group.
                        ddiMinor.Label = minorItem.SegmentMinorVersionSummary.ToString();
                        ddiMinor.Tag = minorItem.SegmentMinorVersionId.ToString();
                        cbMinorVersions.Items.Add(ddiMinor);

                        // Stores the position of the matching minor id, so it is reselected after
                        // the rebuild.
                        if (selectedMinorId == minorItem.SegmentMinorVersionId)
                        {
                            counter = cbMinorVersions.Items.Count - 1;
                        }
                    }

                    if (cbMinorVersions.Items.Count > 0)
                    {
                        cbMinorVersions.SelectedItem = cbMinorVersions.Items[counter];
                    }
                }
            }
            else
            {
                // The local-data equivalent of the service queries, with the same segment and
                // major filters, the same grouping and the same descending order.
                var minors = from o in DataCollection.GetUserAccess(ThisAddIn.currentWorkbook.LoggedOnUsername, ThisAddIn.currentWorkbook.WbWatermark, useADlogin)
                         where o.SegmentId == Convert.ToInt32(cbSegments.SelectedItem.Tag.ToString()) && o.SegmentMajorVersionId == Convert.ToInt32(cbMajorVersions.SelectedItem.Tag.ToString())
                         group o by new
                         {
                             o.SegmentMinorVersionNr,
                             o.SegmentMinorVersionId
                         }
                         into g
                         select g.First()
                         into a
                         orderby a.SegmentMinorVersionNr descending
                         select a;

                // The same fill-and-select steps as in the service path above, run against the
                // local result.
                cbMinorVersions.Items.Clear();
                if (minors.Count() > 0)
                {
                    foreach (var minorItem in minors)
                    {
                        var ddiMinor = Factory.CreateRibbonDropDownItem();
                        ddiMinor.Label = minorItem.SegmentMinorVersionSummary.ToString();
                        ddiMinor.Tag = minorItem.SegmentMinorVersionId.ToString();
                        cbMinorVersions.Items.Add(ddiMinor);

                        if (selectedMinorId == minorItem.SegmentMinorVersionId)
                        {
                            counter = cbMinorVersions.Items.Count - 1;
                        }
                    }

                    if (cbMinorVersions.Items.Count > 0)
                    {
                        cbMinorVersions.SelectedItem = cbMinorVersions.Items[counter];
                    }
                }
            }
        }

        /// <summary>
        /// The minor counterpart of ClearMajors: it adds a blank entry and selects the first item.
        /// </summary>
        public void ClearMinors()
        {
            var ddiMinor = Factory.CreateRibbonDropDownItem();
            ddiMinor.Label = "";
            ddiMinor.Tag = "";
            cbMinorVersions.Items.Add(ddiMinor);
            // Without a prior Items.Clear(), this selects the blank entry only if the combo held
            // nothing before.
            cbMinorVersions.SelectedItem = cbMinorVersions.Items[0];
        }
    }
}
