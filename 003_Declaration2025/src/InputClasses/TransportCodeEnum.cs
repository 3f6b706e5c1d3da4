/*
 * Transport codes are backed by int and run without gaps from 0 (NotUse) to 16 (Other). Snowmobile
 * and Snowmobile2 are separate members with codes 6 and 8.
 */
namespace InputClasses
{
    // 2.4.40.
    public enum TransportCodeEnum: int
    {
        NotUse = 0,
        Car = 1,
        Truck = 2,
        Bus = 3,
        Bike  = 4,
        Scooter = 5,
        Snowmobile = 6,
        Tractor = 7,
        Snowmobile2 = 8,
        Helicopter = 9,
        Plane = 10,
        MotorShip = 11,
        Yacht = 12,
        Speedboat = 13,
        JetSky = 14,
        MotorBoat = 15,
        Other = 16,

    }
}
