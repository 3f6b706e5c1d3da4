/*
 * Granting type uses values 1 and 2; a zero default matches no member.
 */
namespace InputClasses
{
    public enum DeclGrantingTypeEnum
    {
        Personal = 1,
        TrustFace = 2
    }
}
