-- Config.mdb: the export settings of MainForm.PostingStatusAndLoadingList.cs (row 101 holds the posted flag). ./start.sh makes run/Config.mdb from this.
CREATE TABLE Cells (ID INTEGER PRIMARY KEY, url_GUID TEXT, blact_CellEntity INTEGER);
INSERT INTO Cells VALUES (101, '', 0);
