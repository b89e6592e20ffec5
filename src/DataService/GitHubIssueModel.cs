/*
 * Flattens an Octokit issue into a bindable model with labels, author and repository. Repository
 * name and URL come from the issue's Repository object, or, when that is null, are parsed out of
 * the issue's HtmlUrl through General. A non-null PullRequest marks search results that are pull
 * requests, which shapes how the issues view treats each item.
 */
using Octokit;
using System.Collections.Generic;

namespace Dashik.Widgets.GitHub.DataService;

public sealed class GitHubIssueModel
{
    public long Id { get; internal set; }

    public int Number { get; internal set; }

    public StringEnum<ItemState> State { get; internal set; }

    public GitHubPullRequestModel PullRequest { get; internal set; }

    /// <summary>
    /// Derived from PullRequest presence rather than stored, so it stays consistent with whichever
    /// constructor ran.
    /// </summary>
    public bool IsPullRequest => PullRequest != null;

    public DateTimeOffset? ClosedAt { get; internal set; }

    public DateTimeOffset CreatedAt { get; internal set; }

    public DateTimeOffset? UpdatedAt { get; internal set; }

    public string Title { get; internal set; } = string.Empty;

    public string HtmlUrl { get; internal set; } = string.Empty;

    /// <summary>
    /// Starts as an empty collection so bindings never see null when the parameterless constructor
    /// is used.
    /// </summary>
    public IReadOnlyList<GitHubLabelModel> Labels { get; internal set; } = [];

    public string Repository { get; internal set; } = string.Empty;

    public string RepositoryUrl { get; internal set; } = string.Empty;

    public GitHubUserModel CreatedBy { get; internal set; } = new GitHubUserModel();

    public GitHubIssueModel()
    {
        
    }

    public GitHubIssueModel(Issue issue)
    {
        Id = issue.Id;
        Number = issue.Number;
        Title = issue.Title;
        HtmlUrl = issue.HtmlUrl;
        State = issue.State;
        // ToList materialises the labels once at construction instead of re-running the projection
        // on each enumeration.
        Labels = issue.Labels.Select(l => new GitHubLabelModel(l)).ToList();

        // Search results can omit Repository, so the fallback parses the HtmlUrl, e.g.
        // ".../octo/app/issues/5" gives "octo/app".
        if (issue.Repository is not null)
        {
            Repository = issue.Repository.FullName;
            RepositoryUrl = issue.Repository.HtmlUrl;
        }
        else
        {
            Repository = General.ParseRepositoryFromUrl(issue.HtmlUrl);
            RepositoryUrl = General.ParseRepositoryUrlFromUrl(issue.HtmlUrl);
        }

        CreatedBy = new GitHubUserModel(issue.User);
        UpdatedAt = issue.UpdatedAt;
        ClosedAt = issue.ClosedAt;
        CreatedAt = issue.CreatedAt;

        // For plain issues PullRequest stays null, which makes IsPullRequest false.
        if (issue.PullRequest is not null)
        {
            PullRequest = new GitHubPullRequestModel(issue.PullRequest);
        }
    }
}
