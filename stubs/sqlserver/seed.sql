-- Stand-in SQL Server's seed (see README): the settings of an installed 2.4.0.0.
CREATE TABLE tblSettings (Name NVARCHAR(255) PRIMARY KEY, Value NVARCHAR(255));
INSERT INTO tblSettings (Name, Value) VALUES ('starcommunity_version', '2.4.0.0');
