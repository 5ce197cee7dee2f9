/*
 * Every text is a settable property with an English default, so a property left unset keeps its
 * English text. The shown dialogs read these through NormeviaRibbon.usedLanguageTranslation in
 * their constructors, so a language change reaches a dialog only when a new one is created.
 */
namespace Normevia.Models
{
    /// <summary>
    /// The texts of the ribbon and its dialogs in the chosen language. Each starts as its English
    /// text, which is what the ribbon shows before translations are loaded.
    /// </summary>
    public class Translation
    {
        /// <summary>
        /// Used three times in the shown dialogs: as the title of both the Login and ADlogin forms,
        /// and as the Login form's OK button text.
        /// </summary>
        public string Login { get; set; } = "Login";
        /// <summary>
        /// Title of the Logout confirmation dialog, whose label and buttons take ConfirmLogout, Yes
        /// and No.
        /// </summary>
        public string Logout { get; set; } = "Logout";
        public string Status { get; set; } = "Status";
        /// <summary>
        /// Some defaults end with a colon, or a colon and a space, as Segment and Major do here, so
        /// they can be put before a value as they are; the punctuation is part of the text.
        /// </summary>
        public string Segment { get; set; } = "Segment:";
        public string Major { get; set; } = "Major: ";
        public string Minor { get; set; } = "Minor:";
        public string Properties { get; set; } = "Properties";
        public string Selection { get; set; } = "Selection";
        public string Refresh { get; set; } = "Refresh";
        public string Get { get; set; } = "Get";
        public string Save { get; set; } = "Save";
        public string ClearWb { get; set; } = "Clear workbook";
        public string Configuration { get; set; } = "Configuration";
        public string Language { get; set; } = "Language: ";
        /// <summary>
        /// Username and Password label the two fields of the Login form.
        /// </summary>
        public string Username { get; set; } = "User name";
        public string Password { get; set; } = "Password";
        public string MajorVersion { get; set; } = "Major version";
        public string MinorVersion { get; set; } = "Minor version";
        public string Comment { get; set; } = "Comment";
        public string Model { get; set; } = "Model:";
        public string SavedBy { get; set; } = "Saved by";
        public string SavedAt { get; set; } = "Saved at";
        public string BasedOn { get; set; } = "Based on";
        public string Data { get; set; } = "Data";
        public string Connection { get; set; } = "Check connection";
        public string Authentication { get; set; } = "Authentication";
        public string Database { get; set; } = "Database";
        public string ConfirmLogout { get; set; } = "Do you really want to log out?";
        public string Yes { get; set; } = "Yes";
        public string No { get; set; } = "No";
        public string Config { get; set; } = "Config";
        /// <summary>
        /// Server and Port put a space before the colon, unlike Segment; that space is part of the
        /// shown text.
        /// </summary>
        public string Server { get; set; } = "Server :";
        public string Port { get; set; } = "Port :";
        /// <summary>
        /// LoginText1 to LoginText3 are the Login form's three failure messages, in the order of
        /// its checks: unknown user, wrong password, no access to the workbook's model.
        /// </summary>
        public string LoginText1 { get; set; } = "The user does not exist.";
        public string LoginText2 { get; set; } = "The password is not correct.";
        public string LoginText3 { get; set; } = "The user has no access to this model.";
        /// <summary>
        /// Despite its place among the messages, this is the text of the Login form's Cancel
        /// button.
        /// </summary>
        public string LoginText4 { get; set; } = "Cancel";
        /// <summary>
        /// The prompt the Login form shows in its info label before the first attempt.
        /// </summary>
        public string LoginText5 { get; set; } = "Please enter your user name and password.";
        public string ConfigText1 { get; set; } = "Settings";
        public string ConfigText2 { get; set; } = "Could not save the settings";
        public string SingleModeText1 { get; set; } = "Single mode";
        public string Sheet { get; set; } = "Sheet";
        public string RibbonText1 { get; set; } = "Logged in as";
        public string RibbonText2 { get; set; } = "Not logged in";
        public string RibbonText3 { get; set; } = "No data found";
        public string RibbonText4 { get; set; } = "Data loaded";
        public string RibbonText5 { get; set; } = "Data saved";
        public string Welcome { get; set; } = "Welcome";
        public string RibbonText6 { get; set; } = "There is no Normevia access for the user";
        public string RibbonText7 { get; set; } = "Please select a minor version";
        public string RibbonText8 { get; set; } = "This minor version has been submitted and cannot be saved again.";
        public string RibbonText9 { get; set; } = "Please enter a comment for the new minor version:";
        public string Getting { get; set; } = "Getting";
        public string Saving { get; set; } = "Saving";
        public string RibbonText10 { get; set; } = "Recording the new minor version";
        public string RibbonText11 { get; set; } = "Loading segments";
        public string RibbonText12 { get; set; } = "Loading major versions";
        public string RibbonText13 { get; set; } = "Loading minor versions";
        public string RibbonText14 { get; set; } = "Clearing the workbook";
        /// <summary>
        /// Worded as a yes-or-no question, so wherever it is shown it asks for a confirmation.
        /// </summary>
        public string HigherVersion { get; set; } = "A later minor version is already based on this one. Save anyway?";
        public string ConnectionType { get; set; } = "Connection Type :";
        public string DBServer { get; set; } = "DB Server :";
        public string Database2 { get; set; } = "Database :";
        public string DBUser { get; set; } = "DB User :";
        public string DBPwd { get; set; } = "DB Pwd :";
        public string InvalidModelError { get; set; } = "This workbook is not a valid Normevia template.";
        public string InvalidModelErrorTitle { get; set; } = "Invalid model";
        public string ConnectionErrorDesc { get; set; } = "The Normevia add-in could not be loaded.";
        public string ConnectionErrorTitle { get; set; } = "Connection error";
        public string NotConnected { get; set; } = "Not connected";
        public string UserNameIsntSet { get; set; } = "The user name is not set. Please log in again.";
        /// <summary>
        /// The property name is the English sentence run together; only the value is shown.
        /// </summary>
        public string Youneedtologinbeforetoaccessthisfunctionality { get; set; } = "You need to log in before you can use this function.";
    }
}
