-- The database the program creates at start; Util.MigrateDatabase then adds the remaining
-- columns of Person, Appear and PersonGroup from their classes' fields.
CREATE TABLE IF NOT EXISTS Person (id INTEGER PRIMARY KEY AUTOINCREMENT, isDeleted INTEGER DEFAULT 0, timeCreate DATETIME, timeUpdate DATETIME);
CREATE TABLE IF NOT EXISTS PersonGroup (id INTEGER PRIMARY KEY AUTOINCREMENT, pk TEXT, name TEXT, warning TEXT, isDeleted INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS Appear (AppearID INTEGER PRIMARY KEY AUTOINCREMENT, timeCheckin DATETIME, timeUpdate DATETIME);
CREATE TABLE IF NOT EXISTS Entry (id INTEGER PRIMARY KEY AUTOINCREMENT, CCCD TEXT, CMND TEXT, cardType TEXT, fullName TEXT, fullName_ascii TEXT, birthday DATETIME, gender TEXT, address TEXT, issueDate DATETIME, count INTEGER DEFAULT 0, state TEXT, phone TEXT, personGroup TEXT, personGroup_id INTEGER DEFAULT -1, timeCheckin DATETIME, timeCheckout DATETIME, imageWebcam TEXT, imageFront TEXT, imageBack TEXT, percent INTEGER DEFAULT 0, plate TEXT, note TEXT, isDeleted INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS User (id INTEGER PRIMARY KEY AUTOINCREMENT, email TEXT UNIQUE, fullName TEXT, phone TEXT, timeCreate DATETIME, timeUpdate DATETIME, password TEXT, level TEXT, OTP TEXT, OTPValidTo DATETIME, status TEXT, IsDeleted INTEGER DEFAULT 0, AppearID INTEGER DEFAULT 0, PersonID INTEGER DEFAULT 0);
