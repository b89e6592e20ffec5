/*
 * Keeps only the draft flag of a pull request attached to an issue.
 */
using Octokit;

namespace Dashik.Widgets.GitHub.DataService;

public class GitHubPullRequestModel
{
    public bool Draft { get; internal set; }

    public GitHubPullRequestModel()
    {

    }

    public GitHubPullRequestModel(PullRequest pullRequest)
    {
        Draft = pullRequest.Draft;
    }
}
