/*
 * Integer codes for individual property attributes, sorted into sections whose header numbers
 * match PropertyAttributeGroupValue. Codes inside a group are not contiguous: Disposition, for
 * example, holds 1–12 and 55–59. Group membership therefore follows the section a member is listed
 * in, not a numeric range. Every value from 1 to 126 is used exactly once across all sections.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues
{
    public enum PropertyAttributeValue
    {
        // ----Disposition(1)
        DispositionApartment = 1,
        Disposition1PlusKB = 2,
        Disposition1Plus1 = 3,
        Disposition2PlusKB = 4,
        Disposition2Plus1 = 5,
        Disposition3PlusKB = 6,
        Disposition3Plus1 = 7,
        Disposition4PlusKB = 8,
        Disposition4Plus1 = 9,
        Disposition5PlusKB = 10,
        Disposition5Plus1 = 11,
        DispositionAtypical = 12,
        /// <summary>
        /// These five Disposition codes fall between LandGrassField (54) and LandOther (60), so a
        /// test such as value &lt;= 12 does not catch them as dispositions.
        /// </summary>
        Disposition6PlusKB = 55,
        Disposition6Plus1 = 56,
        Disposition7PlusKB = 57,
        Disposition7Plus1 = 58,
        DispositionOther = 59,

        // ----House(2)
        HouseFamily = 13,
        HouseApartment = 14,
        HouseVilla = 15, 

        // ----Commerce(3)
        CommerceOffice = 16,
        CommerceSpace = 17,
        CommerceStore = 18,
        CommerceProdduction = 19,
        CommerceRestaurant = 20,
        CommerceAccomodation = 21,
        /// <summary>
        /// CommerceOther, CommerceHall and CommerceEngineering (61, 69, 70) lie outside the 16–21
        /// block of the other commerce codes.
        /// </summary>
        CommerceOther = 61,
        CommerceHall = 69,
        CommerceEngineering = 70,

        // ----Land(4)
        LandHousing = 22,
        LandCommerce = 23,
        LandFarm = 24,
        LandGarden = 25,
        LandForest = 26,
        /// <summary>
        /// LandOther (60) is listed before LandGrassField (54), so the listing order here does not
        /// follow the numbers.
        /// </summary>
        LandOther = 60,
        LandGrassField = 54,

        // ----Other(5)
        OtherHistorical = 27,
        OtherHut = 28,
        OtherGarage = 29,
        OtherFarmStead = 30,
        /// <summary>
        /// The Other group spans 27–30, then 63–65, then 71–72.
        /// </summary>
        OtherCottage = 63,
        OtherAmenities = 64,
        OtherPond = 65,
        OtherSecondaryStructure = 71,
        OtherWell = 72,
    
        // ----Placement(6)
        PlacementTerraced = 31,
        PlacementIndependent = 32,
        PlacementEnd = 33, 
        /// <summary>
        /// Ground and AboveGround (67, 68) and Corner and Block (90, 91) extend Placement beyond
        /// its 31–33 block.
        /// </summary>
        PlacementGround = 67,
        PlacementAboveGround = 68,
        PlacementCorner = 90,
        PlacementBlock = 91, 

        // ----Status(7)
        StatusNew = 34,
        StatusCarcass = 35,
        StatusGood = 36,
        StatusBeforeReconstruction = 37,
        StatusProject = 38,
        /// <summary>
        /// Status jumps from 38 to 44 because 39–43 belong to Construction below.
        /// </summary>
        StatusAfterReconstruction = 44,
        StatusBad = 45,
        StatusVeryGood = 46,

        // ----Construciton(8)
        ConstructionBrick = 39,
        ConstructionPanel = 40,
        ConstructionWood = 41,
        ConstructionStone = 42,
        ConstructionMixed = 43,
        /// <summary>
        /// Construction adds 62 and 66 to its 39–43 block.
        /// </summary>
        ConstructionLowEnergy = 62,
        ConstructionSkeleton = 66, 

        // ----Ownership(9)
        OwnershipPersonal = 47,
        OwnershipCooperative = 48,
        OwnershipOther = 49,
 
        // ----Equipment(10)
        FurnishedYes = 50,
        FurnishedNo = 51,
        FurnishedPartly = 52,
        FurnishedCanBe = 53,
 
        // ----Electrinicty(11)
        Electricity120 = 73,
        Electricity230 = 74,
        Electricity400 = 75,
 
        // ----Gas(12)
        GasIndividual = 76,
        GasPipeline = 77,

        // ----Gully(13)
        GullyPublic = 78,
        GullyCOV = 79,
        GullySeptic = 80,
        GullySump = 81,

        // ----Heating(14)
        HeatingLocalGas = 82,
        HeatingLocalSolidFuel = 83,
        HeatingLocalElectric = 84,
        HeatingCentralGas = 85,
        HeatingCentralSolidFuel = 86,
        HeatingCentralElectric = 87,
        HeatingCentralRemote = 88,
        HeatingOther = 89,

        // ----Locality(15)
        LocalityCenter = 92,
        LocalityQuietPartCity = 93,
        LocalityBusyPartCity = 94,
        LocalityEdgeCity = 95,
        LocalityHousingEstate = 96,
        LocalityHalfSolitude = 97,
        LocalitySolitude = 98,

        // ----Protection(16)
        ProtectionArea = 99,
        ProtectionNationalPark = 100,
        ProtectionCHKO = 101,

        // ----DriveWay(17)
        RoadConcrete = 102,
        RoadTiled = 103,
        RoadAsphalt = 104,
        RoadUntreated = 105,
 
        // ----Development(18)
        DevelopmentResidential = 106,
        DevelopmentResidentialCommercial = 107,
        DevelopmentCommercial = 108,
        DevelopmentMoreCommercial = 109,
        DevelopmentIndustrial = 110,
        DevelopmentCountry = 111,
        DevelopmentRecreation = 112,
        DevelopmentRecreationNotUse = 113,
 
        // ----Telekomunication(19)
        TelecommunicationTelephone = 114,
        TelecommunicationInternet = 115,
        TelecommunicationSatelite = 116,
        TelecommunicationCableTv = 117,
        TelecommunicationCableDistribution = 118,
        TelecommunicationOther = 119,

        // ----Transport(20)
        TransportTrain = 120,
        TransportHighway = 121,
        TransportRoad = 122,
        TransportMHD = 123,
        TransportBus = 124,

        // ----Water(21)
        WaterLocalSource = 125,
        WaterRemoteDistribution = 126,
    }
}
