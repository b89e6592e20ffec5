/*
 * Shows GitHub issue search results in the dashboard. The constructor binds the control to the
 * view model and creates an unconfigured client; InitializeAsync then replaces the settings and
 * rebuilds the client for the configured API URL and token. UpdateAsync runs a search with the
 * settings' Term and swaps in a new Items collection, so it relies on InitializeAsync having run
 * first for settings to take effect.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Dashik.Sdk.Abstract;
using Dashik.Sdk.Models;
using Dashik.Sdk.Widgets;
using Dashik.Widgets.GitHub.DataService;
using Octokit;

namespace Dashik.Widgets.GitHub.IssuesWidget;

[WidgetInfo("com.ixritec.widgets.github.issues", "GitHub Issues",
    Category = WidgetCategory.Content,
    Description = "Displays the list of issues from a GitHub repository.",
    SettingsType = typeof(GitHubSettings),
    InfoType = typeof(GitHubIssuesWidgetInfo))]
public class GitHubIssuesWidget : IWidget, IWidgetSettings, IWidgetUpdate
{
    private GitHubSettings _settings = new();
    private GitHubClient _client;

    public GithubIssuesViewModel ViewModel { get; }

    public GitHubIssuesWidget(GithubIssuesViewModel viewModel)
    {
        ViewModel = viewModel;
        Control = new GitHubIssuesControl() { DataContext = ViewModel};

        // A default client exists so the field is never null, but InitializeAsync replaces it
        // before configured searches.
        _client = new GitHubClient(new ProductHeaderValue("dashik-widgets"));
    }

    public Task InitializeAsync(WidgetInitInfo initInfo, CancellationToken cancellationToken = default)
    {
        _settings = initInfo.GetSettings<GitHubSettings>();
        // ApiUrl must be an absolute URI or new Uri throws and initialization fails.
        _client = new GitHubClient(new ProductHeaderValue("dashik-widgets"), new Uri(_settings.ApiUrl));

        // With no token, the client stays unauthenticated and searches run anonymously.
        if (!string.IsNullOrEmpty(_settings.Token))
        {
            _client.Credentials = new Credentials(_settings.Token);
        }

        return Task.CompletedTask;
    }

    public async Task UpdateAsync(CancellationToken cancellationToken)
    {
        var searchTerm = _settings.Term;

        var request = new SearchIssuesRequest(searchTerm);
        var searchResult = await _client.Search.SearchIssues(request);

        var items = searchResult.Items.Select(i => new GitHubIssueModel(i));
        // Assigning a new collection, not clearing the old one, triggers the view model's change
        // notification.
        ViewModel.Items = new ObservableCollection<GitHubIssueModel>(items);
    }

    public string Header => "GitHub Pull Requests";

    public Control Control { get; }

    public object Settings => _settings;

    public Type SettingsType => typeof(GitHubSettings);

    /// <summary>
    /// Returns an empty list, so no extra settings sections are added.
    /// </summary>
    public IReadOnlyList<SettingsSection> GetSections()
    {
        return [];
    }
}
