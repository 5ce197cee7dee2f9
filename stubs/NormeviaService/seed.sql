-- Seed of the NormeviaService stand-in's SQLite database: the configuration tables that the
-- add-in's queries read, one planning model with its data tables, and a demo user
-- (user name demo, password normevia).
CREATE TABLE ModelGroups (ModelGroupId INTEGER PRIMARY KEY, ModelGroupName TEXT);
CREATE TABLE Models (ModelId INTEGER PRIMARY KEY, ModelGroupId INTEGER, ModelName TEXT, ModelDescription TEXT, ModelWatermark TEXT, IsProtected INTEGER, LatestVersion TEXT, LatestReleaseDate TEXT, WhatsNew TEXT);
CREATE TABLE VersionMajor (MajorId INTEGER PRIMARY KEY, ModelGroupId INTEGER, MajorVersionNumber INTEGER, Description TEXT);
CREATE TABLE VersionMinor (MinorId INTEGER PRIMARY KEY AUTOINCREMENT, ModelId INTEGER, MajorId INTEGER, MinorVersionNumber INTEGER, PublishDate TEXT, PublishedByUserId INTEGER, SegmentId INTEGER, BasedOnMinorId INTEGER, Comment TEXT, Submitted INTEGER);
CREATE TABLE Segments (SegmentId INTEGER PRIMARY KEY, SegmentName TEXT, IsEnabled INTEGER);
CREATE TABLE Users (UserId INTEGER PRIMARY KEY, UserName TEXT, UserLogin TEXT, UserADLogin TEXT, HashedPassword TEXT);
CREATE TABLE UserAccess (UserId INTEGER, SegmentId INTEGER);
CREATE TABLE LoginHistory (UserId INTEGER, TimeStamp TEXT);
CREATE TABLE Languages (LanguageId INTEGER PRIMARY KEY, Language TEXT);
CREATE TABLE LanguageTranslation (LanguageId INTEGER, TranslationId INTEGER, [Translation] TEXT);
CREATE TABLE DataTables (TableId INTEGER PRIMARY KEY, SheetName TEXT, SelectCommand TEXT, InsertCommand TEXT, TableName TEXT, IsProtected INTEGER, IsTable INTEGER, BeforeGet TEXT, AfterGet TEXT, BeforeSave TEXT, AfterSave TEXT, BeforeClear TEXT, AfterClear TEXT, RequiresUserIdentity INTEGER, AfterInsertCommand TEXT, BeforeSelectCommand TEXT);
CREATE TABLE ModelDataTables (ModelId INTEGER, TableId INTEGER);
CREATE TABLE DataColumns (TableId INTEGER, ColumnName TEXT, IsCalculated INTEGER);
CREATE TABLE Sales (SalesId INTEGER, Product TEXT, Region TEXT, Quantity DOUBLE, Price DOUBLE, Amount TEXT, MinorId INTEGER);
CREATE TABLE Assumptions (AssumptionsId INTEGER, Driver TEXT, Year1 DOUBLE, Year2 DOUBLE, MinorId INTEGER);

INSERT INTO ModelGroups VALUES (1, 'Planning');
INSERT INTO Models VALUES
(1, 1, 'Sales Plan', 'Sales Plan 2026', 'NRM-PLAN-2026', 0, '3.1.0', '2026-11-02', 'Assumptions sheet added'),
(2, 1, 'Forecast', 'Forecast 2026', 'NRM-FCST-2026', 0, NULL, NULL, NULL);
INSERT INTO VersionMajor VALUES (1, 1, 1, 'Budget'), (2, 1, 2, 'Forecast');
INSERT INTO Segments VALUES (1, 'North', 1), (2, 'South', 1), (3, 'West', 1);
INSERT INTO Users VALUES (1, 'Demo User', 'demo', 'demo.ad', '1000:AQIDBAUGBwgJCgsMDQ4PEBESExQVFhcY:UTOEE4SC1NXZShSozWOUIkoEABk8/rVp');
-- The demo user may use North and South, not West.
INSERT INTO UserAccess VALUES (1, 1), (1, 2);
INSERT INTO VersionMinor VALUES
(1, 1, 1, 1, '2026-10-01 09:30:00', 1, 1, NULL, 'Initial budget', 1),
(2, 1, 1, 2, '2026-10-15 14:05:00', 1, 1, 1, 'Revised budget', NULL),
(3, 1, 2, 1, '2026-11-03 08:00:00', 1, 1, NULL, 'First forecast', NULL),
(4, 1, 1, 1, '2026-10-02 10:00:00', 1, 2, NULL, 'South budget', NULL),
(5, 1, 1, 1, '2026-10-03 11:00:00', 1, 3, NULL, 'West budget', NULL);
INSERT INTO DataTables VALUES
(1, 'Sales', 'SELECT Product, Region, Quantity, Price, Amount FROM Sales WHERE MinorId = @MinorId ORDER BY SalesId', 'INSERT INTO Data.Sales (Product, Region, Quantity, Price, Amount, MinorId) VALUES (@Product, @Region, @Quantity, @Price, @Amount, @MinorId)', 'Data.Sales', 0, 1, '', '', '', '', '', '', 0, '', ''),
(2, 'Assumptions', 'SELECT Driver, Year1, Year2 FROM Assumptions WHERE MinorId = @MinorId ORDER BY AssumptionsId', 'INSERT INTO Data.Assumptions (Driver, Year1, Year2, MinorId) VALUES (@Driver, @Year1, @Year2, @MinorId)', 'Data.Assumptions', 1, 0, '', '', '', '', '', '', 0, '', '');
INSERT INTO ModelDataTables VALUES (1, 1), (1, 2);
INSERT INTO DataColumns VALUES (1, 'Product', 0), (1, 'Region', 0), (1, 'Quantity', 0), (1, 'Price', 0), (1, 'Amount', 1), (2, 'Driver', 0), (2, 'Year1', 0), (2, 'Year2', 0);
INSERT INTO Sales VALUES
(1, 'Bikes', 'North', 100, 250, NULL, 1), (2, 'Helmets', 'North', 300, 40, NULL, 1),
(1, 'Bikes', 'North', 120, 250, NULL, 2), (2, 'Helmets', 'North', 280, 40, NULL, 2), (3, 'Locks', 'North', 150, 15, NULL, 2),
(1, 'Bikes', 'North', 110, 260, NULL, 3),
(1, 'Bikes', 'South', 80, 250, NULL, 4);
INSERT INTO Assumptions VALUES
(1, 'Growth', 0.03, 0.04, 1), (2, 'Inflation', 0.02, 0.02, 1),
(1, 'Growth', 0.05, 0.05, 2), (2, 'Inflation', 0.02, 0.025, 2), (3, 'Discount', 0.1, 0.1, 2),
(1, 'Growth', 0.04, 0.04, 3),
(1, 'Growth', 0.02, 0.02, 4);
INSERT INTO Languages VALUES (1, 'English'), (2, 'Deutsch');
INSERT INTO LanguageTranslation (LanguageId, TranslationId, [Translation]) VALUES
(1, 1, 'Login'),
(1, 2, 'Logout'),
(1, 3, 'Status'),
(1, 4, 'Segment:'),
(1, 5, 'Major: '),
(1, 6, 'Minor:'),
(1, 7, 'Properties'),
(1, 8, 'Selection'),
(1, 9, 'Refresh'),
(1, 10, 'Get'),
(1, 11, 'Save'),
(1, 13, 'Clear workbook'),
(1, 14, 'Configuration'),
(1, 15, 'Language: '),
(1, 16, 'User name'),
(1, 17, 'Password'),
(1, 18, 'Major version'),
(1, 19, 'Minor version'),
(1, 20, 'Comment'),
(1, 21, 'Model:'),
(1, 22, 'Saved by'),
(1, 23, 'Saved at'),
(1, 24, 'Based on'),
(1, 25, 'Data'),
(1, 26, 'Check connection'),
(1, 27, 'Authentication'),
(1, 28, 'Database'),
(1, 29, 'Do you really want to log out?'),
(1, 30, 'Yes'),
(1, 31, 'No'),
(1, 32, 'Config'),
(1, 33, 'Server :'),
(1, 34, 'Port :'),
(1, 35, 'The user does not exist.'),
(1, 36, 'The password is not correct.'),
(1, 37, 'The user has no access to this model.'),
(1, 38, 'Cancel'),
(1, 39, 'Please enter your user name and password.'),
(1, 40, 'Settings'),
(1, 41, 'Could not save the settings'),
(1, 42, 'Single mode'),
(1, 43, 'Sheet'),
(1, 44, 'Logged in as'),
(1, 45, 'Not logged in'),
(1, 46, 'No data found'),
(1, 47, 'Data loaded'),
(1, 48, 'Data saved'),
(1, 49, 'Welcome'),
(1, 50, 'There is no Normevia access for the user'),
(1, 51, 'Please select a minor version'),
(1, 52, 'This minor version has been submitted and cannot be saved again.'),
(1, 53, 'Please enter a comment for the new minor version:'),
(1, 54, 'Getting'),
(1, 55, 'Saving'),
(1, 56, 'Recording the new minor version'),
(1, 57, 'Loading segments'),
(1, 58, 'Loading major versions'),
(1, 59, 'Loading minor versions'),
(1, 60, 'Clearing the workbook'),
(1, 61, 'A later minor version is already based on this one. Save anyway?'),
(1, 62, 'Connection Type :'),
(1, 63, 'DB Server :'),
(1, 64, 'Database :'),
(1, 65, 'DB User :'),
(1, 66, 'DB Pwd :'),
(1, 67, 'This workbook is not a valid Normevia template.'),
(1, 68, 'Invalid model'),
(1, 69, 'The Normevia add-in could not be loaded.'),
(1, 70, 'Connection error'),
(1, 71, 'Not connected');

INSERT INTO LanguageTranslation (LanguageId, TranslationId, [Translation]) VALUES
(2, 1, 'Anmelden'),
(2, 2, 'Abmelden'),
(2, 3, 'Status'),
(2, 4, 'Segment:'),
(2, 5, 'Hauptversion:'),
(2, 6, 'Nebenversion:'),
(2, 7, 'Eigenschaften'),
(2, 8, 'Auswahl'),
(2, 9, 'Aktualisieren'),
(2, 10, 'Laden'),
(2, 11, 'Speichern'),
(2, 13, 'Mappe leeren'),
(2, 14, 'Konfiguration'),
(2, 15, 'Sprache:'),
(2, 16, 'Benutzername'),
(2, 17, 'Passwort'),
(2, 18, 'Hauptversion'),
(2, 19, 'Nebenversion'),
(2, 20, 'Kommentar'),
(2, 21, 'Modell:'),
(2, 22, 'Gespeichert von'),
(2, 23, 'Gespeichert am'),
(2, 24, 'Basiert auf'),
(2, 25, 'Daten'),
(2, 26, 'Verbindung prüfen'),
(2, 27, 'Anmeldeart'),
(2, 28, 'Datenbank'),
(2, 29, 'Wollen Sie sich wirklich abmelden?'),
(2, 30, 'Ja'),
(2, 31, 'Nein'),
(2, 32, 'Einstellungen'),
(2, 33, 'Server :'),
(2, 34, 'Port :'),
(2, 35, 'Der Benutzer existiert nicht.'),
(2, 36, 'Das Passwort ist falsch.'),
(2, 37, 'Der Benutzer hat keinen Zugriff auf dieses Modell.'),
(2, 38, 'Abbrechen'),
(2, 39, 'Bitte Benutzername und Passwort eingeben.'),
(2, 40, 'Einstellungen'),
(2, 41, 'Die Einstellungen konnten nicht gespeichert werden'),
(2, 42, 'Einzelmodus'),
(2, 43, 'Blatt'),
(2, 44, 'Angemeldet als'),
(2, 45, 'Nicht angemeldet'),
(2, 46, 'Keine Daten gefunden'),
(2, 47, 'Daten geladen'),
(2, 48, 'Daten gespeichert'),
(2, 49, 'Willkommen'),
(2, 50, 'Kein Normevia-Zugriff für den Benutzer'),
(2, 51, 'Bitte eine Nebenversion wählen'),
(2, 52, 'Diese Nebenversion ist eingereicht und kann nicht erneut gespeichert werden.'),
(2, 53, 'Bitte einen Kommentar zur neuen Nebenversion eingeben:'),
(2, 54, 'Lade'),
(2, 55, 'Speichere'),
(2, 56, 'Neue Nebenversion wird angelegt'),
(2, 57, 'Segmente werden geladen'),
(2, 58, 'Hauptversionen werden geladen'),
(2, 59, 'Nebenversionen werden geladen'),
(2, 60, 'Mappe wird geleert'),
(2, 61, 'Eine spätere Nebenversion baut bereits auf dieser auf. Trotzdem speichern?'),
(2, 62, 'Verbindungsart :'),
(2, 63, 'DB-Server :'),
(2, 64, 'Datenbank :'),
(2, 65, 'DB-Benutzer :'),
(2, 66, 'DB-Passwort :'),
(2, 67, 'Diese Mappe ist keine gültige Normevia-Vorlage.'),
(2, 68, 'Ungültiges Modell'),
(2, 69, 'Das Normevia-Add-in konnte nicht geladen werden.'),
(2, 70, 'Verbindungsfehler'),
(2, 71, 'Nicht verbunden');
