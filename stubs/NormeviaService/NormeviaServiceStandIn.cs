// Stand-in for the product's NormeviaService server, which cannot be had here. It implements the
// add-in's own INormeviaService on SQLite, answering by the same rules as DataCollection's queries.
// The database named by SetDatabaseConnectionString is the file NAME.db beside the program, made
// from seed.sql when missing. Operations the add-in never calls throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Mono.Data.Sqlite;
using Normevia.DatabaseOperations;
using Normevia.NormeviaService;

namespace NormeviaServiceStandIn
{
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class NormeviaServiceStandIn : INormeviaService
    {
        private const string LoginColumn = "CASE WHEN @UseAD = 1 THEN {0}UserADLogin ELSE {0}UserLogin END";
        private static readonly string Folder = Path.GetDirectoryName(typeof(NormeviaServiceStandIn).Assembly.Location);
        private string connectionString;

        /// <summary>
        /// Only strDB is used: the server, user, password and useAD arguments are ignored, and a
        /// local SQLite file takes the place of the database server these arguments would name.
        /// </summary>
        public void SetDatabaseConnectionString(string strDBServer, string strDB, string strUser, string strPwd, bool useAD)
        {
            string file = Path.Combine(Folder, strDB + ".db");
            bool exists = File.Exists(file);
            connectionString = "Data Source=" + file + ";Version=3";
            if (!exists)
                Execute(File.ReadAllText(Path.Combine(Folder, "seed.sql")));
        }

        private DataTable Query(string sql, params object[] nameValuePairs)
        {
            var table = new DataTable("Result");
            using (var connection = new SqliteConnection(connectionString))
            using (var command = Command(connection, sql, nameValuePairs))
            using (var adapter = new SqliteDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        private object Scalar(string sql, params object[] nameValuePairs)
        {
            DataTable table = Query(sql, nameValuePairs);
            return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? null : table.Rows[0][0];
        }

        private void Execute(string sql, params object[] nameValuePairs)
        {
            using (var connection = new SqliteConnection(connectionString))
            using (var command = Command(connection, sql, nameValuePairs))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] nameValuePairs)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                object value = nameValuePairs[i + 1] is bool flag ? (flag ? 1 : 0) : nameValuePairs[i + 1];
                command.Parameters.AddWithValue((string)nameValuePairs[i], value ?? DBNull.Value);
            }
            return command;
        }

        private static string Text(object value)
        {
            return value is DBNull || value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public bool DoesUserExist(string userName, bool useAD)
        {
            return Scalar("SELECT 1 FROM Users WHERE " + string.Format(LoginColumn, "") + " = @UserName", "@UseAD", useAD, "@UserName", userName) != null;
        }

        public bool PasswordIsCorrect(string userName, string strPass)
        {
            return DataCollection.ValidatePassword(strPass, Text(Scalar("SELECT HashedPassword FROM Users WHERE UserLogin = @UserName", "@UserName", userName)));
        }

        public bool IsModelProtected(string strWatermark, bool useAD)
        {
            object result = Scalar("SELECT IsProtected FROM Models WHERE ModelWatermark = @ModelWatermark", "@ModelWatermark", strWatermark);
            return result != null && Convert.ToBoolean(result);
        }

        public bool IsColumnCalculated(int tableId, string columnName, bool useAD)
        {
            return Scalar("SELECT 1 FROM DataColumns WHERE TableId = @TableId AND ColumnName = @ColumnName AND IsCalculated = 1", "@TableId", tableId, "@ColumnName", columnName) != null;
        }

        public bool WorkbookWatermarkIsValid(string strWatermark, bool useAD)
        {
            return Scalar("SELECT 1 FROM Models WHERE ModelWatermark = @Watermark", "@Watermark", strWatermark) != null;
        }

        /// <summary>
        /// One row per model, segment, major and minor the user may use in enabled segments, ordered
        /// by model, segment, major and minor number.
        /// </summary>
        public AccessibleObject[] GetUserAccess(string userName, string wbWatermark, bool useAD)
        {
            DataTable rows = Query(@"SELECT mdl.ModelId, mdl.ModelName, seg.SegmentId, seg.SegmentName, vmaj.MajorId, vmaj.MajorVersionNumber, vmaj.Description,
    vmin.MinorId, vmin.MinorVersionNumber, vmin.Comment, upc.UserName, vmin.PublishDate,
    vmin.MinorVersionNumber || ' - ' || strftime('%d.%m.%Y %H:%M', vmin.PublishDate) || ' by ' || upc.UserName,
    prevmin.MinorVersionNumber || ' (' || strftime('%d.%m.%Y %H:%M:%S', prevmin.PublishDate) || ', ' || upp.UserName || ')'
FROM ModelGroups mgp
JOIN Models mdl ON mgp.ModelGroupId = mdl.ModelGroupId
JOIN VersionMajor vmaj ON mgp.ModelGroupId = vmaj.ModelGroupId
JOIN VersionMinor vmin ON mdl.ModelId = vmin.ModelId AND vmin.MajorId = vmaj.MajorId
LEFT JOIN Users upc ON vmin.PublishedByUserId = upc.UserId
JOIN Segments seg ON vmin.SegmentId = seg.SegmentId AND ifnull(seg.IsEnabled, 1) = 1
JOIN UserAccess uacc ON seg.SegmentId = uacc.SegmentId
JOIN Users u ON uacc.UserId = u.UserId
LEFT JOIN VersionMinor prevmin ON vmin.BasedOnMinorId = prevmin.MinorId
LEFT JOIN Users upp ON upp.UserId = prevmin.PublishedByUserId
WHERE mdl.ModelWatermark = @ModelWatermark AND " + string.Format(LoginColumn, "u.") + @" = @UserLogin
ORDER BY mdl.ModelName, seg.SegmentName, vmaj.MajorVersionNumber, vmin.MinorVersionNumber", "@ModelWatermark", wbWatermark, "@UseAD", useAD, "@UserLogin", userName);
            return rows.Rows.Cast<DataRow>().Select(r => new AccessibleObject
            {
                ModelId = Convert.ToInt32(r[0]),
                ModelName = Text(r[1]),
                SegmentId = Convert.ToInt32(r[2]),
                SegmentName = Text(r[3]),
                SegmentMajorVersionId = Convert.ToInt32(r[4]),
                SegmentMajorVersionNr = Convert.ToInt32(r[5]),
                SegmentMajorVersionDescription = Text(r[6]),
                SegmentMinorVersionId = Convert.ToInt32(r[7]),
                SegmentMinorVersionNr = Convert.ToInt32(r[8]),
                SegmentMinorVersionComment = Text(r[9]),
                SegmentMinorVersionSavedBy = Text(r[10]),
                SegmentMinorVersionSavedAt = DateTime.Parse(Text(r[11]), CultureInfo.InvariantCulture),
                SegmentMinorVersionSummary = Text(r[12]),
                SegmentMinorVersionBasedOnVersion = Text(r[13])
            }).ToArray();
        }

        /// <summary>Every language but LanguageId 1, which the ribbon always offers as English.</summary>
        public Language[] GetTranslatedLanguages(bool useAD)
        {
            return Query("SELECT Language FROM Languages WHERE LanguageId <> 1 ORDER BY Language").Rows.Cast<DataRow>()
                .Select(r => new Language { Name = Text(r[0]) }).ToArray();
        }

        public TranslationData[] GetTranslationData(string Language, bool useAD)
        {
            return Query("SELECT t.TranslationId, t.[Translation] FROM LanguageTranslation t JOIN Languages l ON l.LanguageId = t.LanguageId WHERE l.Language = @Language", "@Language", Language)
                .Rows.Cast<DataRow>().Select(r => new TranslationData { TranslationId = Convert.ToInt32(r[0]), Translation = Text(r[1]) }).ToArray();
        }

        public void AddLoginHistoryRecord(string userName, bool useAD)
        {
            Execute("INSERT INTO LoginHistory (UserId, TimeStamp) SELECT UserId, strftime('%Y-%m-%d %H:%M:%S', 'now') FROM Users WHERE " + string.Format(LoginColumn, "") + " = @UserName", "@UseAD", useAD, "@UserName", userName);
        }

        public ModelTableAndSheetInfo[] GetSheetsAndTables(string wbWatermark, bool useAD)
        {
            return Query(@"SELECT dt.SheetName, dt.SelectCommand, ifnull(dt.InsertCommand, ''), dt.TableName, dt.TableId, dt.IsProtected, dt.IsTable,
    ifnull(dt.BeforeGet, ''), ifnull(dt.AfterGet, ''), ifnull(dt.BeforeSave, ''), ifnull(dt.AfterSave, '')
FROM Models m JOIN ModelDataTables mt ON m.ModelId = mt.ModelId JOIN DataTables dt ON dt.TableId = mt.TableId
WHERE m.ModelWatermark = @ModelWatermark ORDER BY dt.SheetName", "@ModelWatermark", wbWatermark).Rows.Cast<DataRow>().Select(r => new ModelTableAndSheetInfo
            {
                SheetName = Text(r[0]),
                SelectCommand = Text(r[1]),
                InsertCommand = Text(r[2]),
                SQLtableName = Text(r[3]),
                TableId = Convert.ToInt32(r[4]),
                IsProtected = Convert.ToInt32(r[5]),
                IsTable = Convert.ToInt32(r[6]),
                BeforeGet = Text(r[7]),
                AfterGet = Text(r[8]),
                BeforeSave = Text(r[9]),
                AfterSave = Text(r[10])
            }).ToArray();
        }

        /// <summary>Runs a model's configured select, which may use @MinorId.</summary>
        public ModelData GetDataFromSelectStatement(string sqlStatement, int minorId, bool useAD)
        {
            DataTable result = Query(sqlStatement, "@MinorId", minorId);
            string[] names = result.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            // ColumnAliasNames repeats the result's column names, and ColumnSqlTypes holds .NET
            // type names such as Int64 or String rather than database column types.
            return new ModelData { SelectResult = result, ColumnNames = names, ColumnAliasNames = names, ColumnSqlTypes = result.Columns.Cast<DataColumn>().Select(c => c.DataType.Name).ToArray() };
        }

        public int GetNextAvailableMinorId(bool useAD)
        {
            object last = Scalar("SELECT seq FROM sqlite_sequence WHERE name = 'VersionMinor'");
            return last == null ? -1 : Convert.ToInt32(last) + 1;
        }

        /// <summary>Appends the rows to the table, matching the DataTable's columns by name.</summary>
        public void InsertEntireDataTableInSQL(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, DataTable excelDataTable, bool useAD)
        {
            // The sqlStatement, minorId, schemaName and paramNames arguments are ignored: rather
            // than running the statement it is handed, this builds its own INSERT from the
            // DataTable's column names and runs it once per row on a fresh connection, with no
            // transaction, so a failing row leaves the earlier rows stored.
            string[] columns = excelDataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            string sql = "INSERT INTO [" + tableName + "] ([" + string.Join("], [", columns) + "]) VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            foreach (DataRow row in excelDataTable.Rows)
                Execute(sql, columns.SelectMany((c, i) => new[] { "@p" + i, row[i] }).ToArray());
        }

        /// <summary>A new minor numbered max + 1 within its model, major and segment, stamped in UTC.</summary>
        public void InsertMinorVersion(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD)
        {
            Execute(@"INSERT INTO VersionMinor (ModelId, MajorId, MinorVersionNumber, PublishDate, PublishedByUserId, SegmentId, BasedOnMinorId, Comment)
SELECT @ModelId, @MajorId, (SELECT MAX(MinorVersionNumber) + 1 FROM VersionMinor WHERE ModelId = @ModelId AND MajorId = @MajorId AND SegmentId = @SegmentId),
    strftime('%Y-%m-%d %H:%M:%S', 'now'), (SELECT UserId FROM Users WHERE " + string.Format(LoginColumn, "") + @" = @UserName), @SegmentId, @BasedOnMinorId, @Comment",
                "@ModelId", modelId, "@MajorId", majorId, "@SegmentId", segmentId, "@UseAD", useAD, "@UserName", publishedByUserName, "@BasedOnMinorId", basedOnMinorId, "@Comment", comment);
        }

        /// <summary>Any stored Submitted value counts as submitted.</summary>
        public bool MinorIsSubmitted(int minorId, bool useAD)
        {
            return Scalar("SELECT Submitted FROM VersionMinor WHERE MinorId = @MinorId", "@MinorId", minorId) != null;
        }

        /// <summary>True when a later minor is based on this one.</summary>
        public bool MinorIsHigher(int minorId, bool useAD)
        {
            return Scalar("SELECT 1 FROM VersionMinor WHERE BasedOnMinorId = @MinorId", "@MinorId", minorId) != null;
        }

        public string GetActiveModelDesc(string wbWatermark, bool useAD)
        {
            return Text(Scalar("SELECT ModelDescription FROM Models WHERE ModelWatermark = @ModelWatermark", "@ModelWatermark", wbWatermark));
        }

        public string GetLatestTemplateVersion(string wbWatermark, bool useAD)
        {
            return Text(Scalar("SELECT LatestVersion FROM Models WHERE ModelWatermark = @watermark", "@watermark", wbWatermark));
        }

        public DataCollectionInterface.LatestExcelTemplate GetLatestExcelTemplate(string wbWatermark, bool useAD)
        {
            var template = new DataCollectionInterface.LatestExcelTemplate();
            DataTable rows = Query("SELECT LatestVersion, strftime('%d.%m.%Y', LatestReleaseDate), WhatsNew FROM Models WHERE ModelWatermark = @ModelWatermark AND LatestVersion IS NOT NULL", "@ModelWatermark", wbWatermark);
            foreach (DataRow row in rows.Rows)
            {
                template.Version = Text(row[0]);
                template.ReleaseDate = Text(row[1]);
                template.WhatsNew = Text(row[2]);
            }
            return template;
        }

        public string GetSQLtableColumnType(string schemaName, string tableName, string columnName, bool useAD) => throw new NotSupportedException();
        public string GetSQLparamsDef(string[] paramNames, string schemaName, string tableName, bool useAD) => throw new NotSupportedException();
        public void InsertSingleLineInSQLTable(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD) => throw new NotSupportedException();

        // The add-in calls the synchronous operations only.
        public Task SetDatabaseConnectionStringAsync(string strDBServer, string strDB, string strUser, string strPwd, bool useAD) => throw new NotSupportedException();
        public Task<bool> DoesUserExistAsync(string userName, bool useAD) => throw new NotSupportedException();
        public Task<bool> IsModelProtectedAsync(string strWatermark, bool useAD) => throw new NotSupportedException();
        public Task<bool> IsColumnCalculatedAsync(int tableId, string columnName, bool useAD) => throw new NotSupportedException();
        public Task<bool> PasswordIsCorrectAsync(string userName, string strPass) => throw new NotSupportedException();
        public Task<bool> WorkbookWatermarkIsValidAsync(string strWatermark, bool useAD) => throw new NotSupportedException();
        public Task<AccessibleObject[]> GetUserAccessAsync(string userName, string wbWatermark, bool useAD) => throw new NotSupportedException();
        public Task<Language[]> GetTranslatedLanguagesAsync(bool useAD) => throw new NotSupportedException();
        public Task<TranslationData[]> GetTranslationDataAsync(string Language, bool useAD) => throw new NotSupportedException();
        public Task AddLoginHistoryRecordAsync(string userName, bool useAD) => throw new NotSupportedException();
        public Task<ModelTableAndSheetInfo[]> GetSheetsAndTablesAsync(string wbWatermark, bool useAD) => throw new NotSupportedException();
        public Task<ModelData> GetDataFromSelectStatementAsync(string sqlStatement, int minorId, bool useAD) => throw new NotSupportedException();
        public Task<string> GetSQLtableColumnTypeAsync(string schemaName, string tableName, string columnName, bool useAD) => throw new NotSupportedException();
        public Task<int> GetNextAvailableMinorIdAsync(bool useAD) => throw new NotSupportedException();
        public Task<string> GetSQLparamsDefAsync(string[] paramNames, string schemaName, string tableName, bool useAD) => throw new NotSupportedException();
        public Task InsertSingleLineInSQLTableAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD) => throw new NotSupportedException();
        public Task InsertEntireDataTableInSQLAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, DataTable excelDataTable, bool useAD) => throw new NotSupportedException();
        public Task InsertMinorVersionAsync(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD) => throw new NotSupportedException();
        public Task<bool> MinorIsSubmittedAsync(int minorId, bool useAD) => throw new NotSupportedException();
        public Task<bool> MinorIsHigherAsync(int minorId, bool useAD) => throw new NotSupportedException();
        public Task<string> GetActiveModelDescAsync(string wbWatermark, bool useAD) => throw new NotSupportedException();
        public Task<string> GetLatestTemplateVersionAsync(string wbWatermark, bool useAD) => throw new NotSupportedException();
        public Task<DataCollectionInterface.LatestExcelTemplate> GetLatestExcelTemplateAsync(string wbWatermark, bool useAD) => throw new NotSupportedException();
    }
}
