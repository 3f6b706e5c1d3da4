/*
 * Holds one input record as settable properties: a name block, personal information, eight Pril
 * sections and a SvodSum11 list, all starting as null, so callers must assign them before reading.
 */
namespace InputClasses;

public class DeclarationClass
{
    public NameDecl NameDecl { get; set; } = null!;
    public PersonInfo PersonInfo { get; set; } = null!;
    public Pril1Class Pril1 { get; set; } = null!;
    public Pril2Class Pril2 { get; set; } = null!;
    public Pril3Class Pril3 { get; set; } = null!;
    public Pril4Class Pril4 { get; set; } = null!;
    public Pril5Class Pril5 { get; set; } = null!;
    public Pril6Class Pril6 { get; set; } = null!;
    public Pril7Class Pril7 { get; set; } = null!;
    public Pril8Class Pril8 { get; set; } = null!;
    public List<SvodSum11> SvodSum11 { get; set; } = null!;
}
