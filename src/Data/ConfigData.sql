-- ConfigData.mdb: the settings the main window reads at start (MainForm.StartupSettings.cs) and its settings handlers write; one row each.
-- ./start.sh makes run/ConfigData.mdb from this with the sqlite3 CLI when it is missing. Everything points at this machine.
CREATE TABLE ServerInfo (Url TEXT, Account TEXT, UserName TEXT, Password TEXT, LangId TEXT, ImportPath TEXT, ExportFilePath TEXT, LanguageCode TEXT, IfLogin BIT);
INSERT INTO ServerInfo VALUES ('http://127.0.0.1/k3cloud/', 'demo-account', 'demo', 'demo-password', '100', 'demo', 'export', 'demo-password', 0);
CREATE TABLE AppImportList (DataCenter INTEGER);
INSERT INTO AppImportList VALUES (0);
CREATE TABLE ImportWay (ImportWay INTEGER);
INSERT INTO ImportWay VALUES (1);
CREATE TABLE ImportMethod (ImportMethod INTEGER);
INSERT INTO ImportMethod VALUES (0);
CREATE TABLE OperatorTest (OperatorType INTEGER);
INSERT INTO OperatorTest VALUES (0);
-- The licence-server address.
CREATE TABLE ACCOUNTTYPE (AccountType TEXT);
INSERT INTO ACCOUNTTYPE VALUES ('127.0.0.1');
-- SQL Server logins: server, catalog (the SQLite file k3data.db in $K3_SQLSERVER_DIR), user, password.
CREATE TABLE CURRENCY (FCURRENCYID TEXT, FNAME TEXT, FNUMBER TEXT, FSHORTNAME TEXT);
INSERT INTO CURRENCY VALUES ('127.0.0.1', 'k3data', 'sa', 'sa-password');
CREATE TABLE ORGANIZATION (FORGID TEXT, FNAME TEXT, FNUMBER TEXT, FSHORTNAME TEXT);
INSERT INTO ORGANIZATION VALUES ('127.0.0.1', 'k3data', 'sa', 'sa-password');
