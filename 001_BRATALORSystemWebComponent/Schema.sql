-- BRATALOR.SystemWebComponent: the tables that the component reads and writes (SQL Server)

create table SYS_AppModules (
    ModuleId int identity(1,1) primary key,
    ModuleCode nvarchar(50),
    ModuleName nvarchar(100),
    ModuleDesc nvarchar(500),
    SortId int,
    CreatedDate datetime,
    LogoFileName nvarchar(200),
    StartPageUrl nvarchar(200),
    PrivilegeList nvarchar(1000),
    StatusCode nvarchar(20)
);

create table SYS_ResourceNodeType (
    NodeTypeId int identity(1,1) primary key,
    SortId int,
    NodeTypeCode nvarchar(50),
    NodeTypeName nvarchar(100),
    NodeTypeUrl nvarchar(200)
);

create table SYS_User_MAINAPP (
    UserID int identity(1,1) primary key,
    LoginName nvarchar(50),
    LoginPassword nvarchar(100),
    FullName nvarchar(100),
    TypeCode nvarchar(20),
    StatusCode nvarchar(20),
    Gender nvarchar(1),
    Email nvarchar(100),
    Telephone nvarchar(50),
    CountryCode nvarchar(20),
    City nvarchar(50),
    StreetAddress nvarchar(200),
    ZipCode nvarchar(20),
    Groups nvarchar(200),
    PhotoPath nvarchar(200),
    Description nvarchar(500),
    InternalDescription nvarchar(500),
    ExtData ntext,
    Attribute01 nvarchar(200),
    Attribute02 nvarchar(200),
    Attribute03 nvarchar(200),
    Attribute04 nvarchar(200),
    Attribute05 nvarchar(200),
    CreatedBy nvarchar(50),
    CreatedDate datetime,
    UpdatedBy nvarchar(50),
    UpdatedDate datetime
);

create table SYS_ModulePrivilege (
    PrivilegeId int identity(1,1) primary key,
    UserId int,
    ModuleCode nvarchar(50),
    PrivilegeData nvarchar(1000)
);

create table SYS_ResourceTree_MAINAPP (
    ResourceTreeID int identity(1,1) primary key,
    ParentID int,
    IDTree nvarchar(500),
    Code nvarchar(50),
    Name nvarchar(100),
    TypeCode nvarchar(50),
    StatusCode nvarchar(20),
    OrderNumber int,
    ExtPath nvarchar(500),
    ShortExtData nvarchar(1000),
    Description nvarchar(500),
    InternalDescription nvarchar(500)
);

create table SYS_SystemSetting (
    SystemSettingID int identity(1,1) primary key,
    SystemSettingCode nvarchar(50),
    SystemSettingValue nvarchar(1000),
    LargeSystemSettingValue ntext,
    SwitchCode nvarchar(20),
    CreatedBy nvarchar(50),
    CreatedDate datetime,
    UpdatedBy nvarchar(50),
    UpdatedDate datetime
);

create table SYS_PageClickLog (
    ClickLogID int identity(1,1) primary key,
    UserID int,
    ClickDate datetime,
    FromIP nvarchar(50),
    PageName nvarchar(200),
    ModuleName nvarchar(100),
    ClickPath nvarchar(500),
    RefUrl nvarchar(500),
    PostData ntext,
    Parameter nvarchar(1000)
);
