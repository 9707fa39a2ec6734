-- The database of Timesheet Tracker, created by ConnectDB.OpenConnection when the file is new.
-- Booleans are 'True'/'False' text, dates Unix seconds (REAL), durations and times of day whole
-- seconds; OpenTime/CloseTime -1 = unset, CheckOutDate 0 = not clocked out.

create table [Gender] (
    [GenderID] integer primary key,
    [GenderName] text not null);

create table [PayeeType] (
    [PayeeTypeID] integer primary key,
    [PayeeTypeName] text not null);

create table [Position] (
    [PositionID] integer primary key,
    [PositionName] text not null unique collate nocase);

create table [Manager] (
    [Username] text primary key collate nocase,
    [Password] text not null,
    [FirstName] text not null default '',
    [LastName] text not null default '',
    [Birthday] real not null default 0,
    [GenderID] integer not null default 1,
    [Address] text not null default '',
    [Email] text not null default '',
    [Phone] text not null default '',
    [Question] text not null default '',
    [Answer] text not null default '',
    [SecretEmail] text not null default '',
    [SecretKey] text not null default '');

create table [User] (
    [UserID] integer primary key,
    [Username] text not null unique collate nocase,
    [Password] text not null default '',
    [Code] text not null default '',
    [FirstName] text not null default '',
    [LastName] text not null default '',
    [Birthday] real not null default 0,
    [GenderID] integer not null default 0,
    [PositionID] integer not null default 0,
    [Phone] text not null default '',
    [Email] text not null default '',
    [Address] text not null default '',
    [City] text not null default '',
    [State] text not null default '',
    [Zipcode] text not null default '',
    [PayeeTypeID] integer not null default 0,
    [HrsRate] real not null default 0,
    [OvertimeRate] real not null default 0,
    [IsActive] text not null default 'True',
    [UseDefaultWorkingTime] text not null default 'True');

-- A barcode code, when given, names one employee.
create unique index [UserCode] on [User] ([Code]) where [Code] <> '';

create table [Clock] (
    [CheckID] integer primary key,
    [UserID] integer not null,
    [CheckInDate] real not null,
    [CheckOutDate] real not null default 0,
    [Duration] integer not null default 0,
    [HrsRate] real not null default 0,
    [IsOvertime] text not null default 'False',
    [CheckInNote] text not null default '',
    [CheckOutNote] text not null default '');

create table [WorkingTime] (
    [UserID] integer not null,
    [WeekDay] text not null,
    [WorkingShift] integer not null,
    [OpenTime] real not null default -1,
    [CloseTime] real not null default -1,
    [IsWorking] text not null default 'True',
    unique ([UserID], [WeekDay], [WorkingShift]));

create table [CheckWorkingTime] (
    [CheckWorkingTimeID] integer primary key,
    [CheckID] integer not null,
    [WorkingShift] integer not null,
    [OpenTime] real not null,
    [CloseTime] real not null,
    [Duration] real not null default 0);

create table [CheckWarning] (
    [CheckWarningID] integer primary key,
    [CheckWorkingTimeID] integer not null,
    [Warning] text not null,
    [Value] text not null default '',
    [Note] text not null default '',
    [ViolationDate] real not null default 0,
    [Action] text not null default '',
    [ActionDate] real not null default -1,
    [IsViolation] text not null default 'False');

create table [PayPeriod] (
    [PayPeriodID] integer primary key,
    [UserID] integer not null,
    [AdjustedHour] integer not null default 0,
    [AdjustedRate] real not null default 0,
    [DateExpired] real not null,
    unique ([UserID], [DateExpired]));

create table [Setting] (
    [Name] text primary key,
    [Value] text not null default '');

-- First-start rows. The admin password is the MD5 (lowercase hex) of "admin".
insert into [Manager] ([Username], [Password], [FirstName], [Birthday], [GenderID])
    values ('admin', '21232f297a57a5a743894a0e4a801fc3', 'Admin', 0, 1);

insert into [Gender] ([GenderID], [GenderName]) values (1, 'Male'), (2, 'Female');
insert into [PayeeType] ([PayeeTypeID], [PayeeTypeName]) values (1, 'Hourly'), (2, 'Salary');
insert into [Position] ([PositionID], [PositionName]) values (1, 'Staff');

insert into [Setting] ([Name], [Value]) values
    ('UsingBarcode', 'False'),
    ('RequiredPassword', 'True'),
    ('CheckInWithOvertime', 'False'),
    ('YourCompanyName', 'Your Company'),
    ('ShowQuickGuide', 'True'),
    ('DefaultUserPassword', '123456'),
    ('CurrentLanguage', '0'),
    ('BarcodeType', 'CODE128'),
    ('BarcodeWidth', '300'),
    ('BarcodeHeight', '100'),
    ('BarcodeIncludeLable', 'True'),
    ('BarcodeLabelPosition', 'BOTTOMCENTER'),
    ('BarcodeLabelFontSize', '10'),
    ('EmailAccount', ''),
    ('EmailPassword', ''),
    ('ClientID', ''),
    ('ClientSecret', '');

-- The default working time (user -1): every weekday, shifts 1 to 4, unset times, working.
insert into [WorkingTime] ([UserID], [WeekDay], [WorkingShift], [OpenTime], [CloseTime], [IsWorking])
    select -1, d.[WeekDay], s.[WorkingShift], -1, -1, 'True'
    from (select 'Sunday' as [WeekDay] union all select 'Monday' union all select 'Tuesday'
          union all select 'Wednesday' union all select 'Thursday' union all select 'Friday'
          union all select 'Saturday') d,
         (select 1 as [WorkingShift] union all select 2 union all select 3 union all select 4) s;
