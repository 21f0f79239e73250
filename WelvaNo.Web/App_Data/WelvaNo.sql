-- WelvaNo database for PostgreSQL: tables, views and the data that a new site needs.
-- Loaded by scripts/services when the database is missing.

CREATE TABLE "AuthInfo" (
    "id" serial PRIMARY KEY,
    "Parid" integer,
    "Name" text,
    "DelFlag" smallint,
    "Url" text,
    "ActionMethodName" text,
    "ControllerName" text,
    "Sort" text,
    "ModifiedTime" timestamp
);

CREATE TABLE "Department" (
    "id" serial PRIMARY KEY,
    "DepartName" text,
    "ModifiedTime" timestamp
);

CREATE TABLE "EMail" (
    "id" integer PRIMARY KEY,
    "Title" text,
    "Con" text,
    "SendID" integer,
    "SendName" text,
    "RecipientID" integer,
    "RecipientName" text,
    "Subtime" timestamp
);

CREATE TABLE "Publicity" (
    "id" integer PRIMARY KEY,
    "Title" text,
    "Con" text,
    "UserID" integer,
    "Subtime" timestamp
);

CREATE TABLE "R_Role_Auth" (
    "id" serial PRIMARY KEY,
    "RoleID" integer NOT NULL,
    "AuthID" integer NOT NULL
);

CREATE TABLE "R_User_Department" (
    "id" serial PRIMARY KEY,
    "UserID" integer NOT NULL,
    "DepartID" integer NOT NULL
);

CREATE TABLE "R_User_Role" (
    "id" integer PRIMARY KEY,
    "UserID" integer NOT NULL,
    "RoleID" integer NOT NULL
);

CREATE TABLE "Role" (
    "id" serial PRIMARY KEY,
    "RoleCode" text,
    "RoleName" text,
    "DelFlag" smallint,
    "SubTime" timestamp,
    "ModifiedOn" timestamp,
    "Sort" text,
    "RMark" text
);

CREATE TABLE "UserInfo" (
    "id" integer PRIMARY KEY,
    "UserCode" text,
    "UserName" text,
    "UserPwd" text,
    "UserIdCard" text,
    "UserPhone" text,
    "UState" integer,
    "Usex" text,
    "Umark" text
);

CREATE TABLE "Wage" (
    "id" serial PRIMARY KEY,
    "UserID" integer,
    "ImportTime" timestamp,
    "WageYear" integer,
    "WageMonth" integer,
    "WageType" integer,
    "Wage1" numeric(18,2),
    "Wage2" numeric(18,2),
    "Wage3" numeric(18,2),
    "Wage4" numeric(18,2),
    "Wage5" numeric(18,2),
    "Wage6" numeric(18,2),
    "Wage7" numeric(18,2),
    "Wage8" numeric(18,2),
    "Wage9" numeric(18,2),
    "Wage10" numeric(18,2),
    "Wage11" numeric(18,2),
    "Wage12" numeric(18,2),
    "Wage13" numeric(18,2),
    "Wage14" numeric(18,2),
    "Wage15" numeric(18,2),
    "Wage16" numeric(18,2),
    "Wage17" numeric(18,2),
    "Wage18" numeric(18,2),
    "Wage19" numeric(18,2),
    "Wage20" numeric(18,2),
    "Wage21" numeric(18,2),
    "Wage22" numeric(18,2),
    "Wage23" numeric(18,2),
    "Wage24" numeric(18,2),
    "Wage25" numeric(18,2),
    "Wage26" numeric(18,2),
    "Wage27" numeric(18,2),
    "Wage28" numeric(18,2),
    "Wage29" numeric(18,2),
    "Wage30" numeric(18,2),
    "Wage31" numeric(18,2),
    "Wage32" numeric(18,2),
    "Wage33" numeric(18,2),
    "Wage34" numeric(18,2),
    "Wage35" numeric(18,2),
    "Wage36" numeric(18,2),
    "Wage37" numeric(18,2),
    "Wage38" numeric(18,2),
    "Wage39" numeric(18,2),
    "Wage40" numeric(18,2),
    "Wmark" text
);

CREATE TABLE "Wage_ProContrast" (
    "id" serial PRIMARY KEY,
    "WagePro" text,
    "ContrastTable" text,
    "Translation" text,
    "Type" integer
);
CREATE VIEW "R_User_Depart" AS
SELECT u."id", u."UserCode", u."UserName", u."UserIdCard", u."UserPhone", u."UState", u."Usex", u."Umark", ud."UserID", ud."DepartID", d."DepartName"
FROM "UserInfo" u LEFT JOIN "R_User_Department" ud ON ud."UserID" = u."id" LEFT JOIN "Department" d ON d."id" = ud."DepartID";

CREATE VIEW "R_User_Publicity" AS
SELECT u."id" AS "pid", u."UserName", p."id", p."Title", p."Con", p."UserID", p."Subtime"
FROM "Publicity" p JOIN "UserInfo" u ON u."id" = p."UserID";

CREATE VIEW "R_User_Role_S" AS
SELECT u."id", u."UserName", ur."UserID", ur."RoleID", r."RoleName", u."UserCode"
FROM "UserInfo" u LEFT JOIN "R_User_Role" ur ON ur."UserID" = u."id" LEFT JOIN "Role" r ON r."id" = ur."RoleID";

CREATE VIEW "R_User_Wage" AS
SELECT u."UserCode", u."UserName", w.*
FROM "Wage" w LEFT JOIN "UserInfo" u ON u."id" = w."UserID";

INSERT INTO "Department" ("DepartName", "ModifiedTime") VALUES ('办公室', now()), ('教务处', now()), ('财务处', now()), ('见习人员', now());

-- 管理员：登录帐号 13800000000（或身份证号 110101198001010011），密码 111111
INSERT INTO "UserInfo" VALUES (1, 'admin', '管理员', '96E79218965EB72C92A549DD5A330112', '110101198001010011', '13800000000', 1, '男', '系统管理员');
INSERT INTO "R_User_Department" ("UserID", "DepartID") VALUES (1, 1);

INSERT INTO "Role" ("RoleCode", "RoleName", "DelFlag", "SubTime", "Sort", "RMark") VALUES ('admin', '系统管理员', 0, now(), '01', '拥有全部权限');
INSERT INTO "R_User_Role" VALUES (1, 1, 1);

INSERT INTO "AuthInfo" ("id", "Parid", "Name", "DelFlag", "Url", "ControllerName", "ActionMethodName", "Sort", "ModifiedTime") VALUES
(1, NULL, '系统管理', 0, NULL, NULL, NULL, '01', now()),
(2, 1, '角色管理', 0, '/Role/Index', 'Role', 'Index', '0101', now()),
(3, 1, '权限设置', 0, '/Role/AuthSetting', 'Role', 'AuthSetting', '0102', now()),
(4, 1, '人员角色', 0, '/Role/RoleSetting', 'Role', 'RoleSetting', '0103', now()),
(5, NULL, '人员管理', 0, NULL, NULL, NULL, '02', now()),
(6, 5, '人员信息', 0, '/UserInfo/Index', 'UserInfo', 'Index', '0201', now()),
(7, 5, '密码管理', 0, '/UserInfo/ManagePwd', 'UserInfo', 'ManagePwd', '0202', now()),
(8, 5, '修改密码', 0, '/UserInfo/ModifyPwd', 'UserInfo', 'ModifyPwd', '0203', now()),
(9, NULL, '消息中心', 0, NULL, NULL, NULL, '03', now()),
(10, 9, '公告管理', 0, '/Message/Publicity', 'Message', 'Publicity', '0301', now()),
(11, 9, '站内邮件', 0, '/Message/EMail', 'Message', 'EMail', '0302', now()),
(12, NULL, '数据导入', 0, NULL, NULL, NULL, '04', now()),
(13, 12, '工资导入', 0, '/Wage/ImportWage', 'Wage', 'ImportWage', '0401', now()),
(14, 12, '奖学金导入', 0, '/Wage/ImportBonus', 'Wage', 'ImportBonus', '0402', now()),
(15, 12, '代发导入', 0, '/Wage/ImportAgency', 'Wage', 'ImportAgency', '0403', now()),
(16, 12, '离退休导入', 0, '/Wage/ImportRetired', 'Wage', 'ImportRetired', '0404', now()),
(17, NULL, '工资查询', 0, NULL, NULL, NULL, '05', now()),
(18, 17, '个人工资', 0, '/Wage/PersonWage', 'Wage', 'PersonWage', '0501', now()),
(19, 17, '代发查询', 0, '/Wage/AgencyWage', 'Wage', 'AgencyWage', '0502', now()),
(20, 17, '离退休查询', 0, '/Wage/RetiredWage', 'Wage', 'RetiredWage', '0503', now()),
(21, 17, '部门工资', 0, '/Wage/DepartWage', 'Wage', 'DepartWage', '0504', now()),
(22, 17, '项目合计', 0, '/Wage/ProjectWage', 'Wage', 'ProjectWage', '0505', now()),
(23, 17, '年度汇总', 0, '/Wage/AnnSaSumWage', 'Wage', 'AnnSaSumWage', '0506', now()),
(24, NULL, '数据维护', 0, NULL, NULL, NULL, '06', now()),
(25, 24, '奖学金修改', 0, '/Wage/ModifyBonus', 'Wage', 'ModifyBonus', '0601', now()),
(26, 24, '工资备注', 0, '/Wage/WageMark', 'Wage', 'WageMark', '0602', now());
ALTER SEQUENCE "AuthInfo_id_seq" RESTART WITH 27;

INSERT INTO "R_Role_Auth" ("RoleID", "AuthID") SELECT 1, "id" FROM "AuthInfo";

-- 工资项目：Type 1 工资，2 奖学金，3 代发，4 离退休；导入时每项一列
INSERT INTO "Wage_ProContrast" ("WagePro", "ContrastTable", "Translation", "Type") VALUES
('Wage1', 'Wage', '基本工资', 1), ('Wage2', 'Wage', '岗位工资', 1), ('Wage3', 'Wage', '薪级工资', 1), ('Wage4', 'Wage', '绩效工资', 1),
('Wage5', 'Wage', '津贴补贴', 1), ('Wage6', 'Wage', '应发合计', 1), ('Wage7', 'Wage', '扣款合计', 1), ('Wage8', 'Wage', '实发工资', 1),
('Wage1', 'Wage', '奖学金', 2),
('Wage1', 'Wage', '课时费', 3), ('Wage2', 'Wage', '加班费', 3), ('Wage3', 'Wage', '其他代发', 3), ('Wage4', 'Wage', '代发合计', 3),
('Wage1', 'Wage', '基本离退休费', 4), ('Wage2', 'Wage', '生活补贴', 4), ('Wage3', 'Wage', '其他补贴', 4), ('Wage4', 'Wage', '实发合计', 4);
