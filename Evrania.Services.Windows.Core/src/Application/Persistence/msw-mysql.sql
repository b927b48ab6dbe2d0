-- Schema of the service's shared MySQL store at database version 3 (MysqlPersistence's RequiredMinVersionValue),
-- from the SQL MysqlPersistence, MysqlVersionedPersistence and MysqlHelper run. msodbinit runs it in the database
-- it creates (or updates: every table is created only where missing, and the version is set again).
-- Types give MySqlConnector the .NET types the readers take: INT reads as int (AsInt, ExecuteScalar<int>),
-- BIGINT as long (AsLong), BOOL as bool, DATETIME as DateTime, TEXT as string (MapiGuid stays text: CHAR(36)
-- would read as a Guid).

CREATE TABLE IF NOT EXISTS `GlobalOption` (
    `GlobalOptionId` INT AUTO_INCREMENT PRIMARY KEY,
    `OptionName` VARCHAR(255) NOT NULL,
    `OptionValue` LONGTEXT
);

CREATE TABLE IF NOT EXISTS `UserOption` (
    `UserOptionId` INT AUTO_INCREMENT PRIMARY KEY,
    `OsUserName` VARCHAR(255),
    `WorkspaceId` VARCHAR(255),
    `Padea` VARCHAR(255),
    `OptionKey` VARCHAR(255) NOT NULL,
    `OptionValue` LONGTEXT
);

CREATE TABLE IF NOT EXISTS `CachedAuthMethod` (
    `CachedAuthMethodId` INT AUTO_INCREMENT PRIMARY KEY,
    `OsUserName` VARCHAR(255),
    `WorkspaceId` VARCHAR(255),
    `AuthType` INT NOT NULL,
    `AuthTypeExtra` TEXT,
    `IsEnabled` BOOL,
    `Login` TEXT,
    `Password` TEXT,
    `LastAttemptTime` DATETIME,
    `LastAuthState` INT,
    `LastAuthStateExplanation` TEXT
);

CREATE TABLE IF NOT EXISTS `CachedMailRecipient` (
    `CachedMailRecipientId` INT AUTO_INCREMENT PRIMARY KEY,
    `SmtpAddress` TEXT,
    `DisplayName` TEXT
);

CREATE TABLE IF NOT EXISTS `CachedMailMessage` (
    `CachedMailMessageId` INT AUTO_INCREMENT PRIMARY KEY,
    `MTokenRaw` TEXT,
    `StubTokenRaw` TEXT,
    `MTokenMd5` TEXT,
    `StubTokenMd5` TEXT,
    `MTokenSha256` VARCHAR(255),
    `StubTokenSha256` VARCHAR(255),
    `InternetMessageId` TEXT,
    `FromCachedMailRecipientId` INT,
    `OnBehalfOfCachedMailRecipientId` INT,
    `IndexedToString` TEXT,
    `Subject` TEXT,
    `Status` INT,
    `ReceivedDate` DATETIME,
    `ProcessedDate` DATETIME,
    `HeaderDateString` TEXT,
    `Size` INT,
    `HasTextBody` BOOL,
    `HasHtmlBody` BOOL,
    `TextBody` LONGTEXT,
    `HtmlBody` LONGTEXT,
    `LegacySmash` TEXT,
    `CachedDate` DATETIME,
    FOREIGN KEY (`FromCachedMailRecipientId`) REFERENCES `CachedMailRecipient` (`CachedMailRecipientId`),
    FOREIGN KEY (`OnBehalfOfCachedMailRecipientId`) REFERENCES `CachedMailRecipient` (`CachedMailRecipientId`)
);

CREATE TABLE IF NOT EXISTS `CachedMailAttachment` (
    `CachedMailAttachmentId` INT AUTO_INCREMENT PRIMARY KEY,
    `MToken` TEXT,
    `CachedMailMessageId` INT NOT NULL,
    `Name` TEXT,
    `ContentType` TEXT,
    `Md5Hash` TEXT,
    `Sha256Hash` TEXT,
    `Size` INT,
    `ContentId` TEXT,
    `MapiGuid` VARCHAR(64),
    FOREIGN KEY (`CachedMailMessageId`) REFERENCES `CachedMailMessage` (`CachedMailMessageId`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `CachedMailMessageMailRecipients` (
    `CachedMailMessageId` INT NOT NULL,
    `CachedMailRecipientId` INT NOT NULL,
    `Type` INT NOT NULL,
    FOREIGN KEY (`CachedMailMessageId`) REFERENCES `CachedMailMessage` (`CachedMailMessageId`) ON DELETE CASCADE,
    FOREIGN KEY (`CachedMailRecipientId`) REFERENCES `CachedMailRecipient` (`CachedMailRecipientId`)
);

CREATE TABLE IF NOT EXISTS `CachedMailMessageSmtpHeader` (
    `CachedMailMessageSmtpHeaderId` INT AUTO_INCREMENT PRIMARY KEY,
    `CachedMailMessageId` INT NOT NULL,
    `Name` TEXT,
    `Value` TEXT,
    FOREIGN KEY (`CachedMailMessageId`) REFERENCES `CachedMailMessage` (`CachedMailMessageId`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `LegacyDn` (
    `LegacyDnId` INT AUTO_INCREMENT PRIMARY KEY,
    `LegacyDn` VARCHAR(255) NOT NULL,
    `SmtpAddress` TEXT,
    `DisplayName` TEXT
);

CREATE TABLE IF NOT EXISTS `MailboxSmash` (
    `MailboxSmashId` INT AUTO_INCREMENT PRIMARY KEY,
    `Address` VARCHAR(255),
    `Smash` VARCHAR(255),
    `IsContinuitySmash` BOOL
);

CREATE TABLE IF NOT EXISTS `ArchiveSearch` (
    `ArchiveSearchId` INT AUTO_INCREMENT PRIMARY KEY,
    `Mailbox` VARCHAR(255),
    `Name` TEXT,
    `Created` DATETIME,
    `QueryXml` LONGTEXT
);

CREATE TABLE IF NOT EXISTS `ArchiveFoldersFavourite` (
    `ArchiveFoldersFavouriteId` INT AUTO_INCREMENT PRIMARY KEY,
    `Mailbox` VARCHAR(255),
    `Name` TEXT,
    `FolderPath` TEXT,
    `Created` DATETIME
);

CREATE TABLE IF NOT EXISTS `LfsMailRecipient` (
    `LfsMailRecipientId` INT AUTO_INCREMENT PRIMARY KEY,
    `SmtpAddress` TEXT,
    `DisplayName` TEXT
);

CREATE TABLE IF NOT EXISTS `LfsMailMessage` (
    `LfsMailMessageId` INT AUTO_INCREMENT PRIMARY KEY,
    `Mailbox` VARCHAR(255),
    `Subject` TEXT,
    `FromLfsMailRecipientId` INT,
    `Body` LONGTEXT,
    `BodyFormat` INT,
    `QueuedTime` DATETIME,
    `SendStartTime` DATETIME NULL,
    `SendCompleteTime` DATETIME NULL,
    `MToken` TEXT,
    `AttachmentCount` INT,
    `MailItemEntryId` VARCHAR(255),
    `ExpiryDays` INT,
    `SendDownloadNotification` BOOL,
    `SendReceipt` BOOL,
    `Cancelled` BOOL,
    `LargeFileType` INT,
    FOREIGN KEY (`FromLfsMailRecipientId`) REFERENCES `LfsMailRecipient` (`LfsMailRecipientId`)
);

CREATE TABLE IF NOT EXISTS `LfsMailMessageMailRecipients` (
    `LfsMailMessageId` INT NOT NULL,
    `LfsMailRecipientId` INT NOT NULL,
    `Type` INT NOT NULL,
    FOREIGN KEY (`LfsMailMessageId`) REFERENCES `LfsMailMessage` (`LfsMailMessageId`) ON DELETE CASCADE,
    FOREIGN KEY (`LfsMailRecipientId`) REFERENCES `LfsMailRecipient` (`LfsMailRecipientId`)
);

CREATE TABLE IF NOT EXISTS `LfsMailAttachment` (
    `LfsMailAttachmentId` INT AUTO_INCREMENT PRIMARY KEY,
    `MToken` TEXT,
    `LfsMailMessageId` INT NOT NULL,
    `DisplayName` TEXT,
    `LargeFileName` TEXT,
    `UploadFileName` TEXT,
    `Hash` TEXT,
    `Size` BIGINT,
    `DeleteAfterSend` BOOL,
    `UploadStartTime` DATETIME NULL,
    `CommitStartTime` DATETIME NULL,
    `CommitCompleteTime` DATETIME NULL,
    FOREIGN KEY (`LfsMailMessageId`) REFERENCES `LfsMailMessage` (`LfsMailMessageId`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `LfsMailFileChunk` (
    `LfsMailFileChunkId` INT AUTO_INCREMENT PRIMARY KEY,
    `Sha256` TEXT,
    `LfsMailAttachmentId` INT NOT NULL,
    `StartPosition` BIGINT,
    `EndPosition` BIGINT,
    `UploadDuration` BIGINT,
    FOREIGN KEY (`LfsMailAttachmentId`) REFERENCES `LfsMailAttachment` (`LfsMailAttachmentId`) ON DELETE CASCADE
);

-- The version MysqlVersionedPersistence reads (GlobalOption OptionName 'Version', as text), set as
-- MysqlPersistence.SetGlobalOption sets an option.
DELETE FROM `GlobalOption` WHERE `OptionName` = 'Version';
INSERT INTO `GlobalOption` (`OptionName`, `OptionValue`) VALUES ('Version', '3');
