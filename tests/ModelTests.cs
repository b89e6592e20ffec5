/*
 * Checks the data-service helpers without any UI. General's URL parsers keep only the owner/repo
 * part, strip the query and fragment, and give an empty string when a URL stops at the owner.
 * GitHubUserModel takes its title from the first field that is filled.
 */
using Dashik.Widgets.GitHub.DataService;
using Octokit;
using Xunit;

namespace Dashik.Widgets.GitHub.Tests;

public class ModelTests
{
    [Fact]
    public void RepositoryIsParsedFromTheUrl()
    {
        Assert.Equal("owner/repo", General.ParseRepositoryFromUrl("https://github.com/owner/repo/issues/5"));
        Assert.Equal("https://github.com/owner/repo", General.ParseRepositoryUrlFromUrl("https://github.com/owner/repo/pull/6?x=1#top"));
        Assert.Equal(string.Empty, General.ParseRepositoryFromUrl("https://github.com/owner"));
        Assert.Equal(string.Empty, General.ParseRepositoryUrlFromUrl("https://github.com/owner"));
    }

    [Fact]
    public void UserTitleFallsBackFromNameToLoginToEmailToId()
    {
        // Octokit's deserializer leaves omitted fields null, so each case below drops one more
        // field to reach the next fallback.
        static string Title(string json) => new GitHubUserModel(TestApp.FromJson<User>(json)).Title;

        Assert.Equal("Mona", Title("""{"id":7,"name":"Mona","login":"octocat","email":"m@x.org"}"""));
        Assert.Equal("octocat", Title("""{"id":7,"login":"octocat","email":"m@x.org"}"""));
        Assert.Equal("m@x.org", Title("""{"id":7,"email":"m@x.org"}"""));
        Assert.Equal("7", Title("""{"id":7}"""));
    }
}
