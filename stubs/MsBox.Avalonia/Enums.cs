// Stand-in for the enums of the package MessageBox.Avalonia (not served here): only the members 003 uses.
namespace MsBox.Avalonia.Enums;

/// <summary>Which buttons the box shows.</summary>
public enum ButtonEnum
{
    Ok,
    YesNo,
    OkCancel,
    YesNoCancel
}

/// <summary>The button pressed; None when the box was closed without one.</summary>
public enum ButtonResult
{
    Ok,
    Yes,
    No,
    Cancel,
    None
}

/// <summary>The icon beside the text (this stand-in draws none).</summary>
public enum Icon
{
    None
}
