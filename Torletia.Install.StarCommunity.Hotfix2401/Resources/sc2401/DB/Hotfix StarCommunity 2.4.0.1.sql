UPDATE tblSettings SET Value = '2.4.0.1' WHERE Name = 'starcommunity_version'
GO
