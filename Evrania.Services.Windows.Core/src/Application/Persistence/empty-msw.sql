-- Schema of the service's SQLite store (msw.s3db) at database version 44 (SqlitePersistence.MinVersion),
-- from the SQL SqlitePersistence and SqliteVersionedPersistence run. The embedded empty-msw.s3db is this
-- script applied to an empty database:
--   python3 -c "import sqlite3,sys; c=sqlite3.connect(sys.argv[2]); c.executescript(open(sys.argv[1]).read()); c.commit()" empty-msw.sql empty-msw.s3db
-- Declared types give System.Data.SQLite its column types: INTEGER reads as Int64, BOOLEAN as bool,
-- DATETIME as DateTime, TEXT as string.

CREATE TABLE [GlobalOption] (
    [GlobalOptionId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] TEXT NOT NULL UNIQUE,
    [Value] TEXT
);
INSERT INTO [GlobalOption] ([Name], [Value]) VALUES ('DatabaseVersion', '44');

CREATE TABLE [UserOption] (
    [UserOptionId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OsUserName] TEXT,
    [WorkspaceId] TEXT,
    [Key] TEXT NOT NULL,
    [Value] TEXT
);
CREATE INDEX [IX_UserOption_Key] ON [UserOption] ([OsUserName], [WorkspaceId], [Key]);

CREATE TABLE [CachedAuthMethod] (
    [CachedAuthMethodId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OsUserName] TEXT,
    [WorkspaceId] TEXT,
    [AuthType] INTEGER NOT NULL,
    [AuthTypeExtra] TEXT,
    [IsEnabled] BOOLEAN,
    [Login] TEXT,
    [Password] TEXT,
    [LastAttemptTime] DATETIME,
    [LastAuthState] INTEGER,
    [LastAuthStateExplanation] TEXT
);

CREATE TABLE [CachedMailRecipient] (
    [CachedMailRecipientId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [SmtpAddress] TEXT,
    [DisplayName] TEXT
);

CREATE TABLE [CachedMailMessage] (
    [CachedMailMessageId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MToken] TEXT,
    [StubToken] TEXT,
    [InternetMessageId] TEXT,
    [FromCachedMailRecipientId] INTEGER REFERENCES [CachedMailRecipient] ([CachedMailRecipientId]),
    [OnBehalfOfCachedMailRecipientId] INTEGER REFERENCES [CachedMailRecipient] ([CachedMailRecipientId]),
    [IndexedToString] TEXT,
    [Subject] TEXT,
    [Status] INTEGER,
    [ReceivedDate] DATETIME,
    [ProcessedDate] DATETIME,
    [HeaderDateString] TEXT,
    [Size] INTEGER,
    [HasTextBody] BOOLEAN,
    [HasHtmlBody] BOOLEAN,
    [TextBody] TEXT,
    [HtmlBody] TEXT,
    [LegacySmash] TEXT,
    [CachedDate] DATETIME
);
CREATE INDEX [IX_CachedMailMessage_MToken] ON [CachedMailMessage] ([MToken]);
CREATE INDEX [IX_CachedMailMessage_StubToken] ON [CachedMailMessage] ([StubToken]);

CREATE TABLE [CachedMailAttachment] (
    [CachedMailAttachmentId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MToken] TEXT,
    [CachedMailMessageId] INTEGER NOT NULL REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE,
    [Name] TEXT,
    [ContentType] TEXT,
    [Md5Hash] TEXT,
    [Sha256Hash] TEXT,
    [Size] INTEGER,
    [ContentId] TEXT,
    [MapiGuid] TEXT
);

CREATE TABLE [CachedMailMessageMailRecipients] (
    [CachedMailMessageId] INTEGER NOT NULL REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE,
    [CachedMailRecipientId] INTEGER NOT NULL REFERENCES [CachedMailRecipient] ([CachedMailRecipientId]),
    [Type] INTEGER NOT NULL
);

CREATE TABLE [CachedMailMessageSmtpHeader] (
    [CachedMailMessageSmtpHeaderId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [CachedMailMessageId] INTEGER NOT NULL REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE,
    [Name] TEXT,
    [Value] TEXT
);

CREATE TABLE [LegacyDn] (
    [LegacyDnId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [LegacyDn] TEXT NOT NULL UNIQUE,
    [SmtpAddress] TEXT
);

CREATE TABLE [MailboxSmash] (
    [MailboxSmashId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Address] TEXT,
    [Smash] TEXT,
    [IsContinuitySmash] BOOLEAN
);

CREATE TABLE [ArchiveSearch] (
    [ArchiveSearchId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Mailbox] TEXT,
    [Name] TEXT,
    [Created] DATETIME,
    [QueryXml] TEXT
);

CREATE TABLE [ArchiveFoldersFavourite] (
    [ArchiveFoldersFavouriteId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Mailbox] TEXT,
    [Name] TEXT,
    [FolderPath] TEXT,
    [Created] DATETIME
);

CREATE TABLE [LfsMailRecipient] (
    [LfsMailRecipientId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [SmtpAddress] TEXT,
    [DisplayName] TEXT
);

CREATE TABLE [LfsMailMessage] (
    [LfsMailMessageId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Mailbox] TEXT,
    [Subject] TEXT,
    [FromLfsMailRecipientId] INTEGER REFERENCES [LfsMailRecipient] ([LfsMailRecipientId]),
    [Body] TEXT,
    [BodyFormat] INTEGER,
    [QueuedTime] DATETIME,
    [SendStartTime] DATETIME,
    [SendCompleteTime] DATETIME,
    [MToken] TEXT,
    [AttachmentCount] INTEGER,
    [MailItemEntryId] TEXT,
    [ExpiryDays] INTEGER,
    [SendDownloadNotification] BOOLEAN,
    [SendReceipt] BOOLEAN,
    [Cancelled] BOOLEAN,
    [LargeFileType] INTEGER
);

CREATE TABLE [LfsMailMessageMailRecipients] (
    [LfsMailMessageId] INTEGER NOT NULL REFERENCES [LfsMailMessage] ([LfsMailMessageId]) ON DELETE CASCADE,
    [LfsMailRecipientId] INTEGER NOT NULL REFERENCES [LfsMailRecipient] ([LfsMailRecipientId]),
    [Type] INTEGER NOT NULL
);

CREATE TABLE [LfsMailAttachment] (
    [LfsMailAttachmentId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MToken] TEXT,
    [LfsMailMessageId] INTEGER NOT NULL REFERENCES [LfsMailMessage] ([LfsMailMessageId]) ON DELETE CASCADE,
    [DisplayName] TEXT,
    [LargeFileName] TEXT,
    [UploadFileName] TEXT,
    [Hash] TEXT,
    [Size] INTEGER,
    [DeleteAfterSend] BOOLEAN,
    [UploadStartTime] DATETIME,
    [CommitStartTime] DATETIME,
    [CommitCompleteTime] DATETIME
);

CREATE TABLE [LfsMailFileChunk] (
    [LfsMailFileChunkId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Sha256] TEXT,
    [LfsMailAttachmentId] INTEGER NOT NULL REFERENCES [LfsMailAttachment] ([LfsMailAttachmentId]) ON DELETE CASCADE,
    [StartPosition] INTEGER,
    [EndPosition] INTEGER,
    [UploadDuration] INTEGER
);
