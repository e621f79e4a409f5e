-- Database of the MethodicConstructor program (PostgreSQL): one table per entity class of
-- DataAccess.Entities, named as the class, columns named as its properties. Enumerations are stored
-- as integers. Passwords are stored as the hex SHA-256 hash of the text (User.HashPassword).

CREATE TABLE "User" (
    "Id" bigserial PRIMARY KEY,
    "Login" text,
    "Password" text,
    "Name" text,
    "Rights" integer NOT NULL DEFAULT 0,
    "UserSystem" integer NOT NULL DEFAULT 0
);

CREATE TABLE "Methodic" (
    "Id" bigserial PRIMARY KEY,
    "Name1" text,
    "Name2" text,
    "Status" integer NOT NULL DEFAULT 0,
    "IdMethodicGroup" bigint,
    "IdMethodicCmptGroup" bigint,
    "IdFilterFunction" bigint,
    "Description" text
);

CREATE TABLE "MethodicGroup" (
    "Id" bigserial PRIMARY KEY,
    "Name1" text,
    "Name2" text
);

CREATE TABLE "MethodicCmptGroup" (
    "Id" bigserial PRIMARY KEY,
    "Name1" text,
    "Name2" text,
    "DeviceModelName" text,
    "IdAnalisysTemplate" bigint
);

CREATE TABLE "AnalisysTemplate" (
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "DeviceModelName" text,
    "IdResource" bigint
);

CREATE TABLE "Resource" (
    "Id" bigserial PRIMARY KEY,
    "Name" text
);

CREATE TABLE "FilterFunction" (
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "DeviceModelName" text,
    "ClassPath" text,
    "ExePath" text,
    "IdResource" bigint
);

CREATE TABLE "FilterFunctionParameter" (
    "Id" bigserial PRIMARY KEY,
    "IdFilterFunction" bigint NOT NULL,
    "Name" text,
    "Designation" text
);

CREATE TABLE "FilterFunctionParameterValue" (
    "Id" bigserial PRIMARY KEY,
    "IdMethodic" bigint NOT NULL,
    "IdFilterFunctionParameter" bigint NOT NULL,
    "Value" text
);

CREATE TABLE "Biomaterial" (
    "Id" bigserial PRIMARY KEY,
    "Designation" text,
    "Name1" text,
    "Name2" text,
    "SystemType" integer NOT NULL DEFAULT 0
);

CREATE TABLE "MethodicBiomaterial" (
    "Id" bigserial PRIMARY KEY,
    "IdMethodic" bigint NOT NULL,
    "IdBiomaterial" bigint NOT NULL
);

CREATE TABLE "EnumerableValue" (
    "Id" bigserial PRIMARY KEY,
    "Designation" text,
    "Value1" text,
    "Value2" text
);

CREATE TABLE "EnumerableValueGroup" (
    "Id" bigserial PRIMARY KEY,
    "Name" text
);

CREATE TABLE "EnumerableValueInGroup" (
    "Id" bigserial PRIMARY KEY,
    "IdGroup" bigint NOT NULL,
    "IdEnumerableValue" bigint NOT NULL
);

CREATE TABLE "Test" (
    "Id" bigserial PRIMARY KEY,
    "IdMethodic" bigint NOT NULL,
    "Designation" text,
    "Name1" text,
    "Name2" text,
    "TestType" integer NOT NULL DEFAULT 0
);

CREATE TABLE "TestAvailableValue" (
    "Id" bigserial PRIMARY KEY,
    "IdTest" bigint NOT NULL,
    "IdEnumerableValue" bigint NOT NULL
);

CREATE TABLE "Matrix" (
    "Id" bigserial PRIMARY KEY,
    "IdMethodic" bigint NOT NULL,
    "Name" text
);

CREATE TABLE "MatrixResultColumn" (
    "Id" bigserial PRIMARY KEY,
    "IdMatrix" bigint NOT NULL,
    "Name" text,
    "IdMatrixAutoFill" bigint
);

CREATE TABLE "MatrixAutoFillFunction" (
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "IsForEnumTest" integer NOT NULL DEFAULT 0,
    "ClassPath" text,
    "ExePath" text,
    "IdResource" bigint
);

CREATE TABLE "MatrixAutoFillEnumValue" (
    "Id" bigserial PRIMARY KEY,
    "IdMatrixAutoFillFunction" bigint NOT NULL,
    "ValueCode" text,
    "IdEnumerableValue" bigint NOT NULL
);

CREATE TABLE "Channel" (
    "Id" bigserial PRIMARY KEY,
    "IdMethodic" bigint NOT NULL,
    "MixDesignation" text,
    "ChannelDesignation" text,
    "CalibrationPriority" integer NOT NULL DEFAULT 0
);

-- The administrator of the program: login admin, password admin (E_UserRights.Administrator = 0,
-- E_UserSystem.Constructor = 0).
INSERT INTO "User" ("Login", "Password", "Name", "Rights", "UserSystem")
VALUES ('admin', '8c6976e5b5410415bde908bd4dee15dfb167a9c873fc4bb8a81f6f2ab448a918', 'Администратор', 0, 0);
