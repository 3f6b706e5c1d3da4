/*
 * Person kind codes go in steps of ten from 720 to 770 but are listed out of numeric order.
 */
namespace InputClasses
{
    public enum PersKindEnum
    {
        Predp = 720,
        Fermer = 770,
        Notarius = 730,
        Advokat = 740,
        FLProch = 760,
        Arbitr = 750,
    }
}
