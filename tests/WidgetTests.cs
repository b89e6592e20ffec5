/*
 * Runs the issues widget on the headless Avalonia platform against a one-shot local HTTP server
 * that plays GitHub's search endpoint. Tests initialize the widget from settings JSON and update
 * it. They then check the request it sent, the models it filled, the rendered texts, the icon
 * converter and the open commands. Each test builds its own widget and server.
 */
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reflection;
using System.Text;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Dashik.Sdk.Models;
using Dashik.Sdk.Widgets;
using Dashik.Widgets.GitHub.Converters;
using Dashik.Widgets.GitHub.DataService;
using Dashik.Widgets.GitHub.IssuesWidget;
using Octokit;
using Xunit;

namespace Dashik.Widgets.GitHub.Tests;

public class WidgetTests
{
    /// <summary>
    /// An open labeled issue and a closed draft pull request whose repository object names
    /// other/place while its html_url says owner/repo.
    /// </summary>
    private const string Answer = """
        {"total_count":2,"incomplete_results":false,"items":[
         {"id":1,"number":5,"title":"Fix the parser","state":"open","html_url":"https://github.com/owner/repo/issues/5",
          "user":{"id":7,"login":"octocat","html_url":"https://github.com/octocat"},"labels":[{"id":3,"name":"bug","color":"d73a4a"}]},
         {"id":2,"number":6,"title":"Add docs","state":"closed","html_url":"https://github.com/owner/repo/pull/6",
          "user":{"id":8,"login":"hubot"},"labels":[],"pull_request":{"draft":true},
          "repository":{"full_name":"other/place","html_url":"https://github.com/other/place"}}]}
        """;

    /// <summary>
    /// pullRequest is spliced in verbatim: null gives a plain issue, {} a non-draft pull request
    /// and {"draft":true} a draft one. The $$ raw string fills only the {{...}} holes.
    /// </summary>
    private static GitHubIssueModel Model(string state, string pullRequest = null) =>
        new(TestApp.FromJson<Issue>($$"""
            {"number":5,"title":"Fix the parser","state":"{{state}}","html_url":"https://github.com/owner/repo/issues/5",
             "user":{"login":"octocat","html_url":"https://github.com/octocat"},"labels":[],"pull_request":{{pullRequest ?? "null"}}}
            """));

    /// <summary>
    /// Answers exactly one request and then stops listening. The returned task yields that
    /// request's decoded path and query and its Authorization header, which is null when none was
    /// sent.
    /// </summary>
    private static (string Url, Task<string[]> Request) Serve(HttpStatusCode status, string body)
    {
        // Port 0 lets the system pick a free port, and the probe is released at once so
        // HttpListener can claim it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();

        async Task<string[]> Answer()
        {
            var context = await listener.GetContextAsync();
            string[] seen = [WebUtility.UrlDecode(context.Request.Url!.PathAndQuery), context.Request.Headers["Authorization"]];
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
            context.Response.Close();
            listener.Stop();
            return seen;
        }

        return (url, Answer());
    }

    private static GitHubIssuesWidget Widget(TestHost host = null) => new(new GithubIssuesViewModel(host ?? new TestHost(null)));

    [AvaloniaFact]
    public void InfoFromTheAttributeHasTheIcon()
    {
        var attribute = typeof(GitHubIssuesWidget).GetCustomAttribute<WidgetInfoAttribute>()!;
        var info = (WidgetInfo)Activator.CreateInstance(attribute.InfoType, attribute, typeof(GitHubIssuesWidget))!;

        Assert.NotNull(info.Icon);
    }

    [AvaloniaFact]
    public async Task UpdateSearchesWithTheTermAndTokenAndFillsTheList()
    {
        var (url, request) = Serve(HttpStatusCode.OK, Answer);
        var widget = Widget();
        // The base URL has no path, so the api/v3/ prefix checked below is added by Octokit, which
        // does this for addresses other than GitHub's public API.
        await widget.InitializeAsync(new WidgetInitInfo($$"""{"Token":"secret","Term":"is:open bug","ApiUrl":"{{url}}"}"""));
        await widget.UpdateAsync(CancellationToken.None);

        var seen = await request;
        Assert.StartsWith("/api/v3/search/issues?", seen[0]);
        Assert.Contains("q=is:open bug", seen[0]);
        Assert.Equal("Token secret", seen[1]);
        Assert.Equal("is:open bug", ((GitHubSettings)widget.Settings).Term);
        var items = widget.ViewModel.Items;
        Assert.Equal(["Fix the parser", "Add docs"], items.Select(i => i.Title));
        Assert.Equal("owner/repo", items[0].Repository);
        Assert.Equal("https://github.com/owner/repo", items[0].RepositoryUrl);
        Assert.Equal("octocat", items[0].CreatedBy.Login);
        Assert.Equal("bug", items[0].Labels.Single().Name);
        // When both are present, the repository object wins over the html_url.
        Assert.Equal("other/place", items[1].Repository);
        Assert.True(items[1].IsPullRequest && items[1].PullRequest.Draft);
    }

    [AvaloniaFact]
    public async Task WithoutATokenTheSearchIsAnonymousAndARefusalSurfaces()
    {
        var (url, request) = Serve(HttpStatusCode.Unauthorized, """{"message":"Bad credentials"}""");
        var widget = Widget();
        // The settings hold neither Token nor Term, so no Authorization header is sent and the
        // query falls back to review-requested:@me.
        await widget.InitializeAsync(new WidgetInitInfo($$"""{"ApiUrl":"{{url}}"}"""));

        // The 401 answer surfaces from UpdateAsync as Octokit's AuthorizationException.
        await Assert.ThrowsAsync<AuthorizationException>(() => widget.UpdateAsync(CancellationToken.None));
        Assert.Contains("review-requested:@me", (await request)[0]);
        Assert.Null((await request)[1]);
    }

    [AvaloniaFact]
    public void ControlShowsTitleLoginAndRepository()
    {
        var widget = Widget();
        widget.ViewModel.Items.Add(Model("open"));
        var window = new Window { Content = widget.Control };
        // Showing the window applies templates, so the item's TextBlocks exist in the visual tree.
        window.Show();

        // Text split into Runs lives in Inlines, so both the Runs and each block's own Text are
        // gathered. An exact match such as # 5 must still be a single piece.
        var texts = window.GetVisualDescendants().OfType<TextBlock>()
            .SelectMany(t => t.Inlines?.OfType<Run>().Select(r => r.Text).Append(t.Text) ?? [t.Text]).ToList();
        Assert.Contains("Fix the parser", texts);
        Assert.Contains("octocat", texts);
        Assert.Contains("owner/repo", texts);
        Assert.Contains("# 5", texts);
    }

    [AvaloniaFact]
    public void ConverterGivesEachCaseItsOwnIcon()
    {
        // The cases are an open issue, a closed issue, and an open, a draft and a closed pull
        // request. Five distinct strings mean no two of them share an icon.
        GitHubIssueModel[] cases = [Model("open"), Model("closed"), Model("open", "{}"), Model("open", """{"draft":true}"""), Model("closed", "{}")];

        Assert.Equal(5, cases.Select(IssueIconConverter.GetIconData).Distinct().Count());
        Assert.NotNull(new IssueIconConverter().Convert(cases[0], typeof(object), null, null));
    }

    [AvaloniaFact]
    public async Task CommandsAskTheHostForItsWindowOnlyWithAUrl()
    {
        var host = new TestHost(new Window());
        var viewModel = Widget(host).ViewModel;
        var issue = Model("open");

        // Each model here carries a URL, so each command asks the host for its window once.
        await viewModel.OpenIssueCommand.Execute(issue);
        await viewModel.OpenUserCommand.Execute(issue.CreatedBy);
        await viewModel.OpenRepositoryCommand.Execute(issue);
        Assert.Equal(3, host.Calls);

        // Models without a URL make the commands return without asking the host, so the count
        // stays at three.
        await viewModel.OpenIssueCommand.Execute(new GitHubIssueModel());
        await viewModel.OpenUserCommand.Execute(new GitHubUserModel());
        await viewModel.OpenRepositoryCommand.Execute(new GitHubIssueModel());
        Assert.Equal(3, host.Calls);
    }
}
