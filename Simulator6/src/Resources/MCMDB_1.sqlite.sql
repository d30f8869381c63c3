-- MCM database, version 1: the tables and columns MCMDatabase reads and writes.
CREATE TABLE META (Name TEXT PRIMARY KEY, Value TEXT);
INSERT INTO META (Name, Value) VALUES ('version', '1');
CREATE TABLE MCM (
    ID INTEGER PRIMARY KEY,
    Name TEXT, Date TEXT, User TEXT, RobotFrame BLOB, Confidence REAL, Flags INTEGER NOT NULL DEFAULT 0,
    A1 REAL, A2 REAL, A3 REAL, D1 REAL, Ax REAL, Ay REAL, X0 REAL, Y0 REAL,
    Az_AzC REAL, Az_AzS REAL, Az_2AzC REAL, Az_2AzS REAL, El_ElS REAL, El_ElC REAL, El_2AzC REAL, El_2AzS REAL, C_Minus REAL);
