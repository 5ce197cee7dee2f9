/*
 * Checks the rules the ribbon jobs depend on: template checks at login, the statement-parsing
 * helpers, the split of server and port, and password checking against a stored hash. Private
 * ribbon methods are reached through reflection, and the helper unwraps the reflection exception
 * so that tests see the real exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Normevia.DatabaseOperations;
using Xunit;
using static Normevia.Tests.Harness;

namespace Normevia.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void Login_StopsAtAnInvalidWatermarkAndAtAnOutdatedTemplate()
        {
            Start();
            // An unknown watermark stops login with the generic error dialog.
            ThisAddIn.currentWorkbook.WbWatermark = "NOT-A-MODEL";
            var seen = Answering(() => Ribbon.btnLogin.PerformClick(), Click<GenericErrorMessageDialog>("btnOK"));
            Assert.Contains("This workbook is not a valid Normevia template.", seen[0]);

            ThisAddIn.currentWorkbook.WbWatermark = "NRM-PLAN-2026";
            // An older template version stops login with the template information instead.
            ThisAddIn.currentWorkbook.WbTemplateVersion = "3.0.0";
            seen = Answering(() => Ribbon.btnLogin.PerformClick(), Click<TemplateInformation>("btnOK"));
            Assert.Contains("A newer template is available.", seen[0]);
            Assert.False(ThisAddIn.currentWorkbook.IsLoggedOn);
        }

        [Fact]
        public void HelpClass_ReadsColumnsFromStatements_AndPartitionsRuns()
        {
            // The brackets are stripped, the line break is ignored and the final MinorId column is
            // left out.
            Assert.Equal(new[] { "Product", "Region", "Quantity" }, HelpClass.MiddleColumnNames("INSERT INTO [Data].[Sales] ([Product], Region,\n Quantity, [MinorId]) VALUES (@a, @b, @c, @d)"));
            // Columns are counted between SELECT and FROM whatever the case of the keywords.
            Assert.Equal(3, HelpClass.NumberOfColumnsFromStatement("SELECT a, b, c FROM t"));
            Assert.Equal(2, HelpClass.NumberOfColumnsFromStatement("select a, b from t"));
            // The index counts from 1, so Region, the second column, gives 2.
            Assert.Equal(2, HelpClass.ColumnIndex("Region", "SELECT Product, Region, Quantity FROM Sales"));
            // Consecutive numbers become (first, last) pairs: 1, 2, 3 gives (1, 3) and 7, 8 gives
            // (7, 8).
            Assert.Equal(new[] { Tuple.Create(1, 3), Tuple.Create(7, 8) }, HelpClass.Partition(new List<int> { 1, 2, 3, 7, 8 }));
            Assert.Empty(HelpClass.Partition(new List<int>()));
        }

        [Fact]
        public void ServerAndPort_AreSplitAtTheFirstComma()
        {
            ExcelHost.Program.Start(ExcelHost.Program.SampleWorkbook);
            NormeviaRibbon ribbon = Ribbon;
            Func<string, object> server = s => Invoke(ribbon, "GetServer", s);
            Func<string, object> port = s => Invoke(ribbon, "GetPort", s);

            Assert.Equal("db01", server("db01"));
            // Without a comma the port defaults to 1433.
            Assert.Equal(1433, port("db01"));
            Assert.Equal("db01", server("db01,1500"));
            Assert.Equal(1500, port("db01,1500"));
            // An empty text after the comma fails to parse as a number.
            Assert.Throws<FormatException>(() => port("db01,"));
        }

        /// <summary>
        /// Calls a private instance method by name with one string argument and rethrows the
        /// method's own exception, so Assert.Throws can match the type.
        /// </summary>
        private static object Invoke(object target, string method, string argument)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { argument });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void ValidatePassword_AcceptsOnlyTheHashedPassword()
        {
            const string hash = "1000:AQIDBAUGBwgJCgsMDQ4PEBESExQVFhcY:UTOEE4SC1NXZShSozWOUIkoEABk8/rVp";

            // The check is case-sensitive, and an empty stored hash returns false instead of
            // throwing.
            Assert.True(DataCollection.ValidatePassword("normevia", hash));
            Assert.False(DataCollection.ValidatePassword("Normevia", hash));
            Assert.False(DataCollection.ValidatePassword("normevia", ""));
        }
    }
}
