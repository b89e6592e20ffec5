/*
 * Avalonia user control whose constructor builds its content from markup.
 */
using Avalonia.Controls;

namespace Dashik.Widgets.GitHub.IssuesWidget;

public partial class GitHubIssuesControl : UserControl
{
    public GitHubIssuesControl()
    {
        // Loads the paired XAML markup; without it the control shows nothing.
        InitializeComponent();
    }
}
