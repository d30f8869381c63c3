-- MCM database, version 1 to 2: version 1 already holds every column MCMDatabase uses.
UPDATE META SET Value = '2' WHERE Name = 'version';
