/*
 * Purchased object codes; None is 0 and the default, and no member uses code 4.
 */
namespace InputClasses
{
    // 4.2.50. 
    public enum TypeBuyObjectEnum
    {
        None = 0,
        House = 1,
        Flat = 2,
        Room = 3,
        LandForConstruction = 5,
        LandWithBuildind = 6,
        PartOfHouse = 7,
        PartOfFlatRoomLand = 8,
    }
}
