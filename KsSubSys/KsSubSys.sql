-- KsSubSys database: schema, stored procedures and seed. SQL Server takes it as it stands
-- (batches split by GO); the stand-in in stubs/ builds its SQLite file from it.
create table UserTable (
	User_ID int not null primary key,
	User_Name nvarchar(100) not null,
	User_Pass nvarchar(100) not null,
	User_Zname nvarchar(50),
	User_bm nvarchar(50),
	User_tkqx nvarchar(200),
	User_qx nvarchar(500),
	User_flag bit not null,
	User_Tel nvarchar(50),
	User_Memo nvarchar(200),
	User_dj nvarchar(10),
	User_Man nvarchar(10),
	User_UpFile nvarchar(10),
	User_TkRead nvarchar(200)
)
go
create table DetailLog (User_ID int, Computer_Name nvarchar(100), Computer_IP nvarchar(50), Begin_Time datetime, End_Time datetime)
go
create table EvildLog (Evild_Name nvarchar(100), Evild_Time datetime, Evild_Event nvarchar(500), Evild_CName nvarchar(100), Evild_IP nvarchar(50))
go
create table OperateLog (User_ID int, DO_COM nvarchar(100), DO_IP nvarchar(50), DO_Event nvarchar(500))
go
create table producte_user (User_Name nvarchar(100), Host_IP nvarchar(50), Host_Name nvarchar(100), Producte_Work nvarchar(100), Producte_Name nvarchar(100), User_Zname nvarchar(50), Do_Time nvarchar(50))
go
create table Sysworry (Message nvarchar(2000), Do_Time nvarchar(50), From_Name nvarchar(100))
go
create table Sub_Type (Type_ID int not null primary key, Type_Name nvarchar(50) not null)
go
create table subject_Kcfl_1 (sub_ID int not null primary key, Sub_type int not null, Sub_nd int not null, Sub_sfsh int not null, sub_count int not null, sub_cbh nvarchar(20) not null, Sub_tm nvarchar(2000) not null)
go
create procedure Inser_Delog @User_ID int, @Computer_Name nvarchar(100), @Computer_IP nvarchar(50), @Begin_Time datetime, @End_Time datetime
as
insert into DetailLog (User_ID, Computer_Name, Computer_IP, Begin_Time, End_Time) values (@User_ID, @Computer_Name, @Computer_IP, @Begin_Time, @End_Time)
go
create procedure Inser_EvildLog @Evild_Name nvarchar(100), @Evild_Time datetime, @Evild_Event nvarchar(500), @Evild_CName nvarchar(100), @Evild_IP nvarchar(50)
as
insert into EvildLog (Evild_Name, Evild_Time, Evild_Event, Evild_CName, Evild_IP) values (@Evild_Name, @Evild_Time, @Evild_Event, @Evild_CName, @Evild_IP)
go
create procedure Insert_Operate @User_ID int, @DO_COM nvarchar(100), @DO_IP nvarchar(50), @DO_Event nvarchar(500)
as
insert into OperateLog (User_ID, DO_COM, DO_IP, DO_Event) values (@User_ID, @DO_COM, @DO_IP, @DO_Event)
go
-- Demo account teacher / 123456, both stored as syspublic.TextAddWordPass gives them.
insert into UserTable values (1, N'qx7gllt@elxgdqee', N'bdehve@b@mq7gxg*', N'演示教师', N'教务处', N'1', N'1?1>1>1>1/2?1>0>0>0', 1, N'', N'', N'2', N'0', N'1', N'1')
go
insert into Sub_Type values (1, N'单项选择题'), (2, N'多项选择题'), (3, N'判断题')
go
insert into subject_Kcfl_1 values
(101, 1, 19, 0, 0, N'01', N'单选题101（范围01，易）'),
(102, 1, 19, 0, 0, N'01', N'单选题102（范围01，易）'),
(103, 1, 19, 0, 1, N'01', N'单选题103（范围01，易）'),
(104, 1, 179, 0, 0, N'01', N'单选题104（范围01，中）'),
(105, 1, 179, 0, 0, N'01', N'单选题105（范围01，中）'),
(106, 1, 179, 0, 1, N'01', N'单选题106（范围01，中）'),
(107, 1, 180, 0, 0, N'01', N'单选题107（范围01，难）'),
(108, 1, 180, 0, 0, N'01', N'单选题108（范围01，难）'),
(109, 1, 180, 0, 1, N'01', N'单选题109（范围01，难）'),
(110, 1, 19, 0, 0, N'02', N'单选题110（范围02，易）'),
(111, 1, 19, 0, 0, N'02', N'单选题111（范围02，易）'),
(112, 1, 19, 0, 1, N'02', N'单选题112（范围02，易）'),
(113, 1, 179, 0, 0, N'02', N'单选题113（范围02，中）'),
(114, 1, 179, 0, 0, N'02', N'单选题114（范围02，中）'),
(115, 1, 179, 0, 1, N'02', N'单选题115（范围02，中）'),
(116, 1, 180, 0, 0, N'02', N'单选题116（范围02，难）'),
(117, 1, 180, 0, 0, N'02', N'单选题117（范围02，难）'),
(118, 1, 180, 0, 1, N'02', N'单选题118（范围02，难）'),
(301, 3, 19, 0, 0, N'01', N'判断题301（范围01，易）'),
(302, 3, 19, 0, 0, N'01', N'判断题302（范围01，易）'),
(303, 3, 179, 0, 0, N'01', N'判断题303（范围01，中）'),
(304, 3, 179, 0, 0, N'01', N'判断题304（范围01，中）'),
(305, 3, 180, 0, 0, N'01', N'判断题305（范围01，难）'),
(306, 3, 180, 0, 0, N'01', N'判断题306（范围01，难）'),
(307, 3, 19, 0, 0, N'02', N'判断题307（范围02，易）'),
(308, 3, 19, 0, 0, N'02', N'判断题308（范围02，易）'),
(309, 3, 179, 0, 0, N'02', N'判断题309（范围02，中）'),
(310, 3, 179, 0, 0, N'02', N'判断题310（范围02，中）'),
(311, 3, 180, 0, 0, N'02', N'判断题311（范围02，难）'),
(312, 3, 180, 0, 0, N'02', N'判断题312（范围02，难）'),
(201, 2, 19, 0, 0, N'01', N'多选题201（范围01，易）'),
(202, 2, 19, 0, 0, N'01', N'多选题202（范围01，易）'),
(203, 2, 179, 1, 0, N'01', N'多选题203（范围01，中，未审核）')
go
