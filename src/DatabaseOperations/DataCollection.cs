/*
 * Wraps the program's database calls to SQL Server in static methods that share one connection
 * string. SetDatabaseConnectionString fills strConnectionString, and each query method afterwards
 * opens, uses and disposes its own SqlConnection built from it. TestConnection and Disconnect
 * instead manage the single open connection kept in sqlConnection. Lookups read models keyed by a
 * workbook watermark, their sheets and tables, translations, user access and minor versions, while
 * sp_executesql helpers run SQL text supplied by the caller with a minor version id bound as a
 * parameter. Most methods log errors through EventLogs and return a default such as false, an
 * empty string, -1 or an empty collection; SqlBulkSave and InsertMinorVersion log and rethrow
 * instead.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Linq;
using Normevia.DatabaseOperations;
namespace Normevia.DatabaseOperations
{
    /// <summary>
    /// All members are static, so the class holds no per-instance state; the connection string and
    /// the open connection are process-wide fields that every caller reads and can overwrite.
    /// </summary>
    class DataCollection
    {
        #region variables
        // password hashing parameter constants
        public const int SALT_BYTE_SIZE = 24;

        // password hashing parameter constants
        public const int HASH_BYTE_SIZE = 24;
        /// <summary>
        /// ValidatePassword takes the iteration count from the stored hash string, not from this
        /// constant, so changing it leaves the checking of existing hashes unaffected.
        /// </summary>
        public const int PBKDF2_ITERATIONS = 1000;
        /// <summary>
        /// Positions of the three colon-separated fields in a stored hash string: iteration count,
        /// Base64 salt and Base64 derived key. ValidatePassword indexes the Split result with
        /// these, so stored values have the form count:salt:key.
        /// </summary>
        public const int ITERATION_INDEX = 0;
        public const int SALT_INDEX = 1;
        public const int PBKDF2_INDEX = 2;

        /// <summary>
        /// Read by every query method below; it stays empty until SetDatabaseConnectionString runs,
        /// and while it is empty each Open call fails, so each method falls into its catch block
        /// and returns its default.
        /// </summary>
        public static string strConnectionString = "";
        /// <summary>
        /// Set by TestConnection after a successful test and closed by Disconnect; the query
        /// methods never use it and each opens its own connection from strConnectionString.
        /// </summary>
        public static SqlConnection sqlConnection;

        #endregion variables

        #region generic functions

        // Password hashing stuff
        private static byte[] PBKDF2(string password, byte[] salt, int iterations, int outputBytes)
        {
            // Built from a password and a salt with this constructor, Rfc2898DeriveBytes derives
            // with HMAC-SHA1; the initializer replaces its default iteration count with the value
            // parsed from the stored hash.
            var pbkdf2 = new Rfc2898DeriveBytes(password, salt)
            {
                IterationCount = iterations
            };
            // Asks for exactly outputBytes bytes. ValidatePassword sets this to the stored key's
            // length, so both arrays reach SlowEquals with the same length.
            return pbkdf2.GetBytes(outputBytes);
        }

        // Compares two byte arrays in length-constant time. This comparison
        // method is used so that password hashes cannot be extracted from
        // on-line systems using a timing attack and then attacked off-line.
        private static bool SlowEquals(byte[] a, byte[] b)
        {
            // Starting diff with the XOR of the two lengths means a length difference alone gives
            // false; each byte pair then ORs its XOR in, so one differing bit anywhere keeps diff
            // non-zero. Example: [1,2] against [1,3] gives 0, then 0 | 0, then 0 | 1, so diff is 1
            // and the result is false.
            uint diff = (uint)a.Length ^ (uint)b.Length;
            // The loop always runs to the end of the shorter array instead of stopping at the
            // first mismatch, so the work done does not depend on where the arrays differ.
            for (int i = 0; i < a.Length && i < b.Length; i++)
                diff |= (uint)a[i] ^ (uint)b[i];
            return diff == 0;
        }

        /// <summary>
        /// Returns true only when re-deriving a key from the given password, with the stored salt
        /// and iteration count, reproduces the stored key.
        /// </summary>
        public static bool ValidatePassword(string password, string correctHash)
        {
            // No stored hash means the password cannot match
            if (string.IsNullOrEmpty(correctHash))
                return false;

            // Extract the parameters from the hash
            char[] delimiter = { ':' };
            // A string with fewer than three fields makes the index reads below throw
            // IndexOutOfRangeException, and a non-numeric count or invalid Base64 throws
            // FormatException. None of these is caught here, so they reach the caller, for example
            // PasswordIsCorrect.
            string[] split = correctHash.Split(delimiter);
            int iterations = Int32.Parse(split[ITERATION_INDEX]);
            byte[] salt = Convert.FromBase64String(split[SALT_INDEX]);
            byte[] hash = Convert.FromBase64String(split[PBKDF2_INDEX]);

            // Deriving hash.Length bytes keeps testHash the same length as the stored key, so
            // SlowEquals decides on content alone.
            byte[] testHash = PBKDF2(password, salt, iterations, hash.Length);
            return SlowEquals(hash, testHash);
        }

        /// <summary>
        /// Returns a new array with the requested row count and the same column count, keeping the
        /// existing cells.
        /// </summary>
        protected static T[,] ResizeArray<T>(T[,] original, int rows)
        {
            var newArray = new T[rows, original.GetLength(1)];
            // Array.Copy treats both arrays as flat in row-major order; because the column count
            // is unchanged, each element lands in the same row and column. Example: a 2x3 array
            // has Length 6, so its six cells fill rows 0 and 1 of a new 3x3 array and row 2 keeps
            // default values. A rows value below the current row count makes the copy throw
            // ArgumentException because the target is too short.
            Array.Copy(original, newArray, original.Length);

            return newArray;
        }

        /// <summary>
        /// Only the exact text ADTrustedDomain selects Windows integrated security and ignores
        /// strUser and strPwd; any other value, null included, builds SQL Server login credentials
        /// from them. SqlConnectionStringBuilder quotes the values, so characters such as
        /// semicolons in a password do not split the string.
        /// </summary>
        public static void SetDatabaseConnectionString(string strDBServer, string strDB, string strUser, string strPwd, string authenticationType)
        {
            if (authenticationType == "ADTrustedDomain")
            {
                strConnectionString = new SqlConnectionStringBuilder { DataSource = strDBServer, InitialCatalog = strDB, IntegratedSecurity = true }.ConnectionString;
            }
            else
            {
                strConnectionString = new SqlConnectionStringBuilder { DataSource = strDBServer, InitialCatalog = strDB, UserID = strUser, Password = strPwd }.ConnectionString;
            }
        }

        /// <summary>
        /// Builds the same connection string as SetDatabaseConnectionString, but into a local
        /// variable that hides the static field, so a successful test leaves strConnectionString
        /// unchanged and callers have to set it separately.
        /// </summary>
        public static bool TestConnection(string strDBServer, string strDB, string strUser, string strPwd, string authenticationType, out string ErrorMessage)
        {
            string strConnectionString = "";
            if (authenticationType == "ADTrustedDomain")
            {
                strConnectionString = new SqlConnectionStringBuilder { DataSource = strDBServer, InitialCatalog = strDB, IntegratedSecurity = true }.ConnectionString;
            }
            else
            {
                strConnectionString = new SqlConnectionStringBuilder { DataSource = strDBServer, InitialCatalog = strDB, UserID = strUser, Password = strPwd }.ConnectionString;
            }
            // Only SqlException is caught below; an error from building the string, or any other
            // exception type thrown by Open, reaches the caller without ErrorMessage being set.
            SqlConnection connection = new SqlConnection(strConnectionString);
            try
            {
                // On success the connection stays open and is stored in sqlConnection for
                // Disconnect to close later; it is not disposed here.
                connection.Open();

                //Set the global sqlConnection
                sqlConnection = connection;

                ErrorMessage = "";

                return true;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // After a failed open the shared field is cleared, so a later Disconnect finds
                // null and only reports success.
                sqlConnection = null;
                ErrorMessage = e.Message;

                // The same message goes to the out parameter for the caller and to the event log.
                EventLogs.WriteEvent("Error in test connection : " + e.Message, "Error");

                return false;
            }
        }

        /// <summary>
        /// Closes the connection kept by TestConnection if there is one and returns true, also when
        /// there was nothing to close; the field keeps its reference to the now closed connection.
        /// </summary>
        public static bool Disconnect(out string ErrorMessage)
        {
            try
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                }
                ErrorMessage = "";
                return true;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                ErrorMessage = e.Message;

                return false;
            }
        }

        /// <summary>
        /// Reads version, release date and change notes for the model with this watermark; with no
        /// match or any error, the returned object keeps its default property values.
        /// </summary>
        public static DataCollectionInterface.LatestExcelTemplate GetLatestExcelTemplate(string wbWatermark)
        {
            DataCollectionInterface.LatestExcelTemplate latestExcelTemplate = new DataCollectionInterface.LatestExcelTemplate();


            // The watermark is bound as a parameter rather than pasted into the text, so its
            // content never becomes part of the SQL.
            string strSqlCommand = @"select [LatestVersion], [LatestReleaseDate], [WhatsNew] FROM [Conf].[Models] where [ModelWatermark] = @ModelWatermark;";

            try
            {
                // As in every lookup below, a fresh connection is opened from strConnectionString
                // and the using blocks dispose the command and the connection on exit, so nothing
                // stays open between calls.
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@ModelWatermark", System.Data.SqlDbType.NVarChar, 120);
                    param1.Value = wbWatermark;

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // When nothing matches, HasRows is false and the object stays unfilled. If
                        // several rows match, each pass overwrites the properties, so the last row
                        // read wins.
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {
                                latestExcelTemplate.Version = reader.GetString(0);
                                // Builds day.month.year with two-digit day and month from the dd
                                // and MM formats, but the year from Year.ToString, so day 5 of
                                // month 3 starts 05.03 followed by the year. A NULL in any of the
                                // three columns makes its Get call throw; the catch below logs it
                                // and the partly filled object is still returned.
                                latestExcelTemplate.ReleaseDate = reader.GetDateTime(1).ToString("dd") + "." + reader.GetDateTime(1).ToString("MM") + "." + reader.GetDateTime(1).Year.ToString();
                                latestExcelTemplate.WhatsNew = reader.GetString(2);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not get info about latest released Excel template : " + e.Message, "Error");
            }

            return latestExcelTemplate;
        }

        /// <summary>
        /// Returns the LatestVersion text for the watermark, or an empty string when no row
        /// matches, the value is NULL or the query fails.
        /// </summary>
        public static string GetLatestTemplateVersion(string wbWatermark)
        {
            string strLatestTemplateVersion;
            string strSqlCommand = @"select [LatestVersion] FROM [Conf].[Models] where [ModelWatermark] = @watermark;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@watermark", System.Data.SqlDbType.NVarChar, 120);
                    param1.Value = wbWatermark;

                    connection.Open();

                    // ExecuteScalar returns null when no row comes back and DBNull.Value when the
                    // first column is NULL; both map to an empty string.
                    object result = command.ExecuteScalar();
                    if (result != null && result != DBNull.Value)
                        strLatestTemplateVersion = result.ToString();
                    else
                        strLatestTemplateVersion = "";
                }
            }
            catch (System.Exception e)
            {
                strLatestTemplateVersion = "";
                EventLogs.WriteEvent("Could not get latest released Excel template's build and version number : " + e.Message, "Error");
            }

            return strLatestTemplateVersion;
        }

        /// <summary>
        /// Lists translation id and text pairs for the named language. The WHERE filter on
        /// l.[Language] drops rows the outer join left without a language, so the join acts as an
        /// inner join.
        /// </summary>
        public static List<DataCollectionInterface.TranslationData> GetTranslationData(string Language)
        {
            List<DataCollectionInterface.TranslationData> translationData = new List<DataCollectionInterface.TranslationData>();


            string strSqlCommand = @"SELECT t.[TranslationId],
       t.[Translation]
FROM [Conf].[LanguageTranslation] t
left outer join [Conf].[Languages] l
on l.LanguageId=t.LanguageId
where l.[Language] = @Language";


            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@Language", System.Data.SqlDbType.NVarChar, 255);
                    param1.Value = Language;

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {
                                // GetInt32 and GetString throw on NULL. The exception leaves the
                                // loop and is logged below, and the rows already added are still
                                // returned.
                                translationData.Add(new DataCollectionInterface.TranslationData()
                                {
                                    TranslationId = reader.GetInt32(0),
                                    Translation = reader.GetString(1)
                                });
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not get Translation Data : " + e.Message, "Error");
            }

            return translationData;
        }

        /// <summary>
        /// True when at least one Conf.Models row has this watermark, because SELECT 1 gives a
        /// non-null scalar only then; a failed query also gives false.
        /// </summary>
        public static bool WorkbookWatermarkIsValid(string strWatermark)
        {
            bool strWatermarkIsValid;
            string strSqlCommand = @"SELECT 1 FROM [Conf].[Models] where [ModelWatermark] = @Watermark";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@Watermark", System.Data.SqlDbType.NVarChar, 120);
                    param1.Value = strWatermark;

                    connection.Open();
                    if (command.ExecuteScalar() != null)
                    {
                        strWatermarkIsValid = true;
                    }
                    else
                    {
                        strWatermarkIsValid = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                strWatermarkIsValid = false;
                EventLogs.WriteEvent("Could not check whether Excel template's Watermark is valid : " + e.Message, "Error");
            }

            return strWatermarkIsValid;
        }

        public static bool DoesUserExist(string userName, bool useAD)
        {
            bool exists = false;
            // The CASE compares the name with UserADLogin when @useAD is 1 and with UserLogin
            // otherwise, so one statement serves both login types.
            string strSqlCommand = @"SELECT 1 FROM [Security].[Users] where case when @useAD=1 then [UserADLogin] else [UserLogin] end = @UserName";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    // Declared as NVarChar of size 20; SqlParameter sends at most Size characters,
                    // so a longer name is cut to its first 20 before the comparison. The other
                    // Users lookups here use the same limit.
                    SqlParameter param1 = command.Parameters.Add("@UserName", System.Data.SqlDbType.NVarChar, 20);
                    param1.Value = userName;

                    SqlParameter param2 = command.Parameters.Add("@useAD", System.Data.SqlDbType.Bit);
                    param2.Value = useAD;


                    connection.Open();
                    if (command.ExecuteScalar() != null)
                    {
                        exists = true;
                    }
                    else
                    {
                        exists = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                // exists keeps its initial false, so a failed query reports the user as missing.
                EventLogs.WriteEvent("Could not check if User exists in Normevia Database : " + e.Message, "Error");
            }

            return exists;
        }

        /// <summary>
        /// Returns one entry per minor version of the watermark's model that the user may access,
        /// ordered by model, segment, major number and minor number.
        /// </summary>
        public static List<DataCollectionInterface.AccessibleObject> GetUserAccess(string userName, string wbWatermark, bool useAD)
        {
            List<DataCollectionInterface.AccessibleObject> accessibleObjects = new List<DataCollectionInterface.AccessibleObject>();
			
			// The segment join keeps only enabled segments, with a NULL IsEnabled counting as
			// enabled. Rows without such a segment get NULL user columns from the later outer
			// joins and fail the login test in WHERE, so only segments granted through
			// Security.UserAccess remain. CurrentMinorVersionSummary reads minor number,
			// dd.MM.yyyy, HH:mm from style 108 cut to five characters, then the user. With the
			// default NULL concatenation setting, BasedOnVersion is NULL when BasedOnMinorId finds
			// no earlier version.
			string strSqlCommand = @"SELECT mdl.ModelId,
        mdl.ModelName,
        seg.SegmentId,
        seg.SegmentName,
        vmaj.MajorId [MajorVersionId],
        vmaj.MajorVersionNumber,
        vmaj.Description MajorVersionDescription,
        vmin.MinorId MinorVersionId,
        vmin.MinorVersionNumber,
		vmin.Comment MinorVersionComment,
		upc.UserName [MinorVersionSavedBy],
        vmin.PublishDate [MinorVersionSavedAt],
        cast(vmin.MinorVersionNumber as nvarchar(7)) + ' - ' + right('0' + cast(day(vmin.PublishDate) as nvarchar(2)), 2) + '.' + right('0' + cast(month(vmin.PublishDate) as nvarchar(2)), 2) +'.' + cast(year(vmin.PublishDate) as nvarchar(4)) + ' ' + convert(char(5), vmin.PublishDate, 108) + ' by ' + upc.[UserName] [CurrentMinorVersionSummary],
        cast(prevmin.MinorVersionNumber as nvarchar(255)) + ' (' + right('0' + cast(day(prevmin.PublishDate) as nvarchar(2)), 2) + '.' + right('0' + cast(month(prevmin.PublishDate) as nvarchar(2)), 2) +'.' + cast(year(prevmin.PublishDate) as nvarchar(4)) + ' ' + right('0' + cast(datepart(hour, prevmin.PublishDate) as nvarchar(2)), 2) + ':' + right('0' + cast(datepart(MINUTE, prevmin.PublishDate) as nvarchar(2)), 2) + ':' + right('0' + cast(datepart(SECOND, prevmin.PublishDate) as nvarchar(2)), 2) + ', ' + cast(upp.[UserName] as nvarchar(255)) + ')'[BasedOnVersion]
	FROM[Conf].[ModelGroups] mgp
	left outer join [Conf].[Models] mdl
	on mgp.ModelGroupId=mdl.ModelGroupId
	left outer join [Conf].[VersionMajor] vmaj
	on mgp.ModelGroupId=vmaj.ModelGroupId
	left outer join [Conf].[VersionMinor] vmin
	on mdl.ModelId = vmin.ModelId
	and vmin.MajorId = vmaj.MajorId
	left outer join [Security].[Users] upc
	on vmin.PublishedByUserId = upc.UserId
	left outer join [Conf].[Segments] seg
	on vmin.SegmentId = seg.SegmentId
	and isnull(seg.IsEnabled,1) = 1
	left outer join [Security].[UserAccess] uacc
	on seg.SegmentId = uacc.SegmentId
	left outer join [Security].[Users] u 
	on uacc.UserId = u.UserId
	left outer join [Conf].[VersionMinor] prevmin
	on vmin.BasedOnMinorId=prevmin.MinorId
	left outer join [Security].[Users] upp
	on upp.[UserId]=prevmin.[PublishedByUserId]
    WHERE mdl.ModelWatermark = @ModelWatermark and case when @UseAD = 1 then u.[UserADLogin] else u.[UserLogin] end = @UserLogin
    order by mdl.ModelName,seg.SegmentName,vmaj.MajorVersionNumber,vmin.MinorVersionNumber;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@UserLogin", System.Data.SqlDbType.NVarChar, 20);
                    param1.Value = userName;

                    SqlParameter param2 = command.Parameters.Add("@ModelWatermark", System.Data.SqlDbType.NVarChar, 120);
                    param2.Value = wbWatermark;

                    SqlParameter param3 = command.Parameters.Add("@UseAD", System.Data.SqlDbType.Bit);
                    param3.Value = useAD;


                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {

                                // BasedOnVersion is NULL for a version with no predecessor, so
                                // GetString would throw; this local catch turns that case into an
                                // empty string without ending the loop.
                                string basedOnVersion = "";
                                try
                                {
                                    basedOnVersion = reader.GetString(13);

                                }
                                catch
                                {
                                    basedOnVersion = "";
                                }

                                // Indexes follow the SELECT list from 0, ModelId, to 13,
                                // BasedOnVersion, so a change to the column list must be matched
                                // here. Unlike column 13, a NULL in any other column throws out of
                                // the loop into the outer catch, and the list returned then holds
                                // only the rows read before it.
                                accessibleObjects.Add(new DataCollectionInterface.AccessibleObject()
                                {
                                    ModelId = reader.GetInt32(0),
                                    ModelName = reader.GetString(1),
                                    SegmentId = reader.GetInt32(2),
                                    SegmentName = reader.GetString(3),
                                    SegmentMajorVersionId = reader.GetInt32(4),
                                    SegmentMajorVersionNr = reader.GetInt32(5),
                                    SegmentMajorVersionDescription = reader.GetString(6),
                                    SegmentMinorVersionId = reader.GetInt32(7),
                                    SegmentMinorVersionNr = reader.GetInt32(8),
                                    SegmentMinorVersionComment = reader.GetString(9),
                                    SegmentMinorVersionSavedBy = reader.GetString(10),
                                    SegmentMinorVersionSavedAt = reader.GetDateTime(11),
                                    SegmentMinorVersionSummary = reader.GetString(12),
                                    SegmentMinorVersionBasedOnVersion = basedOnVersion
                                });
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve Accessible Objects by User : " + e.Message, "Error");
            }

            return accessibleObjects;
        }

        public static void AddLoginHistoryRecord(string userName, bool useAD)
        {
            // Inserts one LoginHistory row stamped with the current UTC time for every user whose
            // chosen login column matches; the IF EXISTS guard turns an unknown name into a no-op.
            string strSqlCommand = @"if exists(select 1 from [Security].[Users] where case when @UseAD=1 then [UserADLogin] else [UserLogin] end = @UserName) begin INSERT INTO [Security].[LoginHistory]([UserId],[TimeStamp]) SELECT [UserId],getutcdate() from [Security].[Users] where case when @UseAD = 1 then [UserADLogin] else [UserLogin] end = @UserName; end";
            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@UserName", System.Data.SqlDbType.NVarChar, 20);
                    param1.Value = userName;

                    SqlParameter param2 = command.Parameters.Add("@UseAD", System.Data.SqlDbType.Bit);
                    param2.Value = useAD;


                    connection.Open();

                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                // Failures are logged and not rethrown, so a missing history row gives the caller
                // no signal.
                EventLogs.WriteEvent("Could not save Login History record to database : " + e.Message, "Error");
            }
        }

        /// <summary>
        /// Returns the sheet and table definitions linked to the watermark's model, sorted by sheet
        /// name. ISNULL turns missing command and hook texts into empty strings, so GetString does
        /// not meet NULL in those columns.
        /// </summary>
        public static List<DataCollectionInterface.ModelTableAndSheetInfo> GetSheetsAndTables(string wbWatermark)
        {
            List<DataCollectionInterface.ModelTableAndSheetInfo> modelTableAndSheets = new List<DataCollectionInterface.ModelTableAndSheetInfo>();

            string strSqlCommand = @"SELECT dt.[SheetName],
dt.[SelectCommand],
isnull(dt.[InsertCommand],'') [InsertCommand],
dt.[TableName],
convert(int, dt.TableId) as TableId,
dt.IsProtected,
dt.IsTable,
isnull(dt.BeforeGet,'') BeforeGet,
isnull(dt.AfterGet,'') AfterGet,
isnull(dt.BeforeSave,'') BeforeSave,
isnull(dt.AfterSave,'') AfterSave,
isnull(dt.BeforeClear,'') BeforeClear,
isnull(dt.AfterClear,'') AfterClear,
isnull(dt.RequiresUserIdentity,0) RequiresUserIdentity,
isnull(dt.AfterInsertCommand,'') AfterInsertCommand,
isnull(dt.BeforeSelectCommand,'') BeforeSelectCommand
FROM [Conf].[Models] m
left outer join [Conf].[ModelDataTables] mt
on m.[ModelId] = mt.[ModelId]
left outer join [Conf].[DataTables] dt
on dt.[TableId] = mt.[TableId]
where [ModelWatermark] = @ModelWatermark
order by dt.[SheetName] asc;";
            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@ModelWatermark", System.Data.SqlDbType.NVarChar, 120);
                    param1.Value = wbWatermark;

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {
                                // SheetName, SelectCommand, TableName, TableId, IsProtected and
                                // IsTable are not wrapped in ISNULL. A model with no linked tables
                                // still yields one row from the outer joins with NULL in these,
                                // GetString(0) then throws, and the catch logs it and returns an
                                // empty list. IsProtected and IsTable are read with GetInt32 and
                                // RequiresUserIdentity with GetBoolean, so the column types must
                                // suit those calls.
                                modelTableAndSheets.Add(new DataCollectionInterface.ModelTableAndSheetInfo()
                                {
                                    SheetName = reader.GetString(0),
                                    SelectCommand = reader.GetString(1),
                                    InsertCommand = reader.GetString(2),
                                    SQLtableName = reader.GetString(3),
                                    TableId = reader.GetInt32(4),
                                    IsProtected = reader.GetInt32(5),
                                    IsTable = reader.GetInt32(6),
                                    BeforeGet = reader.GetString(7),
                                    AfterGet = reader.GetString(8),
                                    BeforeSave = reader.GetString(9),
                                    AfterSave = reader.GetString(10),
                                    BeforeClear = reader.GetString(11),
                                    AfterClear = reader.GetString(12),
                                    RequiresUserIdentity = reader.GetBoolean(13),
                                    AfterInsertCommand = reader.GetString(14),
                                    BeforeSelectCommand = reader.GetString(15)
                                });
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve Excel template's Sheets and Tables : " + e.Message, "Error");
            }

            return modelTableAndSheets;
        }

        /// <summary>
        /// Returns the model's IsProtected value converted with Convert.ToBoolean, where any
        /// non-zero number reads as true; no matching row gives false.
        /// </summary>
        public static bool IsModelProtected(string strWatermark)
        {
            bool modelIsProtected;
            string strSqlCommand = @"select IsProtected from Conf.Models where ModelWatermark = @ModelWatermark";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@ModelWatermark", System.Data.SqlDbType.NVarChar, 64);
                    param1.Value = strWatermark;

                    connection.Open();

                    var result = command.ExecuteScalar();
                    // Only null is tested here. A NULL IsProtected arrives as DBNull.Value,
                    // Convert.ToBoolean throws InvalidCastException on it, and the catch turns
                    // that into false with a log entry.
                    if (result != null)
                    {
                        modelIsProtected = Convert.ToBoolean(result);

                    }
                    else
                    {
                        modelIsProtected = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                modelIsProtected = false;
                EventLogs.WriteEvent("Could not check whether Excel template's Model is Protected : " + e.Message, "Error");
            }

            return modelIsProtected;

        }

        public static DataTable ReportingDataTableFromSelectStatement(string sqlStatement, bool hasMinorId, string userLoginName, int minorId)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable("GetDataTable");

            string strSqlCommand;
            if (hasMinorId)
            {
                // The values after @ParamDefinition are matched by position to the names in the
                // definition string set below, so the two lists must stay in the same order. The
                // statement text may refer to @UserIdentity and, in this branch, @MinorId.
                strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@UserIdentity,@MinorId";
            }
            else
            {
                strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@UserIdentity;";
            }
            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    // NVarChar without a size lets the parameter size follow the value's length,
                    // so long statements are sent whole.
                    SqlParameter param1 = command.Parameters.Add("@SQLstring", System.Data.SqlDbType.NVarChar);
                    param1.Value = sqlStatement;

                    if (hasMinorId)
                    {
                        SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                        param2.Value = "@UserIdentity nvarchar(20),@MinorId int";
                    }
                    else
                    {
                        SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                        param2.Value = "@UserIdentity nvarchar(20)";
                    }

                    // Declared nvarchar(20) here and in the definition string, so the statement
                    // sees at most 20 characters of the login.
                    SqlParameter param3 = command.Parameters.Add("@UserIdentity", System.Data.SqlDbType.NVarChar, 20);
                    param3.Value = userLoginName;

                    if (hasMinorId)
                    {
                        SqlParameter param4 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                        param4.Value = minorId;
                    }

                    connection.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        // Fill uses the connection already opened above and leaves it for the
                        // using block to close. On any error the catch logs it and the table is
                        // still returned, so callers get a table, not an exception.
                        adapter.Fill(dataTable);
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve Reporting DataTable from SQL SelectCommand : " + e.Message, "Error");
            }

            return dataTable;
        }

        public static DataTable DataTableFromSelectStatement(string sqlStatement, int minorId)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable("GetDataTable");

            string strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@MinorId;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@SQLstring", System.Data.SqlDbType.NVarChar);
                    param1.Value = sqlStatement;

                    SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                    param2.Value = "@MinorId int";

                    SqlParameter param3 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                    param3.Value = minorId;


                    connection.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(dataTable);
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve Standard DataTable from SQL SelectCommand : " + e.Message, "Error");
            }

            return dataTable;
        }

        /// <summary>
        /// Reads the caller's statement into a two-dimensional object array, one array row per
        /// result row, with the column count taken from HelpClass.NumberOfColumnsFromStatement
        /// rather than from the reader.
        /// </summary>
        public static object[,] ArrayFromSelectStatement(string sqlStatement, int minorId)
        {
            int numberOfColumns;
            numberOfColumns = HelpClass.NumberOfColumnsFromStatement(sqlStatement);

            // Starts with one row, so an empty result or an early failure still returns a 1 by
            // numberOfColumns array of nulls.
            object[,] arrayObject = new object[1, numberOfColumns];

            string strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@MinorId;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@SQLstring", System.Data.SqlDbType.NVarChar);
                    param1.Value = sqlStatement;

                    SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                    param2.Value = "@MinorId int";

                    SqlParameter param3 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                    param3.Value = minorId;

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            int counter = 0;

                            while (reader.Read())
                            {
                                counter++;

                                // Grows the array to counter rows before writing row counter - 1;
                                // for the first row counter is 1, so the size stays the same.
                                // Example: three result rows resize to 1, 2 and then 3 rows, each
                                // step copying every cell written so far.
                                arrayObject = ResizeArray<object>(arrayObject, counter);

                                // If the result has fewer columns than numberOfColumns, IsDBNull
                                // throws IndexOutOfRangeException, the outer catch logs it and the
                                // rows filled until then are returned; extra result columns are
                                // ignored.
                                for (int i = 0; i < numberOfColumns; i++)
                                {
                                    // NULL cells are skipped and stay null in the array.
                                    if (!reader.IsDBNull(i))
                                    {
                                        arrayObject[counter - 1, i] = reader.GetValue(i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve 2D Object Array from SQL SelectCommand : " + e.Message, "Error");
            }

            return arrayObject;
        }


        /// <summary>
        /// True when the table has a column with this name flagged IsCalculated = 1; a missing
        /// column or an error gives false.
        /// </summary>
        public static bool IsColumnCalculated(int tableId, string columnName)
        {
            bool columnIsCalculated;
            string strSqlCommand = @"select 1 from Conf.DataColumns where TableId = @TableId and ColumnName = @ColumnName and IsCalculated = 1";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@TableId", System.Data.SqlDbType.Int);
                    param1.Value = tableId;

                    // The parameter is declared with size 36, so a longer column name is cut to 36
                    // characters before the comparison.
                    SqlParameter param2 = command.Parameters.Add("@ColumnName", System.Data.SqlDbType.NVarChar, 36);
                    param2.Value = columnName;


                    connection.Open();

                    object result = command.ExecuteScalar();

                    if (result != null)
                    {
                        columnIsCalculated = true;

                    }
                    else
                    {
                        columnIsCalculated = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                columnIsCalculated = false;
                EventLogs.WriteEvent("Could not check whether DataTable's Column is Calculated : " + e.Message, "Error");
            }

            return columnIsCalculated;
        }

        /// <summary>
        /// The Submitted value itself is not inspected: any non-NULL value counts as submitted,
        /// while a missing row, a NULL or a failed query gives false.
        /// </summary>
        public static bool MinorIsSubmitted(int minorId)
        {
            bool isSubmitted;

            string strSqlCommand = "SELECT [Submitted] FROM [Conf].[VersionMinor] where [MinorId] = @MinorId";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                    param1.Value = minorId;

                    connection.Open();

                    object result = command.ExecuteScalar();

                    if (result != null && result != DBNull.Value)
                    {
                        isSubmitted = true;

                    }
                    else
                    {
                        isSubmitted = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                isSubmitted = false;
                EventLogs.WriteEvent("Could not check wheter Minor Version is Submitted : " + e.Message, "Error");
            }
            return isSubmitted;
        }

        /// <summary>
        /// Finds the user by UserLogin only, never UserADLogin, then checks strPass against the
        /// stored hash with ValidatePassword.
        /// </summary>
        public static bool PasswordIsCorrect(string userName, string strPass)
        {
            string HashedPassword = "";
            string strSqlCommand = @"SELECT [HashedPassword] FROM [Security].[Users] where [UserLogin] = @UserName";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@UserName", System.Data.SqlDbType.NVarChar, 20);
                    param1.Value = userName;

                    connection.Open();

                    var result = command.ExecuteScalar();

                    // No user, a NULL hash and a query error all leave an empty string, for which
                    // ValidatePassword returns false without parsing.
                    if (result != null && result != DBNull.Value)
                    {
                        HashedPassword = result.ToString();

                    }
                    else
                    {
                        HashedPassword = "";
                    }
                }
            }
            catch (System.Exception e)
            {
                HashedPassword = "";
                EventLogs.WriteEvent("Could not check whether Normevia Password is correct : " + e.Message, "Error");
            }

            // ValidatePassword runs outside the try block, so a malformed stored hash throws to
            // the caller instead of being logged.
            return ValidatePassword(strPass, HashedPassword);
        }

        /// <summary>
        /// Returns the model description for the watermark, or an empty string when nothing matches
        /// or the query fails.
        /// </summary>
        public static string GetActiveModelDesc(string wbWatermark)
        {
            string strModelDescription;
            string strSqlCommand = "SELECT [ModelDescription] from [Conf].[Models] where [ModelWatermark] = @ModelWatermark";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@ModelWatermark", System.Data.SqlDbType.NVarChar, 120);
                    param1.Value = wbWatermark;

                    connection.Open();

                    var result = command.ExecuteScalar();

                    // A NULL description arrives as DBNull.Value, whose ToString gives an empty
                    // string, so that case also returns empty.
                    if (result != null)
                    {
                        strModelDescription = result.ToString();

                    }
                    else
                    {
                        strModelDescription = "";
                    }
                }
            }
            catch (System.Exception e)
            {
                strModelDescription = "";
                EventLogs.WriteEvent("Could not retrieve Active Normevia Model's Description : " + e.Message, "Error");
            }

            return strModelDescription;
        }

        /// <summary>
        /// Lists language names in alphabetical order, leaving out the row with LanguageId 1;
        /// errors give an empty or partial list.
        /// </summary>
        public static List<DataCollectionInterface.Language> GetTranslatedLanguages()
        {
            List<DataCollectionInterface.Language> Languages = new List<DataCollectionInterface.Language>();
            string strSqlCommand = @"select [Language] FROM [Conf].[Languages] where LanguageId<>1 order by [Language]";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {
                                Languages.Add(new DataCollectionInterface.Language() { Name = reader.GetString(0) });
                            }
                        }
                    }
                }
            }
            catch(System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve list of available Translated Languages : " + e.Message, "Error");
            }

            return Languages;
        }

        /// <summary>
        /// Returns the names of the table's columns flagged IsCalculated = 1. The query has no
        /// ORDER BY, so the order is whatever the server returns; an unknown id or an error gives
        /// an empty list.
        /// </summary>
        public static List<string> CalculatedColumnNames(int tableId)
        {
            List<string> ColumnNamesList = new List<string>();

            string strSqlCommand = "SELECT [ColumnName] FROM [Conf].[DataColumns] where TableId = @TableId and IsCalculated = 1";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@TableId", System.Data.SqlDbType.Int);
                    param1.Value = tableId;

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows && reader != null)
                        {
                            while (reader.Read())
                            {
                                ColumnNamesList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not retrieve list of Calcuated Columns for DataTable with Id = " + tableId.ToString() + " : " + e.Message, "Error");
            }

            return ColumnNamesList;
        }

        /// <summary>
        /// True when some row in Conf.VersionMinor names this minor id in BasedOnMinorId, that is,
        /// another version was already based on it; errors report false.
        /// </summary>
        public static bool MinorIsHigher(int minorId)
        {
            bool minorIsHigher;

            string strSqlCommand = "select 1 from Conf.VersionMinor where BasedOnMinorId = @MinorId";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                    param1.Value = minorId;

                    connection.Open();

                    object result = command.ExecuteScalar();

                    if (result != null)
                    {
                        minorIsHigher = true;
                    }
                    else
                    {
                        minorIsHigher = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                minorIsHigher = false;

                EventLogs.WriteEvent("Could not check whether a higher Minor Version already exists : " + e.Message, "Error");
            }
            return minorIsHigher;
        }

        /// <summary>
        /// Computes the next MinorId as IDENT_CURRENT of Conf.VersionMinor plus one, read at call
        /// time and not reserved. Example: a last issued identity of 41 gives 42. Returns -1 on
        /// failure.
        /// </summary>
        public static int GetNextAvailableMinorId()
        {
            int newMinorId;

            string strSqlCommand = "SELECT IDENT_CURRENT('[Conf].[VersionMinor]') + 1";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {


                    connection.Open();

                    object result = command.ExecuteScalar();

                    // IDENT_CURRENT returns NULL when the table cannot be resolved. That arrives
                    // as DBNull.Value, which Convert.ToInt32 rejects with InvalidCastException, so
                    // the catch returns -1 for it as well.
                    if (result != null)
                    {
                        newMinorId = Convert.ToInt32(result);
                    }
                    else
                    {
                        newMinorId = -1;
                    }
                }
            }
            catch (System.Exception e)
            {
                newMinorId = -1;

                EventLogs.WriteEvent("Could not get the next available MinorId number : " + e.Message, "Error");
            }
            return newMinorId;
        }


        /// <summary>
        /// Copies every row of dt into sqlTableName with SqlBulkCopy over a connection of its own.
        /// </summary>
        public static void SqlBulkSave(DataTable dt, string sqlTableName)
        {

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                {
                    connection.Open();

                    using (SqlBulkCopy bulkcopy = new SqlBulkCopy(connection))
                    {
                        // The column names in the DataTable and the DataBase should be the same.
                        // so iterate though the Table and map the column names.
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            // Because mapping is by name, a dt column with no same-named target
                            // column makes WriteToServer throw, while target columns absent from
                            // dt receive their defaults or NULL.
                            bulkcopy.ColumnMappings.Add(dt.Columns[i].ColumnName, dt.Columns[i].ColumnName);
                        }
                        bulkcopy.DestinationTableName = sqlTableName;
                        // WriteToServer runs without a transaction on this connection. If it fails
                        // partway, rows already sent may stay in the table. The error is logged
                        // and passed on to the caller.
                        bulkcopy.WriteToServer(dt);
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not save Excel data to the SQL database (SqlBulkSave) : " + e.Message, "Error");
                throw;
            }
        }

        /// <summary>
        /// Adds one row to Conf.VersionMinor for the model, major version and segment, published at
        /// the current UTC time by the user found through the login column that useAD selects.
        /// </summary>
        public static void InsertMinorVersion(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD)
        {
            // The next number is MAX + 1 over the same model, major version and segment. The BEGIN
            // TRY/CATCH rolls back and raises the error again, so a failed insert is logged and
            // passed on to the caller.
            string strSqlCommand = @"
SET NOCOUNT ON;
declare @PublishDate datetime,@MinorVersionNr int,@PublishedByUserSk int;
BEGIN TRY 
BEGIN TRANSACTION 
set @PublishDate = getutcdate(); 
select @PublishedByUserSk = UserId from [Security].[Users] where  case when @UseAD = 1 then[UserADLogin] else [UserLogin] end = @PublishedByUserName;
select @MinorVersionNr = MAX([MinorVersionNumber]) + 1 FROM [Conf].[VersionMinor] WHERE ModelId = @ModelId and MajorId = @MajorId and SegmentId = @SegmentId;
INSERT INTO [Conf].[VersionMinor]([ModelId],[MajorId],[MinorVersionNumber],[PublishDate],[PublishedByUserId],[SegmentId],[BasedOnMinorId],[Comment])
VALUES(@ModelId, @MajorId, @MinorVersionNr, @PublishDate, @PublishedByUserSk, @SegmentId, @BasedOnMinorId, @Comment);
COMMIT TRAN END TRY 
BEGIN CATCH 
IF @@TRANCOUNT > 0 ROLLBACK TRAN; THROW; END CATCH
";

            // Example: existing numbers 1, 2 and 3 for the combination give 4. With no existing
            // row, MAX is NULL and so is @MinorVersionNr; with no matching user,
            // @PublishedByUserSk stays NULL. Either NULL goes into the INSERT as it is.
            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@ModelId", System.Data.SqlDbType.Int);
                    param1.Value = modelId;

                    SqlParameter param2 = command.Parameters.Add("@MajorId", System.Data.SqlDbType.Int);
                    param2.Value = majorId;

                    SqlParameter param3 = command.Parameters.Add("@PublishedByUserName", System.Data.SqlDbType.NVarChar, 20);
                    param3.Value = publishedByUserName;

                    SqlParameter param4 = command.Parameters.Add("@SegmentId", System.Data.SqlDbType.Int);
                    param4.Value = segmentId;

                    SqlParameter param5 = command.Parameters.Add("@BasedOnMinorId", System.Data.SqlDbType.Int);
                    param5.Value = basedOnMinorId;

                    // Declared nvarchar(300), so a longer comment is cut to 300 characters.
                    SqlParameter param6 = command.Parameters.Add("@Comment", System.Data.SqlDbType.NVarChar,300);
                    param6.Value = comment;

                    SqlParameter param7 = command.Parameters.Add("@UseAD", System.Data.SqlDbType.Bit);
                    param7.Value = useAD;

                    connection.Open();

                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                // Rethrows after logging so the caller sees a failed insert, unlike the lookups
                // above, which return defaults.
                EventLogs.WriteEvent("Could not insert new Minor Version in the Normevia SQL database : " + e.Message, "Error");
                throw;
            }
        }

        public static void AfterInsertStatement(string afterInsertSQL, int lastInsertedMinorId)
        {
            string strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@NewMinorId;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@SQLstring", System.Data.SqlDbType.NVarChar);
                    param1.Value = afterInsertSQL;

                    SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                    param2.Value = "@NewMinorId int";

                    SqlParameter param3 = command.Parameters.Add("@NewMinorId", System.Data.SqlDbType.Int);
                    param3.Value = lastInsertedMinorId;

                    connection.Open();

                    // ExecuteNonQuery discards any result set the statement returns.
                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not execute SQL AfterInsertStatement : " + e.Message, "Error");
            }
        }

        public static void BeforeSelectStatement(string beforeSelectSQL, int currentMinorId)
        {
            string strSqlCommand = @"exec sp_executesql @SQLstring,@ParamDefinition,@MinorId;";

            try
            {
                using (SqlConnection connection = new SqlConnection(strConnectionString))
                using (SqlCommand command = new SqlCommand(strSqlCommand, connection))
                {
                    SqlParameter param1 = command.Parameters.Add("@SQLstring", System.Data.SqlDbType.NVarChar);
                    param1.Value = beforeSelectSQL;

                    SqlParameter param2 = command.Parameters.Add("@ParamDefinition", System.Data.SqlDbType.NVarChar);
                    param2.Value = "@MinorId int";

                    SqlParameter param3 = command.Parameters.Add("@MinorId", System.Data.SqlDbType.Int);
                    param3.Value = currentMinorId;

                    connection.Open();

                    command.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                EventLogs.WriteEvent("Could not execute SQL BeforeSelectStatement : " + e.Message, "Error");
            }
        }
        #endregion generic functions
    }
}
