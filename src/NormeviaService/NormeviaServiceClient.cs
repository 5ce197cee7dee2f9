namespace Normevia.NormeviaService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NormeviaServiceClient : System.ServiceModel.ClientBase<INormeviaService>, INormeviaService {

        public NormeviaServiceClient() {
        }

        public NormeviaServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public NormeviaServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public NormeviaServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public NormeviaServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public void SetDatabaseConnectionString(string strDBServer, string strDB, string strUser, string strPwd, bool useAD) {
            base.Channel.SetDatabaseConnectionString(strDBServer, strDB, strUser, strPwd, useAD);
        }

        public System.Threading.Tasks.Task SetDatabaseConnectionStringAsync(string strDBServer, string strDB, string strUser, string strPwd, bool useAD) {
            return base.Channel.SetDatabaseConnectionStringAsync(strDBServer, strDB, strUser, strPwd, useAD);
        }

        public bool DoesUserExist(string userName, bool useAD) {
            return base.Channel.DoesUserExist(userName, useAD);
        }

        public System.Threading.Tasks.Task<bool> DoesUserExistAsync(string userName, bool useAD) {
            return base.Channel.DoesUserExistAsync(userName, useAD);
        }

        public bool IsModelProtected(string strWatermark, bool useAD) {
            return base.Channel.IsModelProtected(strWatermark, useAD);
        }

        public System.Threading.Tasks.Task<bool> IsModelProtectedAsync(string strWatermark, bool useAD) {
            return base.Channel.IsModelProtectedAsync(strWatermark, useAD);
        }

        public bool IsColumnCalculated(int tableId, string columnName, bool useAD) {
            return base.Channel.IsColumnCalculated(tableId, columnName, useAD);
        }

        public System.Threading.Tasks.Task<bool> IsColumnCalculatedAsync(int tableId, string columnName, bool useAD) {
            return base.Channel.IsColumnCalculatedAsync(tableId, columnName, useAD);
        }

        public bool PasswordIsCorrect(string userName, string strPass) {
            return base.Channel.PasswordIsCorrect(userName, strPass);
        }

        public System.Threading.Tasks.Task<bool> PasswordIsCorrectAsync(string userName, string strPass) {
            return base.Channel.PasswordIsCorrectAsync(userName, strPass);
        }

        public bool WorkbookWatermarkIsValid(string strWatermark, bool useAD) {
            return base.Channel.WorkbookWatermarkIsValid(strWatermark, useAD);
        }

        public System.Threading.Tasks.Task<bool> WorkbookWatermarkIsValidAsync(string strWatermark, bool useAD) {
            return base.Channel.WorkbookWatermarkIsValidAsync(strWatermark, useAD);
        }

        public AccessibleObject[] GetUserAccess(string userName, string wbWatermark, bool useAD) {
            return base.Channel.GetUserAccess(userName, wbWatermark, useAD);
        }

        public System.Threading.Tasks.Task<AccessibleObject[]> GetUserAccessAsync(string userName, string wbWatermark, bool useAD) {
            return base.Channel.GetUserAccessAsync(userName, wbWatermark, useAD);
        }

        public Language[] GetTranslatedLanguages(bool useAD) {
            return base.Channel.GetTranslatedLanguages(useAD);
        }

        public System.Threading.Tasks.Task<Language[]> GetTranslatedLanguagesAsync(bool useAD) {
            return base.Channel.GetTranslatedLanguagesAsync(useAD);
        }

        public TranslationData[] GetTranslationData(string Language, bool useAD) {
            return base.Channel.GetTranslationData(Language, useAD);
        }

        public System.Threading.Tasks.Task<TranslationData[]> GetTranslationDataAsync(string Language, bool useAD) {
            return base.Channel.GetTranslationDataAsync(Language, useAD);
        }

        public void AddLoginHistoryRecord(string userName, bool useAD) {
            base.Channel.AddLoginHistoryRecord(userName, useAD);
        }

        public System.Threading.Tasks.Task AddLoginHistoryRecordAsync(string userName, bool useAD) {
            return base.Channel.AddLoginHistoryRecordAsync(userName, useAD);
        }

        public ModelTableAndSheetInfo[] GetSheetsAndTables(string wbWatermark, bool useAD) {
            return base.Channel.GetSheetsAndTables(wbWatermark, useAD);
        }

        public System.Threading.Tasks.Task<ModelTableAndSheetInfo[]> GetSheetsAndTablesAsync(string wbWatermark, bool useAD) {
            return base.Channel.GetSheetsAndTablesAsync(wbWatermark, useAD);
        }

        public ModelData GetDataFromSelectStatement(string sqlStatement, int minorId, bool useAD) {
            return base.Channel.GetDataFromSelectStatement(sqlStatement, minorId, useAD);
        }

        public System.Threading.Tasks.Task<ModelData> GetDataFromSelectStatementAsync(string sqlStatement, int minorId, bool useAD) {
            return base.Channel.GetDataFromSelectStatementAsync(sqlStatement, minorId, useAD);
        }

        public string GetSQLtableColumnType(string schemaName, string tableName, string columnName, bool useAD) {
            return base.Channel.GetSQLtableColumnType(schemaName, tableName, columnName, useAD);
        }

        public System.Threading.Tasks.Task<string> GetSQLtableColumnTypeAsync(string schemaName, string tableName, string columnName, bool useAD) {
            return base.Channel.GetSQLtableColumnTypeAsync(schemaName, tableName, columnName, useAD);
        }

        public int GetNextAvailableMinorId(bool useAD) {
            return base.Channel.GetNextAvailableMinorId(useAD);
        }

        public System.Threading.Tasks.Task<int> GetNextAvailableMinorIdAsync(bool useAD) {
            return base.Channel.GetNextAvailableMinorIdAsync(useAD);
        }

        public string GetSQLparamsDef(string[] paramNames, string schemaName, string tableName, bool useAD) {
            return base.Channel.GetSQLparamsDef(paramNames, schemaName, tableName, useAD);
        }

        public System.Threading.Tasks.Task<string> GetSQLparamsDefAsync(string[] paramNames, string schemaName, string tableName, bool useAD) {
            return base.Channel.GetSQLparamsDefAsync(paramNames, schemaName, tableName, useAD);
        }

        public void InsertSingleLineInSQLTable(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD) {
            base.Channel.InsertSingleLineInSQLTable(sqlStatement, minorId, schemaName, tableName, paramNames, excelColumnValues, useAD);
        }

        public System.Threading.Tasks.Task InsertSingleLineInSQLTableAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD) {
            return base.Channel.InsertSingleLineInSQLTableAsync(sqlStatement, minorId, schemaName, tableName, paramNames, excelColumnValues, useAD);
        }

        public void InsertEntireDataTableInSQL(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, System.Data.DataTable excelDataTable, bool useAD) {
            base.Channel.InsertEntireDataTableInSQL(sqlStatement, minorId, schemaName, tableName, paramNames, excelDataTable, useAD);
        }

        public System.Threading.Tasks.Task InsertEntireDataTableInSQLAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, System.Data.DataTable excelDataTable, bool useAD) {
            return base.Channel.InsertEntireDataTableInSQLAsync(sqlStatement, minorId, schemaName, tableName, paramNames, excelDataTable, useAD);
        }

        public void InsertMinorVersion(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD) {
            base.Channel.InsertMinorVersion(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, useAD);
        }

        public System.Threading.Tasks.Task InsertMinorVersionAsync(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD) {
            return base.Channel.InsertMinorVersionAsync(modelId, majorId, publishedByUserName, segmentId, basedOnMinorId, comment, useAD);
        }

        public bool MinorIsSubmitted(int minorId, bool useAD) {
            return base.Channel.MinorIsSubmitted(minorId, useAD);
        }

        public System.Threading.Tasks.Task<bool> MinorIsSubmittedAsync(int minorId, bool useAD) {
            return base.Channel.MinorIsSubmittedAsync(minorId, useAD);
        }

        public bool MinorIsHigher(int minorId, bool useAD) {
            return base.Channel.MinorIsHigher(minorId, useAD);
        }

        public System.Threading.Tasks.Task<bool> MinorIsHigherAsync(int minorId, bool useAD) {
            return base.Channel.MinorIsHigherAsync(minorId, useAD);
        }

        public string GetActiveModelDesc(string wbWatermark, bool useAD) {
            return base.Channel.GetActiveModelDesc(wbWatermark, useAD);
        }

        public System.Threading.Tasks.Task<string> GetActiveModelDescAsync(string wbWatermark, bool useAD) {
            return base.Channel.GetActiveModelDescAsync(wbWatermark, useAD);
        }

        public string GetLatestTemplateVersion(string wbWatermark, bool useAD) {
            return base.Channel.GetLatestTemplateVersion(wbWatermark, useAD);
        }

        public System.Threading.Tasks.Task<string> GetLatestTemplateVersionAsync(string wbWatermark, bool useAD) {
            return base.Channel.GetLatestTemplateVersionAsync(wbWatermark, useAD);
        }

        public Normevia.DatabaseOperations.DataCollectionInterface.LatestExcelTemplate GetLatestExcelTemplate(string wbWatermark, bool useAD) {
            return base.Channel.GetLatestExcelTemplate(wbWatermark, useAD);
        }

        public System.Threading.Tasks.Task<Normevia.DatabaseOperations.DataCollectionInterface.LatestExcelTemplate> GetLatestExcelTemplateAsync(string wbWatermark, bool useAD) {
            return base.Channel.GetLatestExcelTemplateAsync(wbWatermark, useAD);
        }
    }
}
