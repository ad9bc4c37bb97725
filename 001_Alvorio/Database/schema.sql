-- vDataScraper database (SQLite): every table of DataScraperEntities and the lookups the code reads.
-- ./run.sh creates the database from this file when it is missing.
PRAGMA encoding = 'UTF-8';
-- the site reads while the scraper's threads write (and a paused run may hold its write lock): readers must not wait
PRAGMA journal_mode = WAL;
CREATE TABLE ActualSession (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  SourceServerId int NOT NULL,
  Url nvarchar,
  IsIndexUrl bit NOT NULL,
  CreateDate datetime,
  WhosUrl int
);
CREATE TABLE Address (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Name nvarchar,
  UirProvinceName nvarchar,
  UirCantonName nvarchar,
  UirMunicipalityName nvarchar,
  UirStreetName nvarchar,
  UirPartName nvarchar,
  UirStreetHouseNumber nvarchar,
  UirZipCode nvarchar,
  UirLatitude real,
  UirLongitude real,
  IsAdvertiser bit,
  CountryCode nvarchar
);
CREATE TABLE Advertiser (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Name nvarchar,
  SourceUrl nvarchar,
  SourceServerId int NOT NULL,
  OwnId nvarchar,
  LogoUrl nvarchar,
  AddressId integer REFERENCES Address(ID),
  WWW nvarchar,
  Info nvarchar,
  CreateDate datetime,
  ModifyDate datetime,
  Email nvarchar,
  Telephone nvarchar,
  MotherId integer,
  AddressText nvarchar,
  ObjectAssociationId integer
);
CREATE TABLE Attribute (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Value nvarchar,
  GroupId int,
  Priority int,
  DescribingType bit,
  Important bit
);
CREATE TABLE Errors (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  SourceUrl nvarchar,
  SourceServerId int NOT NULL,
  Category int,
  Value nvarchar,
  CreateDate datetime
);
CREATE TABLE Operation (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Value nvarchar
);
CREATE TABLE PriceUnit (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Value nvarchar,
  Priority int
);
CREATE TABLE Realty (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  TypeId int REFERENCES TypeRealty(ID),
  OperationId int REFERENCES Operation(ID),
  PriceNum int,
  PriceInfo nvarchar,
  PriceUnitId int REFERENCES PriceUnit(ID),
  PriceCurrency nvarchar,
  ContactId integer NOT NULL REFERENCES Contact(ID),
  ModifyDate datetime NOT NULL,
  CreateDate datetime,
  SourceUrl nvarchar,
  SourceServerId int NOT NULL,
  OwnId nvarchar,
  RealtyProcess int,
  AdvertiserId integer REFERENCES Advertiser(ID),
  AddressId integer REFERENCES Address(ID),
  EnergyLabelEnum int,
  EnergyLabelValue real,
  Cellar bit,
  FloorNum int,
  FloorsNum int,
  Garage bit,
  GarageCount int,
  Loggia bit,
  LoggiaArea int,
  ParkingLots bit,
  Terrace bit,
  TerraceArea int,
  AcceptanceYear int,
  Annuity int,
  BalconyArea int,
  Balcony bit,
  Basin bit,
  BasinArea int,
  Beds int,
  BeginningDate datetime,
  CeilingHeight real,
  CellarArea int,
  EasyAccess bit,
  Elevator bit,
  Equipment bit,
  FinishDate datetime,
  FirstTourDate datetime,
  FlatsNumber int,
  FloorArea int,
  FreeFlats int,
  FreeOffices int,
  GardenArea int,
  Garret bit,
  HouseCount int,
  Mortage bit,
  MortagePercent real,
  NoliveTotalArea int,
  ObjectAge int,
  ObjectCount int,
  Offices int,
  OfficesArea int,
  Parking int,
  Personal bit,
  ProductionArea int,
  ReadyDate datetime,
  ReconstructionYear int,
  SaleDate datetime,
  ShopArea int,
  Shops int,
  StoreArea int,
  UndergroundFloors int,
  UsableGroundArea int,
  WorkshopArea int,
  Caption nvarchar,
  Description nvarchar,
  BuildUpArea int,
  UsableArea int,
  LandArea int,
  CheckedDate datetime NOT NULL,
  AddressText nvarchar,
  PictureUrls nvarchar,
  AdvertiserContractId nvarchar,
  ObjectAssociationId integer
);
CREATE TABLE RealtyAttribute (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  RealtyId integer NOT NULL REFERENCES Realty(ID),
  AttributeId int NOT NULL REFERENCES Attribute(ID)
);
CREATE TABLE RealtyHistory (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  RealtyId integer NOT NULL REFERENCES Realty(ID),
  ModifyDate datetime NOT NULL,
  OperationId int NOT NULL,
  RealtyProcess int NOT NULL,
  PriceNum int,
  PriceUnitId int,
  PriceInfo nvarchar
);
CREATE TABLE ServerSetting (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  ParseSettingSerialized nvarchar,
  ModifyDate datetime,
  SourceServerId int NOT NULL,
  Name nvarchar
);
CREATE TABLE TypeRealty (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Value nvarchar,
  Priority int
);
CREATE TABLE Contact (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  CreateDate datetime,
  ModifyDate datetime NOT NULL,
  Email nvarchar,
  Telephone nvarchar,
  FirstName nvarchar,
  Surname nvarchar,
  TitleBefore nvarchar,
  TitleAfter nvarchar,
  SourceServerId int NOT NULL,
  SourceUrl nvarchar,
  PhotoUrl nvarchar,
  AdvertiserId integer REFERENCES Advertiser(ID),
  ObjectAssociationId integer
);
CREATE TABLE DictionaryErrors (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  DicKey nvarchar,
  DicValue nvarchar
);
CREATE TABLE ServerResult (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  CreateDate datetime,
  SourceServerId int,
  AllDetailUrlCount int,
  ErrorsCount int,
  UpdatedCount int,
  InsertedCount int,
  Message nvarchar,
  WhichMethod int,
  ParsingTime int,
  RealtyCount int,
  BrokerCount int,
  AdvertiserCount int,
  ActualDetailUrlId integer
);
CREATE TABLE DictSerialized (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  CreateDate datetime,
  DicsSerialized nvarchar
);
CREATE TABLE ObjectAssociation (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  ObjectTypeEnum int,
  PercentMatch int
);
CREATE INDEX IX_Realty_Source ON Realty(SourceServerId, OwnId);
CREATE INDEX IX_RealtyAttribute_Realty ON RealtyAttribute(RealtyId);
CREATE INDEX IX_ActualSession_Source ON ActualSession(SourceServerId);

-- TypeRealty = PropertyTypeValue, Operation = PropertyOperationValue, PriceUnit = PriceUnitValue
INSERT INTO TypeRealty (ID, Value, Priority) VALUES (1, 'Byt', 1), (2, 'Dům', 2), (3, 'Pozemek', 3), (4, 'Komerční', 4), (5, 'Jiné', 5);
INSERT INTO Operation (ID, Value) VALUES (1, 'Prodej'), (2, 'Pronájem');
INSERT INTO PriceUnit (ID, Value, Priority) VALUES (1, 'za nemovitost', 1), (2, 'za měsíc', 2), (3, 'za m²', 3), (4, 'za m²/rok', 4),
 (6, 'za m²/měsíc', 6), (7, 'za hodinu', 7), (8, 'za rok', 8), (9, 'za den', 9);

-- Attribute = PropertyAttributeValue, GroupId = PropertyAttributeGroupValue (the group comments of PropertyAttributeValue.cs)
INSERT INTO Attribute (ID, Value, GroupId, Important) VALUES
 (1, 'Garsoniéra', 1, 1),
 (2, '1+kk', 1, 1),
 (3, '1+1', 1, 1),
 (4, '2+kk', 1, 1),
 (5, '2+1', 1, 1),
 (6, '3+kk', 1, 1),
 (7, '3+1', 1, 1),
 (8, '4+kk', 1, 1),
 (9, '4+1', 1, 1),
 (10, '5+kk', 1, 1),
 (11, '5+1', 1, 1),
 (12, 'Atypický', 1, 1),
 (55, '6+kk', 1, 1),
 (56, '6+1', 1, 1),
 (57, '7+kk', 1, 1),
 (58, '7+1', 1, 1),
 (59, 'Jiná dispozice', 1, 1),
 (13, 'Rodinný', 2, 1),
 (14, 'Činžovní', 2, 1),
 (15, 'Vila', 2, 1),
 (16, 'Kanceláře', 3, 1),
 (17, 'Obchodní prostory', 3, 1),
 (18, 'Sklady', 3, 1),
 (19, 'Výroba', 3, 1),
 (20, 'Restaurace', 3, 1),
 (21, 'Ubytování', 3, 1),
 (61, 'Jiné komerční', 3, 1),
 (69, 'Hala', 3, 1),
 (70, 'Technický objekt', 3, 1),
 (22, 'Bydlení', 4, 1),
 (23, 'Komerční pozemek', 4, 1),
 (24, 'Pole', 4, 1),
 (25, 'Zahrada', 4, 1),
 (26, 'Les', 4, 1),
 (60, 'Jiný pozemek', 4, 1),
 (54, 'Louka', 4, 1),
 (27, 'Památka', 5, 1),
 (28, 'Chata', 5, 1),
 (29, 'Garáž', 5, 1),
 (30, 'Zemědělská usedlost', 5, 1),
 (63, 'Chalupa', 5, 1),
 (64, 'Občanská vybavenost', 5, 1),
 (65, 'Rybník', 5, 1),
 (71, 'Vedlejší stavba', 5, 1),
 (72, 'Studna', 5, 1),
 (31, 'Řadový', 6, 0),
 (32, 'Samostatný', 6, 0),
 (33, 'Koncový', 6, 0),
 (67, 'Přízemní', 6, 0),
 (68, 'Nadzemní', 6, 0),
 (90, 'Rohový', 6, 0),
 (91, 'V bloku', 6, 0),
 (34, 'Novostavba', 7, 0),
 (35, 'Hrubá stavba', 7, 0),
 (36, 'Dobrý', 7, 0),
 (37, 'Před rekonstrukcí', 7, 0),
 (38, 'Projekt', 7, 0),
 (44, 'Po rekonstrukci', 7, 0),
 (45, 'Špatný', 7, 0),
 (46, 'Velmi dobrý', 7, 0),
 (39, 'Cihlová', 8, 0),
 (40, 'Panelová', 8, 0),
 (41, 'Dřevěná', 8, 0),
 (42, 'Kamenná', 8, 0),
 (43, 'Smíšená', 8, 0),
 (62, 'Nízkoenergetická', 8, 0),
 (66, 'Skeletová', 8, 0),
 (47, 'Osobní', 9, 0),
 (48, 'Družstevní', 9, 0),
 (49, 'Jiné vlastnictví', 9, 0),
 (50, 'Zařízeno', 10, 0),
 (51, 'Nezařízeno', 10, 0),
 (52, 'Částečně', 10, 0),
 (53, 'Lze zařídit', 10, 0),
 (73, '120V', 11, 0),
 (74, '230V', 11, 0),
 (75, '400V', 11, 0),
 (76, 'Individuální', 12, 0),
 (77, 'Plynovod', 12, 0),
 (78, 'Veřejná kanalizace', 13, 0),
 (79, 'ČOV', 13, 0),
 (80, 'Septik', 13, 0),
 (81, 'Jímka', 13, 0),
 (82, 'Lokální plynové', 14, 0),
 (83, 'Lokální tuhá paliva', 14, 0),
 (84, 'Lokální elektrické', 14, 0),
 (85, 'Ústřední plynové', 14, 0),
 (86, 'Ústřední tuhá paliva', 14, 0),
 (87, 'Ústřední elektrické', 14, 0),
 (88, 'Ústřední dálkové', 14, 0),
 (89, 'Jiné topení', 14, 0),
 (92, 'Centrum obce', 15, 0),
 (93, 'Klidná část obce', 15, 0),
 (94, 'Rušná část obce', 15, 0),
 (95, 'Okraj obce', 15, 0),
 (96, 'Sídliště', 15, 0),
 (97, 'Polosamota', 15, 0),
 (98, 'Samota', 15, 0),
 (99, 'Ochranné pásmo', 16, 0),
 (100, 'Národní park', 16, 0),
 (101, 'CHKO', 16, 0),
 (102, 'Betonová', 17, 0),
 (103, 'Dlážděná', 17, 0),
 (104, 'Asfaltová', 17, 0),
 (105, 'Neupravená', 17, 0),
 (106, 'Obytná', 18, 0),
 (107, 'Obytná a komerční', 18, 0),
 (108, 'Komerční zástavba', 18, 0),
 (109, 'Převážně komerční', 18, 0),
 (110, 'Průmyslová', 18, 0),
 (111, 'Venkovská', 18, 0),
 (112, 'Rekreační', 18, 0),
 (113, 'Rekreační nevyužívaná', 18, 0),
 (114, 'Telefon', 19, 0),
 (115, 'Internet', 19, 0),
 (116, 'Satelit', 19, 0),
 (117, 'Kabelová televize', 19, 0),
 (118, 'Kabelové rozvody', 19, 0),
 (119, 'Jiné telekomunikace', 19, 0),
 (120, 'Vlak', 20, 0),
 (121, 'Dálnice', 20, 0),
 (122, 'Silnice', 20, 0),
 (123, 'MHD', 20, 0),
 (124, 'Autobus', 20, 0),
 (125, 'Místní zdroj', 21, 0),
 (126, 'Dálkový vodovod', 21, 0);

-- The dictionaries as new Dictionaries() builds them, serialized with SettingsConstants.SerializeDictionary
INSERT INTO DictSerialized (CreateDate, DicsSerialized) VALUES ('2000-01-01 00:00:00', '<Dictionaries xmlns="http://schemas.datacontract.org/2004/07/MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters" xmlns:i="http://www.w3.org/2001/XMLSchema-instance"><ignoredListKey xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:string>číslo zakázky</a:string><a:string>id zakázky</a:string><a:string>druh bytu</a:string><a:string>typ domu</a:string><a:string>string</a:string></ignoredListKey><realtyAttributeGroups xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>dispozice bytu</a:Key><a:Value>Disposition</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>House</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>Commerce</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>Land</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>Other</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>poloha domu</a:Key><a:Value>Placemenent</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>stav objektu</a:Key><a:Value>Status</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>budova</a:Key><a:Value>Construciton</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>vlastnictví</a:Key><a:Value>Ownership</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>zařízeno</a:Key><a:Value>Equipment</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>elektřina</a:Key><a:Value>Electricity</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>plyn</a:Key><a:Value>Gas</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>odpad</a:Key><a:Value>Gully</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>topení</a:Key><a:Value>Heating</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>umístění objektu</a:Key><a:Value>Locality</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>16</a:Key><a:Value>Protection</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>17</a:Key><a:Value>DriveWay</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>18</a:Key><a:Value>Development</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>telekomunikace</a:Key><a:Value>Telekomunication</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>doprava</a:Key><a:Value>Transport</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>voda</a:Key><a:Value>Water</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributeGroups><realtyAttributesCommerce xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>CommerceOffice</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>CommerceSpace</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>CommerceStore</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>CommerceProdduction</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>CommerceRestaurant</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>CommerceAccomodation</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>CommerceHall</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>CommerceEngineering</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>9</a:Key><a:Value>CommerceOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesCommerce><realtyAttributesConstruciton xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>cihlová</a:Key><a:Value>ConstructionBrick</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>ConstructionPanel</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>ConstructionWood</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>ConstructionStone</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>ConstructionMixed</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>ConstructionLowEnergy</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>ConstructionSkeleton</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesConstruciton><realtyAttributesDevelopment xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>DevelopmentResidential</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>DevelopmentResidentialCommercial</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>DevelopmentCommercial</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>DevelopmentMoreCommercial</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>DevelopmentIndustrial</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>DevelopmentCountry</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>DevelopmentRecreation</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>DevelopmentRecreationNotUse</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesDevelopment><realtyAttributesDisposition xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>DispositionApartment</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>1+kk</a:Key><a:Value>Disposition1PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>1+1</a:Key><a:Value>Disposition1Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2+kk</a:Key><a:Value>Disposition2PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2+1</a:Key><a:Value>Disposition2Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3+kk</a:Key><a:Value>Disposition3PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3+1</a:Key><a:Value>Disposition3Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4+kk</a:Key><a:Value>Disposition4PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4+1</a:Key><a:Value>Disposition4Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5+kk</a:Key><a:Value>Disposition5PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5+1</a:Key><a:Value>Disposition5Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6+kk</a:Key><a:Value>Disposition6PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6+1</a:Key><a:Value>Disposition6Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7+kk</a:Key><a:Value>Disposition7PlusKB</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7+1</a:Key><a:Value>Disposition7Plus1</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>16</a:Key><a:Value>DispositionOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>17</a:Key><a:Value>DispositionAtypical</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesDisposition><realtyAttributesDriveWay xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>RoadConcrete</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>RoadTiled</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>RoadAsphalt</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>RoadUntreated</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesDriveWay><realtyAttributesElectricity xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>Electricity120</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>Electricity230</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>400v</a:Key><a:Value>Electricity400</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesElectricity><realtyAttributesEquipment xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>FurnishedYes</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>FurnishedNo</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>částečně</a:Key><a:Value>FurnishedPartly</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>FurnishedCanBe</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesEquipment><realtyAttributesGas xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>GasIndividual</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>GasPipeline</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesGas><realtyAttributesGully xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>veřejná kanalizace</a:Key><a:Value>GullyPublic</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>GullyCOV</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>GullySeptic</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>GullySump</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesGully><realtyAttributesHeating xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>HeatingLocalGas</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>HeatingLocalSolidFuel</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>HeatingLocalElectric</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>HeatingCentralGas</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>ústřední tuhá paliva</a:Key><a:Value>HeatingCentralSolidFuel</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>HeatingCentralElectric</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>HeatingCentralRemote</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>HeatingOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesHeating><realtyAttributesHouse xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>rodinný</a:Key><a:Value>HouseFamily</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>HouseApartment</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>vila</a:Key><a:Value>HouseVilla</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesHouse><realtyAttributesLand xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>LandHousing</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>LandCommerce</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>LandFarm</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>LandGarden</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>LandForest</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>LandGrassField</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>LandOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesLand><realtyAttributesLocality xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>LocalityCenter</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>klidná část obce</a:Key><a:Value>LocalityQuietPartCity</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>LocalityBusyPartCity</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>LocalityEdgeCity</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>LocalityHousingEstate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>LocalityHalfSolitude</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>LocalitySolitude</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesLocality><realtyAttributesOther xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>OtherHistorical</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>OtherHut</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>OtherGarage</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>OtherFarmStead</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>OtherCottage</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>OtherAmenities</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>OtherPond</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>OtherSecondaryStructure</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>9</a:Key><a:Value>OtherWell</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesOther><realtyAttributesOwnership xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>osobní</a:Key><a:Value>OwnershipPersonal</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>OwnershipCooperative</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>OwnershipOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesOwnership><realtyAttributesPlacemenent xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>PlacementTerraced</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>samostatný</a:Key><a:Value>PlacementIndependent</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>PlacementEnd</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>PlacementGround</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>PlacementAboveGround</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>PlacementCorner</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>PlacementBlock</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesPlacemenent><realtyAttributesProtection xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key/><a:Value>ProtectionArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>ProtectionNationalPark</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>ProtectionCHKO</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesProtection><realtyAttributesStatus xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>novostavba</a:Key><a:Value>StatusNew</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>StatusCarcass</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>StatusGood</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>StatusBeforeReconstruction</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>StatusProject</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>StatusAfterReconstruction</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>StatusBad</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>StatusVeryGood</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesStatus><realtyAttributesTelekomunication xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>telefon</a:Key><a:Value>TelecommunicationTelephone</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>TelecommunicationInternet</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>TelecommunicationSatelite</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>TelecommunicationCableTv</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>5</a:Key><a:Value>TelecommunicationCableDistribution</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>TelecommunicationOther</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesTelekomunication><realtyAttributesTransport xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>TransportTrain</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>dálnice</a:Key><a:Value>TransportHighway</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>silnice</a:Key><a:Value>TransportRoad</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>TransportMHD</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>autobus</a:Key><a:Value>TransportBus</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesTransport><realtyAttributesWater xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>1</a:Key><a:Value>WaterLocalSource</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>dálkový vodovod</a:Key><a:Value>WaterRemoteDistribution</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyAttributesWater><realtyOperation xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>prodej</a:Key><a:Value>Buy</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>pronájem</a:Key><a:Value>Rent</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyOperation><realtyPriceCurrencyValue xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>Kč</a:Key><a:Value>Kč</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyPriceCurrencyValue><realtyPriceUnitValue xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>za nemovitost</a:Key><a:Value>Property</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>za měsíc</a:Key><a:Value>Month</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>za m2</a:Key><a:Value>M2</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>za m²</a:Key><a:Value>M2</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>M2_year</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>za m²/měsíc</a:Key><a:Value>M2_month</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>za m2/měsíc</a:Key><a:Value>M2_month</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>Hour</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>Year</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>Day</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyPriceUnitValue><realtyProperties xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>typ nemovitosti</a:Key><a:Value>TypeId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>typ transakce</a:Key><a:Value>OperationId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>celková cena</a:Key><a:Value>PriceNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>cena</a:Key><a:Value>PriceNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>zlevněno</a:Key><a:Value>PriceNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>poznámka k ceně</a:Key><a:Value>PriceInfo</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>poznámka</a:Key><a:Value>PriceInfo</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>2</a:Key><a:Value>PriceUnitId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>3</a:Key><a:Value>PriceCurrency</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>ContactId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>datum aktualizace</a:Key><a:Value>ModifyDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>6</a:Key><a:Value>CreateDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>7</a:Key><a:Value>SourceUrl</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>8</a:Key><a:Value>SourceServerId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>9</a:Key><a:Value>OwnId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>52</a:Key><a:Value>Caption</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>53</a:Key><a:Value>Description</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>10</a:Key><a:Value>RealtyProcess</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>11</a:Key><a:Value>AdvertiserId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>adresa</a:Key><a:Value>AddressText</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>13</a:Key><a:Value>AdvertiserId</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>energetická náročnost budovy</a:Key><a:Value>EnergyLabelEnum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>ukazatel energetické náročnosti budovy</a:Key><a:Value>EnergyLabelValue</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>plocha zastavěná</a:Key><a:Value>BuildUpArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>plocha užitná</a:Key><a:Value>UsableArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>plocha pozemku</a:Key><a:Value>LandArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>sklep</a:Key><a:Value>Cellar</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>číslo podlaží v domě</a:Key><a:Value>FloorNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>podlaží počet</a:Key><a:Value>FloorsNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>počet podlaží objektu</a:Key><a:Value>FloorsNum</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>garáž</a:Key><a:Value>Garage</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>14</a:Key><a:Value>GarageCount</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>lodžie</a:Key><a:Value>Loggia</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>15</a:Key><a:Value>LoggiaArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>počet parkovacích míst</a:Key><a:Value>Parking</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>počet míst k parkování</a:Key><a:Value>Parking</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>parkovací stání</a:Key><a:Value>ParkingLots</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>terasa</a:Key><a:Value>Terrace</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>16</a:Key><a:Value>TerraceArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>17</a:Key><a:Value>AcceptanceYear</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>18</a:Key><a:Value>Annuity</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>19</a:Key><a:Value>BalconyArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>balkón</a:Key><a:Value>Balcony</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>bazén</a:Key><a:Value>Basin</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>20</a:Key><a:Value>BasinArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>21</a:Key><a:Value>Beds</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>22</a:Key><a:Value>BeginningDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>23</a:Key><a:Value>CeilingHeight</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>24</a:Key><a:Value>CellarArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>25</a:Key><a:Value>EasyAccess</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>výtah</a:Key><a:Value>Elevator</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>26</a:Key><a:Value>Equipment</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>27</a:Key><a:Value>FinishDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>28</a:Key><a:Value>FirstTourDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>29</a:Key><a:Value>FlatsNumber</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>plocha podlahová</a:Key><a:Value>FloorArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>30</a:Key><a:Value>FreeFlats</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>31</a:Key><a:Value>FreeOffices</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>56</a:Key><a:Value>GardenArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>32</a:Key><a:Value>Garret</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>33</a:Key><a:Value>HouseCount</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>34</a:Key><a:Value>Mortage</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>35</a:Key><a:Value>MortagePercent</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>36</a:Key><a:Value>NoliveTotalArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>37</a:Key><a:Value>ObjectAge</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>38</a:Key><a:Value>ObjectCount</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>39</a:Key><a:Value>Offices</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>40</a:Key><a:Value>OfficesArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>41</a:Key><a:Value>Personal</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>42</a:Key><a:Value>ProductionArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>43</a:Key><a:Value>ReadyDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>44</a:Key><a:Value>ReconstructionYear</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>45</a:Key><a:Value>SaleDate</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>46</a:Key><a:Value>ShopArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>47</a:Key><a:Value>Shops</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>48</a:Key><a:Value>StoreArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>49</a:Key><a:Value>UndergroundFloors</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>50</a:Key><a:Value>UsableGroundArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>51</a:Key><a:Value>WorkshopArea</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyProperties><realtyType xmlns:a="http://schemas.microsoft.com/2003/10/Serialization/Arrays"><a:KeyValueOfstringstring><a:Key>byt</a:Key><a:Value>Flat</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>dům</a:Key><a:Value>House</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>pozemek</a:Key><a:Value>Land</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>4</a:Key><a:Value>Commercial</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>jiné</a:Key><a:Value>Other</a:Value></a:KeyValueOfstringstring><a:KeyValueOfstringstring><a:Key>string</a:Key><a:Value>string</a:Value></a:KeyValueOfstringstring></realtyType></Dictionaries>');

-- Three servers reading the stand-in portal of stubs/portal (served on 127.0.0.1:8090 by run.sh):
-- sReality (SrealityPropertyConverter/-DetailParser), RealtyMix (RealtyMixPropertyConverter), RealityPortal (default classes).
-- ParseSettingSerialized is SettingsConstants.Serialize<ParseSetting>; the site's Filter page edits it.
INSERT INTO ServerSetting (Name, SourceServerId, ModifyDate, ParseSettingSerialized) VALUES
 ('sReality', 1, '2000-01-01 00:00:00', '<?xml version="1.0" encoding="utf-16"?>
<ParseSetting xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <Advertiser>
    <AddressNodeXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''address'']</XPath>
      </ParseSettingItem>
    </AddressNodeXPath>
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <IdMatchRegEx>\d+\.html$</IdMatchRegEx>
    <InfoXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''info'']</XPath>
      </ParseSettingItem>
    </InfoXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''next'']</NextXPath>
        <Path>http://127.0.0.1:8090/rk/seznam-1.html</Path>
        <XPath>//ul[@class=''agencies'']//a</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <LogoUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//img[@class=''logo'']</XPath>
      </ParseSettingItem>
    </LogoUrlXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//p[@class=''phones'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
    <WWWXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//p[@class=''www'']/a</XPath>
      </ParseSettingItem>
    </WWWXPath>
  </Advertiser>
  <Broker>
    <AdvertiserIdXPath />
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/a[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <ImgUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/img[@class=''photo'']</XPath>
      </ParseSettingItem>
    </ImgUrlXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/span[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//div[@class=''broker'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
  </Broker>
  <CountToParse>0</CountToParse>
  <Debug>false</Debug>
  <Encoding>utf-8</Encoding>
  <Property>
    <AttributesContainerXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <AttrNameXPath>th</AttrNameXPath>
        <AttrValueXPath>td</AttrValueXPath>
        <XPath>//table[@class=''params'']//tr</XPath>
      </ParseSettingItem>
    </AttributesContainerXPath>
    <CaptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''caption'']</XPath>
      </ParseSettingItem>
    </CaptionXPath>
    <DescriptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''description'']</XPath>
      </ParseSettingItem>
    </DescriptionXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''next'']</NextXPath>
        <Path>http://127.0.0.1:8090/nabidky/strana-1.html</Path>
        <XPath>//ul[@class=''offers'']//a[@class=''detail'']</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <PropertyDetailIdMatchRegEx>\d+\.html$</PropertyDetailIdMatchRegEx>
    <AdvertiserIdXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>\d+\.html$</RegEx>
        <XPath>//div[@class=''broker'']/a[@class=''advertiser'']</XPath>
      </ParseSettingItem>
    </AdvertiserIdXPath>
    <PriceXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''price'']</XPath>
      </ParseSettingItem>
    </PriceXPath>
    <AddressXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''address'']</XPath>
      </ParseSettingItem>
    </AddressXPath>
    <AddressMapGpsXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>[xy]=\d+\.\d+</RegEx>
        <XPath>//p[@class=''map'']/a</XPath>
      </ParseSettingItem>
    </AddressMapGpsXPath>
    <TypeXPath />
    <OperationXPath />
    <PictureCollectionXPath>
      <ParseSettingItem>
        <AttributeName>data-dyn</AttributeName>
        <Method>GetHtmlNodes</Method>
        <XPath>//ul[@class=''gallery'']/li</XPath>
      </ParseSettingItem>
    </PictureCollectionXPath>
  </Property>
  <ServerName>sReality</ServerName>
  <SourceServerId>1</SourceServerId>
</ParseSetting>'),
 ('RealtyMix', 2, '2000-01-01 00:00:00', '<?xml version="1.0" encoding="utf-16"?>
<ParseSetting xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <Advertiser>
    <AddressNodeXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''address'']</XPath>
      </ParseSettingItem>
    </AddressNodeXPath>
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <IdMatchRegEx>\d+\.html$</IdMatchRegEx>
    <InfoXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''info'']</XPath>
      </ParseSettingItem>
    </InfoXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''next'']</NextXPath>
        <Path>http://127.0.0.1:8090/rk/seznam-1.html</Path>
        <XPath>//ul[@class=''agencies'']//a</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <LogoUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//img[@class=''logo'']</XPath>
      </ParseSettingItem>
    </LogoUrlXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//p[@class=''phones'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
    <WWWXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//p[@class=''www'']/a</XPath>
      </ParseSettingItem>
    </WWWXPath>
  </Advertiser>
  <Broker>
    <AdvertiserIdXPath />
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/a[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <ImgUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/img[@class=''photo'']</XPath>
      </ParseSettingItem>
    </ImgUrlXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/span[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//div[@class=''broker'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
  </Broker>
  <CountToParse>0</CountToParse>
  <Debug>false</Debug>
  <Encoding>utf-8</Encoding>
  <Property>
    <AttributesContainerXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <AttrNameXPath>th</AttrNameXPath>
        <AttrValueXPath>td</AttrValueXPath>
        <XPath>//table[@class=''params'']//tr</XPath>
      </ParseSettingItem>
    </AttributesContainerXPath>
    <CaptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''caption'']</XPath>
      </ParseSettingItem>
    </CaptionXPath>
    <DescriptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''description'']</XPath>
      </ParseSettingItem>
    </DescriptionXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''next'']</NextXPath>
        <Path>http://127.0.0.1:8090/nabidky/strana-1.html</Path>
        <XPath>//ul[@class=''offers'']//a[@class=''detail'']</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <PropertyDetailIdMatchRegEx>\d+\.html$</PropertyDetailIdMatchRegEx>
    <AdvertiserIdXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>\d+\.html$</RegEx>
        <XPath>//div[@class=''broker'']/a[@class=''advertiser'']</XPath>
      </ParseSettingItem>
    </AdvertiserIdXPath>
    <PriceXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''price'']</XPath>
      </ParseSettingItem>
    </PriceXPath>
    <AddressXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''address'']</XPath>
      </ParseSettingItem>
    </AddressXPath>
    <AddressMapGpsXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>[xy]=\d+\.\d+</RegEx>
        <XPath>//p[@class=''map'']/a</XPath>
      </ParseSettingItem>
    </AddressMapGpsXPath>
    <TypeXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''type'']</XPath>
      </ParseSettingItem>
    </TypeXPath>
    <OperationXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''type'']</XPath>
      </ParseSettingItem>
    </OperationXPath>
    <PictureCollectionXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetHtmlNodes</Method>
        <XPath>//ul[@class=''gallery'']//img</XPath>
      </ParseSettingItem>
    </PictureCollectionXPath>
  </Property>
  <ServerName>RealtyMix</ServerName>
  <SourceServerId>2</SourceServerId>
</ParseSetting>'),
 ('RealityPortal', 3, '2000-01-01 00:00:00', '<?xml version="1.0" encoding="utf-16"?>
<ParseSetting xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <Advertiser>
    <AddressNodeXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''address'']</XPath>
      </ParseSettingItem>
    </AddressNodeXPath>
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <IdMatchRegEx>\d+\.html$</IdMatchRegEx>
    <InfoXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''info'']</XPath>
      </ParseSettingItem>
    </InfoXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''next'']</NextXPath>
        <Path>http://127.0.0.1:8090/rk/seznam-1.html</Path>
        <XPath>//ul[@class=''agencies'']//a</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <LogoUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//img[@class=''logo'']</XPath>
      </ParseSettingItem>
    </LogoUrlXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//p[@class=''phones'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
    <WWWXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//p[@class=''www'']/a</XPath>
      </ParseSettingItem>
    </WWWXPath>
  </Advertiser>
  <Broker>
    <AdvertiserIdXPath />
    <EmailXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/a[@class=''email'']</XPath>
      </ParseSettingItem>
    </EmailXPath>
    <ImgUrlXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/img[@class=''photo'']</XPath>
      </ParseSettingItem>
    </ImgUrlXPath>
    <NameXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''broker'']/span[@class=''name'']</XPath>
      </ParseSettingItem>
    </NameXPath>
    <PhonesXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <RegEx>\d{9}</RegEx>
        <XPath>//div[@class=''broker'']/span[@class=''phone'']</XPath>
      </ParseSettingItem>
    </PhonesXPath>
  </Broker>
  <CountToParse>0</CountToParse>
  <Debug>false</Debug>
  <Encoding>utf-8</Encoding>
  <Property>
    <AttributesContainerXPath>
      <ParseSettingItem>
        <Method>GetHtmlNodes</Method>
        <AttrNameXPath>th</AttrNameXPath>
        <AttrValueXPath>td</AttrValueXPath>
        <XPath>//table[@class=''params'']//tr</XPath>
      </ParseSettingItem>
    </AttributesContainerXPath>
    <CaptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//h1[@class=''caption'']</XPath>
      </ParseSettingItem>
    </CaptionXPath>
    <DescriptionXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//div[@class=''description'']</XPath>
      </ParseSettingItem>
    </DescriptionXPath>
    <IndexPaths>
      <ParseSettingPath>
        <NextXPath>//p[@class=''pager'']/a[@rel=''none'']</NextXPath>
        <ParamRange>1-2</ParamRange>
        <Path>http://127.0.0.1:8090/nabidky/strana-{0}.html</Path>
        <XPath>//ul[@class=''offers'']//a[@class=''detail'']</XPath>
      </ParseSettingPath>
    </IndexPaths>
    <PropertyDetailIdMatchRegEx>\d+\.html$</PropertyDetailIdMatchRegEx>
    <AdvertiserIdXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>\d+\.html$</RegEx>
        <XPath>//div[@class=''broker'']/a[@class=''advertiser'']</XPath>
      </ParseSettingItem>
    </AdvertiserIdXPath>
    <PriceXPath />
    <AddressXPath />
    <AddressMapGpsXPath>
      <ParseSettingItem>
        <AttributeName>href</AttributeName>
        <Method>GetAttributeFromHtmlNode</Method>
        <RegEx>[xy]=\d+\.\d+</RegEx>
        <XPath>//p[@class=''map'']/a</XPath>
      </ParseSettingItem>
    </AddressMapGpsXPath>
    <TypeXPath>
      <ParseSettingItem>
        <Method>GetInnerTextFromHtmlNode</Method>
        <XPath>//p[@class=''type'']</XPath>
      </ParseSettingItem>
    </TypeXPath>
    <OperationXPath />
    <PictureCollectionXPath>
      <ParseSettingItem>
        <AttributeName>src</AttributeName>
        <Method>GetHtmlNodes</Method>
        <XPath>//ul[@class=''gallery'']//img</XPath>
      </ParseSettingItem>
    </PictureCollectionXPath>
  </Property>
  <ServerName>RealityPortal</ServerName>
  <SourceServerId>3</SourceServerId>
</ParseSetting>');
