/*
 * Five int constants written with digit separators, rising in value from KIKOne to KIKFiveAndMore.
 */
namespace InputClasses
{
    public static class KIK
    {
        public const int KIKOne = 2799_0000;
        public const int KIKTwo = 5271_8000;
        public const int KIKThree = 7544_5300;
        public const int KIKFour = 9817_2600;
        public const int KIKFiveAndMore = 12089_9900;
    }
}
