using System;
using System.ServiceModel;
using System.Security.Permissions;
using System.Threading.Tasks;
using Normevia.Models;
using System.CodeDom.Compiler;
using System.ServiceModel.Description;
using System.Data;

namespace Normevia.NormeviaService {
	[ServiceContractAttribute(ConfigurationName="NormeviaService.INormeviaService")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface INormeviaService
    {
        [OperationContract(Action = "http://tempuri.org/INormeviaService/SetDatabaseConnectionString", ReplyAction = "http://tempuri.org/INormeviaService/SetDatabaseConnectionStringResponse")]
        void SetDatabaseConnectionString(string strDBServer, string strDB, string strUser, string strPwd, bool useAD);

        [OperationContract(Action = "http://tempuri.org/INormeviaService/SetDatabaseConnectionString", ReplyAction = "http://tempuri.org/INormeviaService/SetDatabaseConnectionStringResponse")]
        System.Threading.Tasks.Task SetDatabaseConnectionStringAsync(string strDBServer, string strDB, string strUser, string strPwd, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/DoesUserExist", ReplyAction = "http://tempuri.org/INormeviaService/DoesUserExistResponse")]
        bool DoesUserExist(string userName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/DoesUserExist", ReplyAction = "http://tempuri.org/INormeviaService/DoesUserExistResponse")]
        System.Threading.Tasks.Task<bool> DoesUserExistAsync(string userName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/IsModelProtected", ReplyAction = "http://tempuri.org/INormeviaService/IsModelProtectedResponse")]
        bool IsModelProtected(string strWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/IsModelProtected", ReplyAction = "http://tempuri.org/INormeviaService/IsModelProtectedResponse")]
        System.Threading.Tasks.Task<bool> IsModelProtectedAsync(string strWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/IsColumnCalculated", ReplyAction = "http://tempuri.org/INormeviaService/IsColumnCalculatedResponse")]
        bool IsColumnCalculated(int tableId, string columnName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/IsColumnCalculated", ReplyAction = "http://tempuri.org/INormeviaService/IsColumnCalculatedResponse")]
        System.Threading.Tasks.Task<bool> IsColumnCalculatedAsync(int tableId, string columnName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/PasswordIsCorrect", ReplyAction = "http://tempuri.org/INormeviaService/PasswordIsCorrectResponse")]
        bool PasswordIsCorrect(string userName, string strPass);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/PasswordIsCorrect", ReplyAction = "http://tempuri.org/INormeviaService/PasswordIsCorrectResponse")]
        System.Threading.Tasks.Task<bool> PasswordIsCorrectAsync(string userName, string strPass);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/WorkbookWatermarkIsValid", ReplyAction = "http://tempuri.org/INormeviaService/WorkbookWatermarkIsValidResponse")]
        bool WorkbookWatermarkIsValid(string strWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/WorkbookWatermarkIsValid", ReplyAction = "http://tempuri.org/INormeviaService/WorkbookWatermarkIsValidResponse")]
        System.Threading.Tasks.Task<bool> WorkbookWatermarkIsValidAsync(string strWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetUserAccess", ReplyAction = "http://tempuri.org/INormeviaService/GetUserAccessResponse")]
        AccessibleObject[] GetUserAccess(string userName, string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetUserAccess", ReplyAction = "http://tempuri.org/INormeviaService/GetUserAccessResponse")]
        System.Threading.Tasks.Task<AccessibleObject[]> GetUserAccessAsync(string userName, string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetTranslatedLanguages", ReplyAction = "http://tempuri.org/INormeviaService/GetTranslatedLanguagesResponse")]
        Language[] GetTranslatedLanguages(bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetTranslatedLanguages", ReplyAction = "http://tempuri.org/INormeviaService/GetTranslatedLanguagesResponse")]
        System.Threading.Tasks.Task<Language[]> GetTranslatedLanguagesAsync(bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetTranslationData", ReplyAction = "http://tempuri.org/INormeviaService/GetTranslationDataResponse")]
        TranslationData[] GetTranslationData(string Language, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetTranslationData", ReplyAction = "http://tempuri.org/INormeviaService/GetTranslationDataResponse")]
        System.Threading.Tasks.Task<TranslationData[]> GetTranslationDataAsync(string Language, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/AddLoginHistoryRecord", ReplyAction = "http://tempuri.org/INormeviaService/AddLoginHistoryRecordResponse")]
        void AddLoginHistoryRecord(string userName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/AddLoginHistoryRecord", ReplyAction = "http://tempuri.org/INormeviaService/AddLoginHistoryRecordResponse")]
        System.Threading.Tasks.Task AddLoginHistoryRecordAsync(string userName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSheetsAndTables", ReplyAction = "http://tempuri.org/INormeviaService/GetSheetsAndTablesResponse")]
        ModelTableAndSheetInfo[] GetSheetsAndTables(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSheetsAndTables", ReplyAction = "http://tempuri.org/INormeviaService/GetSheetsAndTablesResponse")]
        System.Threading.Tasks.Task<ModelTableAndSheetInfo[]> GetSheetsAndTablesAsync(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetDataFromSelectStatement", ReplyAction = "http://tempuri.org/INormeviaService/GetDataFromSelectStatementResponse")]
        ModelData GetDataFromSelectStatement(string sqlStatement, int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetDataFromSelectStatement", ReplyAction = "http://tempuri.org/INormeviaService/GetDataFromSelectStatementResponse")]
        System.Threading.Tasks.Task<ModelData> GetDataFromSelectStatementAsync(string sqlStatement, int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSQLtableColumnType", ReplyAction = "http://tempuri.org/INormeviaService/GetSQLtableColumnTypeResponse")]
        string GetSQLtableColumnType(string schemaName, string tableName, string columnName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSQLtableColumnType", ReplyAction = "http://tempuri.org/INormeviaService/GetSQLtableColumnTypeResponse")]
        System.Threading.Tasks.Task<string> GetSQLtableColumnTypeAsync(string schemaName, string tableName, string columnName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetNextAvailableMinorId", ReplyAction = "http://tempuri.org/INormeviaService/GetNextAvailableMinorIdResponse")]
        int GetNextAvailableMinorId(bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetNextAvailableMinorId", ReplyAction = "http://tempuri.org/INormeviaService/GetNextAvailableMinorIdResponse")]
        System.Threading.Tasks.Task<int> GetNextAvailableMinorIdAsync(bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSQLparamsDef", ReplyAction = "http://tempuri.org/INormeviaService/GetSQLparamsDefResponse")]
        string GetSQLparamsDef(string[] paramNames, string schemaName, string tableName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetSQLparamsDef", ReplyAction = "http://tempuri.org/INormeviaService/GetSQLparamsDefResponse")]
        System.Threading.Tasks.Task<string> GetSQLparamsDefAsync(string[] paramNames, string schemaName, string tableName, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertSingleLineInSQLTable", ReplyAction = "http://tempuri.org/INormeviaService/InsertSingleLineInSQLTableResponse")]
        void InsertSingleLineInSQLTable(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertSingleLineInSQLTable", ReplyAction = "http://tempuri.org/INormeviaService/InsertSingleLineInSQLTableResponse")]
        System.Threading.Tasks.Task InsertSingleLineInSQLTableAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, string[] excelColumnValues, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertEntireDataTableInSQL", ReplyAction = "http://tempuri.org/INormeviaService/InsertEntireDataTableInSQLResponse")]
        void InsertEntireDataTableInSQL(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, System.Data.DataTable excelDataTable, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertEntireDataTableInSQL", ReplyAction = "http://tempuri.org/INormeviaService/InsertEntireDataTableInSQLResponse")]
        System.Threading.Tasks.Task InsertEntireDataTableInSQLAsync(string sqlStatement, int minorId, string schemaName, string tableName, string[] paramNames, System.Data.DataTable excelDataTable, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertMinorVersion", ReplyAction = "http://tempuri.org/INormeviaService/InsertMinorVersionResponse")]
        void InsertMinorVersion(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/InsertMinorVersion", ReplyAction = "http://tempuri.org/INormeviaService/InsertMinorVersionResponse")]
        System.Threading.Tasks.Task InsertMinorVersionAsync(int modelId, int majorId, string publishedByUserName, int segmentId, int basedOnMinorId, string comment, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/MinorIsSubmitted", ReplyAction = "http://tempuri.org/INormeviaService/MinorIsSubmittedResponse")]
        bool MinorIsSubmitted(int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/MinorIsSubmitted", ReplyAction = "http://tempuri.org/INormeviaService/MinorIsSubmittedResponse")]
        System.Threading.Tasks.Task<bool> MinorIsSubmittedAsync(int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/MinorIsHigher", ReplyAction = "http://tempuri.org/INormeviaService/MinorIsHigherResponse")]
        bool MinorIsHigher(int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/MinorIsHigher", ReplyAction = "http://tempuri.org/INormeviaService/MinorIsHigherResponse")]
        System.Threading.Tasks.Task<bool> MinorIsHigherAsync(int minorId, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetActiveModelDesc", ReplyAction = "http://tempuri.org/INormeviaService/GetActiveModelDescResponse")]
        string GetActiveModelDesc(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetActiveModelDesc", ReplyAction = "http://tempuri.org/INormeviaService/GetActiveModelDescResponse")]
        System.Threading.Tasks.Task<string> GetActiveModelDescAsync(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetLatestTemplateVersion", ReplyAction = "http://tempuri.org/INormeviaService/GetLatestTemplateVersionResponse")]
        string GetLatestTemplateVersion(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetLatestTemplateVersion", ReplyAction = "http://tempuri.org/INormeviaService/GetLatestTemplateVersionResponse")]
        System.Threading.Tasks.Task<string> GetLatestTemplateVersionAsync(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetLatestExcelTemplate", ReplyAction = "http://tempuri.org/INormeviaService/GetLatestExcelTemplateResponse")]
        Normevia.DatabaseOperations.DataCollectionInterface.LatestExcelTemplate GetLatestExcelTemplate(string wbWatermark, bool useAD);
        [OperationContract(Action = "http://tempuri.org/INormeviaService/GetLatestExcelTemplate", ReplyAction = "http://tempuri.org/INormeviaService/GetLatestExcelTemplateResponse")]
        System.Threading.Tasks.Task<Normevia.DatabaseOperations.DataCollectionInterface.LatestExcelTemplate> GetLatestExcelTemplateAsync(string wbWatermark, bool useAD);
    }
}
