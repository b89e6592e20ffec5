/*
 * Turns an issue or pull request into icon path data, which Avalonia bindings receive as a parsed
 * Geometry. Issues and pull requests each add a state mark to their own shared base path. A closed
 * pull request is checked before the draft flag, so a closed draft gets the closed icon.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Dashik.Widgets.GitHub.DataService;
using Octokit;

namespace Dashik.Widgets.GitHub.Converters;

public sealed class IssueIconConverter : IValueConverter
{
    private const string Ring = "M8 1a7 7 0 1 1 0 14A7 7 0 0 1 8 1m0 2a5 5 0 1 0 0 10A5 5 0 0 0 8 3";
    private const string Branch = "M3 2h2v12H3z M11 9h2v5h-2z";

    public static string GetIconData(GitHubIssueModel issue)
    {
        var closed = issue.State.Value == ItemState.Closed;
        if (!issue.IsPullRequest)
            return closed ? Ring + "M5 8l1-1 1.5 1.5L10 6l1 1-3.5 3.5z" : Ring + "M7 7h2v2H7z";
        if (closed) return Branch + "M9 2l1-1 2 2 2-2 1 1-2 2 2 2-1 1-2-2-2 2-1-1 2-2z";
        return issue.PullRequest.Draft ? Branch + "M11 2h2v2h-2z M11 5h2v2h-2z" : Branch + "M11 3h2v5h-2z M8 3h3v2H8z";
    }

    /// <summary>
    /// Any value that is not a GitHubIssueModel, null included, gives null instead of a geometry.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is GitHubIssueModel issue ? Geometry.Parse(GetIconData(issue)) : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
