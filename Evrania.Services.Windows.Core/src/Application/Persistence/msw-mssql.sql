-- Schema of the service's shared SQL Server store at database version 12 (MssqlPersistence's RequiredMinVersionValue),
-- from the SQL MssqlPersistence, MssqlVersionedPersistence and MssqlHelper run. msodbinit runs it, as one batch, in
-- the database it creates (or updates: every table is created only where missing, and the version is set again).
-- Types give SqlClient the .NET types the readers take: INT reads as int (AsInt, ExecuteScalar<int>), BIGINT as
-- long (AsLong), BIT as bool, DATETIME as DateTime (MssqlHelper keeps dates in its range), NVARCHAR as string
-- (MapiGuid stays text: UNIQUEIDENTIFIER would read as a Guid).

IF OBJECT_ID(N'dbo.GlobalOption', N'U') IS NULL CREATE TABLE [GlobalOption] (
    [GlobalOptionId] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(255) NOT NULL,
    [Value] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.UserOption', N'U') IS NULL CREATE TABLE [UserOption] (
    [UserOptionId] INT IDENTITY(1,1) PRIMARY KEY,
    [OsUserName] NVARCHAR(255),
    [WorkspaceId] NVARCHAR(255),
    [Padea] NVARCHAR(255),
    [Key] NVARCHAR(255) NOT NULL,
    [Value] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.CachedAuthMethod', N'U') IS NULL CREATE TABLE [CachedAuthMethod] (
    [CachedAuthMethodId] INT IDENTITY(1,1) PRIMARY KEY,
    [OsUserName] NVARCHAR(255),
    [WorkspaceId] NVARCHAR(255),
    [AuthType] INT NOT NULL,
    [AuthTypeExtra] NVARCHAR(MAX),
    [IsEnabled] BIT,
    [Login] NVARCHAR(MAX),
    [Password] NVARCHAR(MAX),
    [LastAttemptTime] DATETIME,
    [LastAuthState] INT,
    [LastAuthStateExplanation] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.CachedMailRecipient', N'U') IS NULL CREATE TABLE [CachedMailRecipient] (
    [CachedMailRecipientId] INT IDENTITY(1,1) PRIMARY KEY,
    [SmtpAddress] NVARCHAR(MAX),
    [DisplayName] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.CachedMailMessage', N'U') IS NULL CREATE TABLE [CachedMailMessage] (
    [CachedMailMessageId] INT IDENTITY(1,1) PRIMARY KEY,
    [MTokenRaw] NVARCHAR(MAX),
    [StubTokenRaw] NVARCHAR(MAX),
    [MTokenMd5] NVARCHAR(MAX),
    [StubTokenMd5] NVARCHAR(MAX),
    [MTokenSha256] NVARCHAR(255),
    [StubTokenSha256] NVARCHAR(255),
    [InternetMessageId] NVARCHAR(MAX),
    [FromCachedMailRecipientId] INT,
    [OnBehalfOfCachedMailRecipientId] INT,
    [IndexedToString] NVARCHAR(MAX),
    [Subject] NVARCHAR(MAX),
    [Status] INT,
    [ReceivedDate] DATETIME,
    [ProcessedDate] DATETIME,
    [HeaderDateString] NVARCHAR(MAX),
    [Size] INT,
    [HasTextBody] BIT,
    [HasHtmlBody] BIT,
    [TextBody] NVARCHAR(MAX),
    [HtmlBody] NVARCHAR(MAX),
    [LegacySmash] NVARCHAR(MAX),
    [CachedDate] DATETIME,
    FOREIGN KEY ([FromCachedMailRecipientId]) REFERENCES [CachedMailRecipient] ([CachedMailRecipientId]),
    FOREIGN KEY ([OnBehalfOfCachedMailRecipientId]) REFERENCES [CachedMailRecipient] ([CachedMailRecipientId])
);

IF OBJECT_ID(N'dbo.CachedMailAttachment', N'U') IS NULL CREATE TABLE [CachedMailAttachment] (
    [CachedMailAttachmentId] INT IDENTITY(1,1) PRIMARY KEY,
    [MToken] NVARCHAR(MAX),
    [CachedMailMessageId] INT NOT NULL,
    [Name] NVARCHAR(MAX),
    [ContentType] NVARCHAR(MAX),
    [Md5Hash] NVARCHAR(MAX),
    [Sha256Hash] NVARCHAR(MAX),
    [Size] INT,
    [ContentId] NVARCHAR(MAX),
    [MapiGuid] NVARCHAR(64),
    FOREIGN KEY ([CachedMailMessageId]) REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE
);

IF OBJECT_ID(N'dbo.CachedMailMessageMailRecipients', N'U') IS NULL CREATE TABLE [CachedMailMessageMailRecipients] (
    [CachedMailMessageId] INT NOT NULL,
    [CachedMailRecipientId] INT NOT NULL,
    [Type] INT NOT NULL,
    FOREIGN KEY ([CachedMailMessageId]) REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE,
    FOREIGN KEY ([CachedMailRecipientId]) REFERENCES [CachedMailRecipient] ([CachedMailRecipientId])
);

IF OBJECT_ID(N'dbo.CachedMailMessageSmtpHeader', N'U') IS NULL CREATE TABLE [CachedMailMessageSmtpHeader] (
    [CachedMailMessageSmtpHeaderId] INT IDENTITY(1,1) PRIMARY KEY,
    [CachedMailMessageId] INT NOT NULL,
    [Name] NVARCHAR(MAX),
    [Value] NVARCHAR(MAX),
    FOREIGN KEY ([CachedMailMessageId]) REFERENCES [CachedMailMessage] ([CachedMailMessageId]) ON DELETE CASCADE
);

IF OBJECT_ID(N'dbo.LegacyDn', N'U') IS NULL CREATE TABLE [LegacyDn] (
    [LegacyDnId] INT IDENTITY(1,1) PRIMARY KEY,
    [LegacyDn] NVARCHAR(255) NOT NULL,
    [SmtpAddress] NVARCHAR(MAX),
    [DisplayName] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.MailboxSmash', N'U') IS NULL CREATE TABLE [MailboxSmash] (
    [MailboxSmashId] INT IDENTITY(1,1) PRIMARY KEY,
    [Address] NVARCHAR(255),
    [Smash] NVARCHAR(255),
    [IsContinuitySmash] BIT
);

IF OBJECT_ID(N'dbo.ArchiveSearch', N'U') IS NULL CREATE TABLE [ArchiveSearch] (
    [ArchiveSearchId] INT IDENTITY(1,1) PRIMARY KEY,
    [Mailbox] NVARCHAR(255),
    [Name] NVARCHAR(MAX),
    [Created] DATETIME,
    [QueryXml] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.ArchiveFoldersFavourite', N'U') IS NULL CREATE TABLE [ArchiveFoldersFavourite] (
    [ArchiveFoldersFavouriteId] INT IDENTITY(1,1) PRIMARY KEY,
    [Mailbox] NVARCHAR(255),
    [Name] NVARCHAR(MAX),
    [FolderPath] NVARCHAR(MAX),
    [Created] DATETIME
);

IF OBJECT_ID(N'dbo.LfsMailRecipient', N'U') IS NULL CREATE TABLE [LfsMailRecipient] (
    [LfsMailRecipientId] INT IDENTITY(1,1) PRIMARY KEY,
    [SmtpAddress] NVARCHAR(MAX),
    [DisplayName] NVARCHAR(MAX)
);

IF OBJECT_ID(N'dbo.LfsMailMessage', N'U') IS NULL CREATE TABLE [LfsMailMessage] (
    [LfsMailMessageId] INT IDENTITY(1,1) PRIMARY KEY,
    [Mailbox] NVARCHAR(255),
    [Subject] NVARCHAR(MAX),
    [FromLfsMailRecipientId] INT,
    [Body] NVARCHAR(MAX),
    [BodyFormat] INT,
    [QueuedTime] DATETIME,
    [SendStartTime] DATETIME NULL,
    [SendCompleteTime] DATETIME NULL,
    [MToken] NVARCHAR(MAX),
    [AttachmentCount] INT,
    [MailItemEntryId] NVARCHAR(255),
    [ExpiryDays] INT,
    [SendDownloadNotification] BIT,
    [SendReceipt] BIT,
    [Cancelled] BIT,
    [LargeFileType] INT,
    FOREIGN KEY ([FromLfsMailRecipientId]) REFERENCES [LfsMailRecipient] ([LfsMailRecipientId])
);

IF OBJECT_ID(N'dbo.LfsMailMessageMailRecipients', N'U') IS NULL CREATE TABLE [LfsMailMessageMailRecipients] (
    [LfsMailMessageId] INT NOT NULL,
    [LfsMailRecipientId] INT NOT NULL,
    [Type] INT NOT NULL,
    FOREIGN KEY ([LfsMailMessageId]) REFERENCES [LfsMailMessage] ([LfsMailMessageId]) ON DELETE CASCADE,
    FOREIGN KEY ([LfsMailRecipientId]) REFERENCES [LfsMailRecipient] ([LfsMailRecipientId])
);

IF OBJECT_ID(N'dbo.LfsMailAttachment', N'U') IS NULL CREATE TABLE [LfsMailAttachment] (
    [LfsMailAttachmentId] INT IDENTITY(1,1) PRIMARY KEY,
    [MToken] NVARCHAR(MAX),
    [LfsMailMessageId] INT NOT NULL,
    [DisplayName] NVARCHAR(MAX),
    [LargeFileName] NVARCHAR(MAX),
    [UploadFileName] NVARCHAR(MAX),
    [Hash] NVARCHAR(MAX),
    [Size] BIGINT,
    [DeleteAfterSend] BIT,
    [UploadStartTime] DATETIME NULL,
    [CommitStartTime] DATETIME NULL,
    [CommitCompleteTime] DATETIME NULL,
    FOREIGN KEY ([LfsMailMessageId]) REFERENCES [LfsMailMessage] ([LfsMailMessageId]) ON DELETE CASCADE
);

IF OBJECT_ID(N'dbo.LfsMailFileChunk', N'U') IS NULL CREATE TABLE [LfsMailFileChunk] (
    [LfsMailFileChunkId] INT IDENTITY(1,1) PRIMARY KEY,
    [Sha256] NVARCHAR(MAX),
    [LfsMailAttachmentId] INT NOT NULL,
    [StartPosition] BIGINT,
    [EndPosition] BIGINT,
    [UploadDuration] BIGINT,
    FOREIGN KEY ([LfsMailAttachmentId]) REFERENCES [LfsMailAttachment] ([LfsMailAttachmentId]) ON DELETE CASCADE
);

-- The version MssqlVersionedPersistence reads (GlobalOption Name 'Version', as text), set as
-- MssqlPersistence.SetGlobalOption sets an option.
DELETE FROM [GlobalOption] WHERE [Name] = 'Version';
INSERT INTO [GlobalOption] ([Name], [Value]) VALUES ('Version', '12');
