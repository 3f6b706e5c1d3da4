/*
 * Code-behind of a user control that only loads its XAML markup.
 */
using Avalonia.Controls;

namespace Declaration2025;

public partial class ConstructionDeductionsTabView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; the control adds no logic of its own.
    /// </summary>
    public ConstructionDeductionsTabView()
    {
        InitializeComponent();
    }
}
