/*
 * Loads its XAML layout; the tab has no event handlers of its own.
 */
using Avalonia.Controls;

namespace Declaration2025;

public partial class CBDeductionsTabView : UserControl
{
    public CBDeductionsTabView()
    {
        InitializeComponent();
    }
}
