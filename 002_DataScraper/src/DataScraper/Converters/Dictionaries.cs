/*
 * Holds lookup tables that translate Czech labels and values scraped from a listing into the names
 * the converters use, and rebuilds them from serialized settings text. Each table is a private
 * field marked as a data member. The public properties are not data members and are filled only by
 * Actualize, which both the constructor and Load call. A label is mapped to a group name through
 * RealtyAttributeGroups, and GetDictionary turns that group name into the table of that group's
 * values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters
{
    /// <summary>
    /// Only members marked DataMember take part in data contract serialization, so the seven public
    /// properties are never written or read and must be refreshed from the fields after loading.
    /// </summary>
    [DataContract]
    public class Dictionaries
    {
        #region Dictionaries
        /// <summary>
        /// Exposed through IgnoredListKey after Actualize. The entries are lowercase labels, in the
        /// same style as the dictionary keys below.
        /// </summary>
        [DataMember]
        private List<string> ignoredListKey = new List<string>() { "číslo zakázky", "id zakázky", "druh bytu", "typ domu", "string" };
        /// <summary>
        /// Maps an attribute label to a group name, and every group name except "string" is a case
        /// in GetDictionary. For example, "stav objektu" gives "Status", and
        /// GetDictionary("Status") returns realtyAttributesStatus. The spellings "Placemenent",
        /// "Construciton" and "Telekomunication" must stay identical to the case labels, or the
        /// lookup throws ArgumentException. Collection initializers call Add, so a duplicate key in
        /// any table here throws when a Dictionaries object is constructed.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributeGroups = new Dictionary<string, string>()
        {
            {"dispozice bytu","Disposition"},
            {"2", "House"},
            {"3", "Commerce"},
            {"4", "Land"},
            {"5", "Other"},
            {"poloha domu", "Placemenent"},
            {"stav objektu","Status"},
            {"budova", "Construciton"},
            {"vlastnictví", "Ownership"},
            {"zařízeno", "Equipment"},
            {"elektřina", "Electricity"},
            {"plyn", "Gas"},
            {"odpad", "Gully"},
            {"topení", "Heating"},
            {"umístění objektu", "Locality"},
            {"16", "Protection"},
            {"17", "DriveWay"},
            {"18", "Development"},
            {"telekomunikace", "Telekomunication"},
            {"doprava", "Transport"},
            {"voda", "Water"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("Commerce"), the group named by one of the
        /// realtyAttributeGroups entries.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesCommerce = new Dictionary<string, string>()
        {
            {"1", "CommerceOffice"},
            {"2", "CommerceSpace"},
            {"3", "CommerceStore"},
            {"4", "CommerceProdduction"},
            {"5", "CommerceRestaurant"},
            {"6", "CommerceAccomodation"},
            {"7", "CommerceHall"},
            {"8", "CommerceEngineering"},
            {"9", "CommerceOther"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Construciton", the group reached from the label "budova". A value of
        /// "cihlová" gives ConstructionBrick.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesConstruciton = new Dictionary<string, string>()
        {
            {"cihlová", "ConstructionBrick"},
            {"2", "ConstructionPanel"},
            {"3", "ConstructionWood"},
            {"4", "ConstructionStone"},
            {"5", "ConstructionMixed"},
            {"6", "ConstructionLowEnergy"},
            {"7", "ConstructionSkeleton"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("Development"), the group name also listed in
        /// realtyAttributeGroups.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesDevelopment = new Dictionary<string, string>()
        {
            {"1", "DevelopmentResidential"},
            {"2", "DevelopmentResidentialCommercial"},
            {"3", "DevelopmentCommercial"},
            {"4", "DevelopmentMoreCommercial"},
            {"5", "DevelopmentIndustrial"},
            {"6", "DevelopmentCountry"},
            {"7", "DevelopmentRecreation"},
            {"8", "DevelopmentRecreationNotUse"},
            {"string", "string"}
        };
        /// <summary>
        /// Returned for "Disposition", reached from "dispozice bytu". Keys are layout strings
        /// matched exactly; for example, "2+kk" gives Disposition2PlusKB and "3+1" gives
        /// Disposition3Plus1.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesDisposition = new Dictionary<string, string>()
        {
            {"1", "DispositionApartment"},
            {"1+kk", "Disposition1PlusKB"},
            {"1+1", "Disposition1Plus1"},
            {"2+kk", "Disposition2PlusKB"},
            {"2+1", "Disposition2Plus1"},
            {"3+kk", "Disposition3PlusKB"},
            {"3+1", "Disposition3Plus1"},
            {"4+kk", "Disposition4PlusKB"},
            {"4+1", "Disposition4Plus1"},
            {"5+kk", "Disposition5PlusKB"},
            {"5+1", "Disposition5Plus1"},
            {"6+kk", "Disposition6PlusKB"},
            {"6+1", "Disposition6Plus1"},
            {"7+kk", "Disposition7PlusKB"},
            {"7+1", "Disposition7Plus1"},
            {"16", "DispositionOther"},
            {"17", "DispositionAtypical"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("DriveWay"), the group name also listed in
        /// realtyAttributeGroups.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesDriveWay = new Dictionary<string, string>()
        {
            {"1", "RoadConcrete"},
            {"2", "RoadTiled"},
            {"3", "RoadAsphalt"},
            {"4", "RoadUntreated"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Electricity", reached from "elektřina". The key "400v" has a lowercase v,
        /// so "400V" would not match under the default case-sensitive comparer.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesElectricity = new Dictionary<string, string>()
        {
            {"5", "Electricity120"},
            {"6", "Electricity230"},
            {"400v", "Electricity400"},
            {"string", "string"}            
        };

        /// <summary>
        /// Returned for "Equipment", reached from "zařízeno". "částečně" gives FurnishedPartly.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesEquipment = new Dictionary<string, string>()
        {
            {"1", "FurnishedYes"},
            {"2", "FurnishedNo"},
            {"částečně", "FurnishedPartly"},
            {"4", "FurnishedCanBe"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Gas", reached from the label "plyn".
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesGas = new Dictionary<string, string>()
        {
            {"1", "GasIndividual"},
            {"2", "GasPipeline"},
            {"string", "string"}
        };
        /// <summary>
        /// Returned for "Gully", reached from "odpad". "veřejná kanalizace" must match exactly,
        /// including its space and diacritics.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesGully = new Dictionary<string, string>()
        {
            {"veřejná kanalizace", "GullyPublic"},
            {"2", "GullyCOV"},
            {"3", "GullySeptic"},
            {"4", "GullySump"},
            {"string", "string"}
        };
        /// <summary>
        /// Returned for "Heating", reached from "topení". "ústřední tuhá paliva" gives
        /// HeatingCentralSolidFuel.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesHeating = new Dictionary<string, string>()
        {
            {"1", "HeatingLocalGas"},
            {"2", "HeatingLocalSolidFuel"},
            {"3", "HeatingLocalElectric"},
            {"4", "HeatingCentralGas"},
            {"ústřední tuhá paliva", "HeatingCentralSolidFuel"},
            {"6", "HeatingCentralElectric"},
            {"7", "HeatingCentralRemote"},
            {"8", "HeatingOther"},
            {"string", "string"}
        };
        /// <summary>
        /// Returned by GetDictionary("House"). "rodinný" gives HouseFamily and "vila" gives
        /// HouseVilla.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesHouse = new Dictionary<string, string>()
        {
            {"rodinný", "HouseFamily"},
            {"2", "HouseApartment"},
            {"vila", "HouseVilla"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("Land"), the group name also listed in realtyAttributeGroups.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesLand = new Dictionary<string, string>()
        {
            {"1", "LandHousing"},
            {"2", "LandCommerce"},
            {"3", "LandFarm"},
            {"4", "LandGarden"},
            {"5", "LandForest"},
            {"6", "LandGrassField"},
            {"7", "LandOther"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Locality", reached from "umístění objektu". "klidná část obce" gives
        /// LocalityQuietPartCity.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesLocality = new Dictionary<string, string>()
        {
            {"1", "LocalityCenter"},
            {"klidná část obce", "LocalityQuietPartCity"},
            {"3", "LocalityBusyPartCity"},
            {"4", "LocalityEdgeCity"},
            {"5", "LocalityHousingEstate"},
            {"6", "LocalityHalfSolitude"},
            {"7", "LocalitySolitude"},
            {"string", "string"}
        };

        /// <summary>
        /// GetDictionary("Other") always returns this attribute table. It does not return
        /// realtyType, even though realtyType also maps "jiné" to "Other".
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesOther = new Dictionary<string, string>()
        {
            {"1", "OtherHistorical"},
            {"2", "OtherHut"},
            {"3", "OtherGarage"},            
            {"4", "OtherFarmStead"},
            {"5", "OtherCottage"},
            {"6", "OtherAmenities"},
            {"7", "OtherPond"},
            {"8", "OtherSecondaryStructure"},
            {"9", "OtherWell"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Ownership", reached from "vlastnictví". "osobní" gives OwnershipPersonal.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesOwnership = new Dictionary<string, string>()
        {
            {"osobní", "OwnershipPersonal"},
            {"2", "OwnershipCooperative"},
            {"3", "OwnershipOther"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Placemenent", reached from "poloha domu". "samostatný" gives
        /// PlacementIndependent. The initializer without parentheses behaves the same as the
        /// others.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesPlacemenent = new Dictionary<string, string>
        {
            {"1", "PlacementTerraced"},
            {"samostatný", "PlacementIndependent"},
            {"3", "PlacementEnd"},
            {"4", "PlacementGround"},
            {"5", "PlacementAboveGround"},
            {"6", "PlacementCorner"},
            {"7", "PlacementBlock"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("Protection").
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesProtection = new Dictionary<string, string>()
        {
            {"", "ProtectionArea"},
            {"1", "ProtectionNationalPark"},
            {"2", "ProtectionCHKO"},            
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Status", reached from "stav objektu". "novostavba" gives StatusNew.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesStatus = new Dictionary<string, string>()
        {
            {"novostavba", "StatusNew"},
            {"2", "StatusCarcass"},
            {"3", "StatusGood"},
            {"4", "StatusBeforeReconstruction"},
            {"5", "StatusProject"},
            {"6", "StatusAfterReconstruction"},
            {"7", "StatusBad"},
            {"8", "StatusVeryGood"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Telekomunication", reached from "telekomunikace". Its values are spelled
        /// "Telecommunication…", unlike the group name, so the two spellings are not
        /// interchangeable.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesTelekomunication = new Dictionary<string, string>()
        {
            {"telefon", "TelecommunicationTelephone"},
            {"2", "TelecommunicationInternet"},
            {"3", "TelecommunicationSatelite"},
            {"4", "TelecommunicationCableTv"},
            {"5", "TelecommunicationCableDistribution"},
            {"6", "TelecommunicationOther"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Transport", reached from "doprava". "dálnice", "silnice" and "autobus"
        /// give TransportHighway, TransportRoad and TransportBus.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesTransport = new Dictionary<string, string>()
        {
            {"1", "TransportTrain"},
            {"dálnice", "TransportHighway"},
            {"silnice", "TransportRoad"},
            {"4", "TransportMHD"},
            {"autobus", "TransportBus"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned for "Water", reached from "voda". "dálkový vodovod" gives
        /// WaterRemoteDistribution.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyAttributesWater = new Dictionary<string, string>()
        {
            {"1", "WaterLocalSource"},
            {"dálkový vodovod", "WaterRemoteDistribution"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("OperationId") and exposed as RealtyOperation.
        /// realtyProperties maps "typ transakce" to "OperationId", and here "prodej" gives "Buy"
        /// and "pronájem" gives "Rent".
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyOperation = new Dictionary<string, string>()
        {
            {"prodej", "Buy"},
            {"pronájem", "Rent"},
            {"string", "string"}
        };

        /// <summary>
        /// Exposed only through RealtyPriceCurrencyValue, because no GetDictionary case returns it.
        /// "Kč" maps to itself.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyPriceCurrencyValue = new Dictionary<string, string>()
        {
            {"Kč", "Kč"},
            {"string", "string"}
        };

        /// <summary>
        /// Reachable only through RealtyPriceUnitValue. Both area spellings are keyed: "za m2" and
        /// "za m²" give M2, and "za m2/měsíc" and "za m²/měsíc" give M2_month.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyPriceUnitValue = new Dictionary<string, string>()
        {
            {"za nemovitost", "Property"},
            {"za měsíc", "Month"},
            {"za m2", "M2"},
            {"za m²", "M2"},
            {"4", "M2_year"},
            {"za m²/měsíc", "M2_month"},
            {"za m2/měsíc", "M2_month"},
            {"6", "Hour"},
            {"7", "Year"},
            {"8", "Day"},
            {"string", "string"}
        };
        /// <summary>
        /// Maps a property label to a target name, and several labels can share one target.
        /// "celková cena", "cena" and "zlevněno" all give PriceNum, and "podlaží počet" and "počet
        /// podlaží objektu" both give FloorsNum. The targets "TypeId" and "OperationId" are also
        /// GetDictionary cases, which return realtyType and realtyOperation.
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyProperties = new Dictionary<string, string>()
        {
            {"typ nemovitosti", "TypeId"},
            {"typ transakce", "OperationId"},
            {"celková cena", "PriceNum"},
            {"cena", "PriceNum"},
            {"zlevněno", "PriceNum"},
            {"poznámka k ceně", "PriceInfo"},
            {"poznámka", "PriceInfo"},
            {"2", "PriceUnitId"},
            {"3", "PriceCurrency"},
            {"4", "ContactId"},
            {"datum aktualizace", "ModifyDate"},
            {"6", "CreateDate"},
            {"7", "SourceUrl"},
            {"8", "SourceServerId"},
            {"9", "OwnId"},
            {"52", "Caption"},
            {"53", "Description"},
            {"10", "RealtyProcess"},
            {"11", "AdvertiserId"},
            {"adresa", "AddressText"},
            {"13", "AdvertiserId"},
            {"energetická náročnost budovy", "EnergyLabelEnum"},
            {"ukazatel energetické náročnosti budovy", "EnergyLabelValue"},
            {"plocha zastavěná", "BuildUpArea"},
            {"plocha užitná", "UsableArea"},
            {"plocha pozemku", "LandArea"},
            {"sklep","Cellar"},
            {"číslo podlaží v domě", "FloorNum"},
            {"podlaží počet", "FloorsNum"},
            {"počet podlaží objektu", "FloorsNum"}, //dodatečně
            {"garáž","Garage"},
            {"14","GarageCount"},
            {"lodžie","Loggia"},
            {"15","LoggiaArea"},
            {"počet parkovacích míst", "Parking"},
            {"počet míst k parkování", "Parking"},
            {"parkovací stání", "ParkingLots"},
            {"terasa","Terrace"},
            {"16", "TerraceArea"},
            {"17","AcceptanceYear"},
            {"18","Annuity"},
            {"19","BalconyArea"},
            {"balkón","Balcony"},
            {"bazén","Basin"},
            {"20","BasinArea"},
            {"21","Beds"},
            {"22","BeginningDate"},
            {"23","CeilingHeight"},
            {"24","CellarArea"},
            {"25","EasyAccess"},
            {"výtah","Elevator"},
            {"26","Equipment"},
            {"27","FinishDate"},
            {"28","FirstTourDate"},
            {"29","FlatsNumber"},
            {"plocha podlahová", "FloorArea"},
            {"30","FreeFlats"},
            {"31","FreeOffices"},
            {"56", "GardenArea"},
            {"32","Garret"},
            {"33","HouseCount"},
            {"34","Mortage"},
            {"35","MortagePercent"},
            {"36","NoliveTotalArea"},
            {"37","ObjectAge"},
            {"38","ObjectCount"},
            {"39","Offices"},
            {"40","OfficesArea"},
            {"41","Personal"},
            {"42","ProductionArea"},
            {"43","ReadyDate"},
            {"44","ReconstructionYear"},
            {"45","SaleDate"},
            {"46","ShopArea"},
            {"47","Shops"},
            {"48","StoreArea"},
            {"49","UndergroundFloors"},
            {"50","UsableGroundArea"},
            {"51","WorkshopArea"},
            {"string", "string"}
        };

        /// <summary>
        /// Returned by GetDictionary("TypeId") and exposed as RealtyType. "dům" gives House and
        /// "jiné" gives Other. The default comparer is ordinal and case-sensitive, so "Byt" would
        /// not match "byt".
        /// </summary>
        [DataMember]
        private Dictionary<string, string> realtyType = new Dictionary<string, string>()
        {
            {"byt", "Flat"},
            {"dům", "House"},
            {"pozemek", "Land"},
            {"4", "Commercial"},
            {"jiné", "Other"},
            {"string", "string"}
        };
        #endregion
        #region Properties
        /// <summary>
        /// Actualize points these at the same instances as the fields. Adding an entry through
        /// RealtyOperation or RealtyType therefore changes what GetDictionary returns. Assigning a
        /// new dictionary does not, because GetDictionary reads the fields.
        /// </summary>
        public List<string> IgnoredListKey { get; set; }
        public Dictionary<string, string> RealtyAttributeGroups { get; set; }
        public Dictionary<string, string> RealtyOperation { get; set; }
        public Dictionary<string, string> RealtyType { get; set; }
        public Dictionary<string, string> RealtyProperties { get; set; }
        public Dictionary<string, string> RealtyPriceUnitValue { get; set; }
        public Dictionary<string, string> RealtyPriceCurrencyValue { get; set; }
        #endregion
        /// <summary>
        /// Picks a value table with an exact, case-sensitive switch on the group name. The names
        /// from realtyAttributeGroups plus "OperationId" and "TypeId" are handled. Anything else,
        /// including "string" and null, falls to the default branch.
        /// </summary>
        public Dictionary<string, string> GetDictionary(string name)
        {
            switch (name)
            {
                case "Commerce":
                    return realtyAttributesCommerce;
                case "Construciton":
                    return realtyAttributesConstruciton;
                case "Development":
                    return realtyAttributesDevelopment;
                case "Disposition":
                    return realtyAttributesDisposition;
                case "DriveWay":
                    return realtyAttributesDriveWay;
                case "Electricity":
                    return realtyAttributesElectricity;
                case "Equipment":
                    return realtyAttributesEquipment;
                case "Gas":
                    return realtyAttributesGas;
                case "Gully":
                    return realtyAttributesGully;
                case "Heating":
                    return realtyAttributesHeating;
                case "House":
                    return realtyAttributesHouse;
                case "Land":
                    return realtyAttributesLand;
                case "Locality":
                    return realtyAttributesLocality;
                case "Other":
                    return realtyAttributesOther;
                case "Ownership":
                    return realtyAttributesOwnership;
                case "Placemenent":
                    return realtyAttributesPlacemenent;
                case "Protection":
                    return realtyAttributesProtection;
                case "Status":
                    return realtyAttributesStatus;
                case "Telekomunication":
                    return realtyAttributesTelekomunication;
                case "Transport":
                    return realtyAttributesTransport;
                case "Water":
                    return realtyAttributesWater;
                case "OperationId":
                    return realtyOperation;
                case "TypeId":
                    return realtyType;
                default:
                    // name is passed as the paramName argument, so it appears in ParamName and the
                    // appended parameter text rather than inside the message.
                    throw new ArgumentException("Nenalezen slovník se jménem", name);
            }
        }

        /// <summary>
        /// Deserializes through SettingsConstants, then calls Actualize so the public properties
        /// point at the loaded tables. If the deserializer returned null, the Actualize call would
        /// throw NullReferenceException.
        /// </summary>
        public static Dictionaries Load(string serializedDic)
        {
            Dictionaries dic = SettingsConstants.DeserializeDictionary<Dictionaries>(serializedDic);
            dic.Actualize();
            return dic;
        }

        /// <summary>
        /// Copies references, not contents. Seven properties alias seven fields, and the attribute
        /// tables stay reachable only through GetDictionary.
        /// </summary>
        private void Actualize()
        {
            IgnoredListKey = ignoredListKey;
            RealtyAttributeGroups = realtyAttributeGroups;
            RealtyOperation = realtyOperation;
            RealtyType = realtyType;
            RealtyProperties = realtyProperties;
            RealtyPriceUnitValue = realtyPriceUnitValue;
            RealtyPriceCurrencyValue = realtyPriceCurrencyValue;
        }

        /// <summary>
        /// Field initializers run before this body, so a newly constructed instance exposes the
        /// built-in tables through its properties.
        /// </summary>
        public Dictionaries()
        {
            Actualize();
        }
    }
}
