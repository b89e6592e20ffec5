/*
 * Holds a token, an API address and a search query, each with a default.
 */
namespace Dashik.Widgets.GitHub;

public class GitHubSettings
{
    public string Token { get; set; } = string.Empty;
    public string ApiUrl { get; set; } = "https://api.github.com/";
    /// <summary>
    /// Open, unarchived review requests for the current user, most recently updated first.
    /// </summary>
    public string Term { get; set; } = "is:open archived:false sort:updated-desc review-requested:@me";
}
