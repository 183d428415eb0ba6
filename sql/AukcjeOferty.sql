-- Schemat bazy modułu aukcji Allegro: tabele, funkcje i procedury, których używają ProcedurySQL i RequesyRest.

CREATE TABLE dbo.AUK_SYSTEMY
(
    ID_SYSTEMU int NOT NULL PRIMARY KEY,
    TRYB varchar(1) NULL,
    DEBUG int NULL
)
GO

CREATE TABLE dbo.AUK_KONFIGURACJA
(
    ID_KONFIGURACJI int NOT NULL PRIMARY KEY,
    TOKEN varchar(max) NULL,
    TOKEN_WAZNY_DO datetime NULL
)
GO

CREATE TABLE dbo.AUK_KONFIGURACJA_POZ
(
    ID_KONFIGURACJI int NOT NULL,
    KOD varchar(100) NOT NULL,
    WARTOSC varchar(500) NULL
)
GO

CREATE TABLE dbo.AUK_ALL_AUKCJE
(
    ID int NOT NULL PRIMARY KEY,
    ID_KONTA int NOT NULL,
    NUMER_AUKCJI varchar(50) NULL,
    KOD_STATUSU varchar(1) NULL,
    REST int NULL,
    IMPORTOWANA int NULL
)
GO

CREATE TABLE dbo.AUK_ALL_AUKCJE_POLA
(
    ID_AUKCJI int NOT NULL,
    FID_NUMER int NOT NULL,
    TYP int NOT NULL,
    WARTOSC varchar(max) NULL,
    OPCJE int NULL
)
GO

CREATE TABLE dbo.AUK_ALL_AUKCJE_POLA_TMP
(
    ID_AUKCJI int NOT NULL,
    FID_NUMER int NOT NULL,
    TYP int NOT NULL,
    WARTOSC varchar(max) NULL,
    OPCJE int NULL
)
GO

CREATE TABLE dbo.AUK_ALL_AUKCJE_ZDJECIA
(
    ID_AUKCJI int NOT NULL,
    ID_KONTA int NOT NULL,
    URL varchar(500) NOT NULL,
    MINIATURA int NOT NULL
)
GO

CREATE TABLE dbo.AUK_ALL_DANE_DOSTAWY
(
    shipmentId varchar(50) NOT NULL PRIMARY KEY,
    shipmentName varchar(200) NULL
)
GO

CREATE TABLE dbo.AUK_ALL_LOG
(
    REQUEST varchar(max) NULL,
    REQUEST_DATA datetime NULL,
    RESPONSE varchar(max) NULL,
    RESPONSE_DATA datetime NULL,
    ERROR_MSG varchar(max) NULL
)
GO

CREATE TABLE dbo.AUK_ALL_OFERTY_POBRANE_TMP
(
    ID int NULL,
    GUID_SESJI varchar(50) NULL,
    NUMER_AUKCJI varchar(50) NULL,
    TYTUL varchar(200) NULL,
    KATEGORIA varchar(50) NULL,
    URL_ZJDECIA varchar(500) NULL,
    TRYB varchar(50) NULL,
    CENA_KT varchar(20) NULL,
    CENA_MAX varchar(20) NULL,
    CENA_MIN varchar(20) NULL,
    CENA_WYW varchar(20) NULL,
    LICYTUJACY int NULL,
    ILOSC int NULL,
    SPRZEDANO int NULL,
    OBSERWACJI int NULL,
    WIZYT int NULL,
    STATUS varchar(30) NULL,
    DATA_UTWORZENIA datetime NULL,
    DATA_ZAKONCZENIA datetime NULL,
    REKLAMACJE varchar(50) NULL,
    ZWROTY varchar(50) NULL,
    GWARANCJE varchar(50) NULL,
    DODATKOWE_USLUGI varchar(50) NULL,
    ID_ZEW varchar(8000) NULL,
    DATA_POBRANIA datetime NULL,
    ID_KONTA int NULL
)
GO

CREATE FUNCTION dbo.AUK_Func_PodajTrybSystemu(@id int)
RETURNS varchar(1)
AS
BEGIN
    RETURN (select TRYB from dbo.AUK_SYSTEMY where ID_SYSTEMU = @id)
END
GO

CREATE FUNCTION dbo.AUK_Func_PodajRESTApiHeaderAuthBearer(@IdKonta int)
RETURNS varchar(max)
AS
BEGIN
    RETURN (select 'Authorization: Bearer ' + TOKEN from dbo.AUK_KONFIGURACJA where ID_KONFIGURACJI = @IdKonta)
END
GO

CREATE FUNCTION dbo.AUK_Func_CheckAuthBearer(@idkonta int)
RETURNS int
AS
BEGIN
    RETURN (select case when TOKEN_WAZNY_DO > getdate() then 1 else 0 end from dbo.AUK_KONFIGURACJA where ID_KONFIGURACJI = @idkonta)
END
GO

CREATE PROCEDURE dbo.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest
    @ID_Aukcji int,
    @sellFormId int,
    @sellFormResType int,
    @sellFormVal varchar(max),
    @sellFormOptions int
AS
BEGIN
    delete from dbo.AUK_ALL_AUKCJE_POLA where ID_AUKCJI = @ID_Aukcji and FID_NUMER = @sellFormId;
    insert into dbo.AUK_ALL_AUKCJE_POLA (ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE)
        values (@ID_Aukcji, @sellFormId, @sellFormResType, @sellFormVal, @sellFormOptions);
END
GO

CREATE PROCEDURE dbo.AUK_ALL_UsunPoleAukcjiRest
    @ID_Aukcji int,
    @sellFormId int,
    @restTyp int
AS
BEGIN
    delete from dbo.AUK_ALL_AUKCJE_POLA where ID_AUKCJI = @ID_Aukcji and FID_NUMER = @sellFormId and TYP = @restTyp;
END
GO

CREATE PROCEDURE dbo.AUK_ALL_ZapiszZdjecieRestFID
    @ID_Aukcji int,
    @id_konta int,
    @url varchar(500),
    @miniatura int,
    @errorMessage varchar(500)
AS
BEGIN
    delete from dbo.AUK_ALL_AUKCJE_ZDJECIA where ID_AUKCJI = @ID_Aukcji and @miniatura = 1;
    insert into dbo.AUK_ALL_AUKCJE_ZDJECIA (ID_AUKCJI, ID_KONTA, URL, MINIATURA)
        values (@ID_Aukcji, @id_konta, @url, @miniatura);
END
GO

CREATE PROCEDURE dbo.AUK_ALL_SkopiujPolaRestDoTMP
    @ID_Aukcji int
AS
BEGIN
    delete from dbo.AUK_ALL_AUKCJE_POLA_TMP where ID_AUKCJI = @ID_Aukcji;
    insert into dbo.AUK_ALL_AUKCJE_POLA_TMP (ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE)
        select ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE from dbo.AUK_ALL_AUKCJE_POLA where ID_AUKCJI = @ID_Aukcji;
END
GO

CREATE PROCEDURE dbo.AUK_ALL_PrzywrocPolaRestTMP
    @ID_Aukcji int
AS
BEGIN
    delete from dbo.AUK_ALL_AUKCJE_POLA where ID_AUKCJI = @ID_Aukcji;
    insert into dbo.AUK_ALL_AUKCJE_POLA (ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE)
        select ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE from dbo.AUK_ALL_AUKCJE_POLA_TMP where ID_AUKCJI = @ID_Aukcji;
END
GO
