/*
 * Declaration type; Simple is 0, so an unset value reads as Simple.
 */
namespace InputClasses
{
    public enum TypeDeclEnum
    {
        Simple = 0,
        NeRez = 1,
        NextYear = 2,
    }
}
