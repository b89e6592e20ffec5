/*
 * Backs the issues list view with an Items collection and three commands bound to issue, author
 * and repository links. Each command checks its URL, asks IMvvmService for the main window and
 * hands the URL to that window's Launcher to open externally. Items is replaced wholesale by the
 * widget after each search rather than edited in place.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;
using Avalonia.Controls;
using Dashik.Sdk.Mvvm;
using Dashik.Widgets.GitHub.DataService;
using ReactiveUI;

namespace Dashik.Widgets.GitHub.IssuesWidget;

public sealed class GithubIssuesViewModel : ReactiveObject
{
    private readonly IMvvmService _mvvmService;

    public GithubIssuesViewModel(IMvvmService mvvmService)
    {
        _mvvmService = mvvmService;
        Items = new ObservableCollection<GitHubIssueModel>();

        // CreateFromTask wraps each handler so bindings get an awaitable command; an exception
        // from new Uri surfaces through the command's ThrownExceptions stream rather than the
        // caller.
        OpenIssueCommand = ReactiveCommand
            .CreateFromTask<GitHubIssueModel>(OpenIssueCommandExecute);
        OpenUserCommand = ReactiveCommand
            .CreateFromTask<GitHubUserModel>(OpenUserCommandExecute);
        // Takes the issue rather than a repository because RepositoryUrl is stored on the issue
        // model.
        OpenRepositoryCommand = ReactiveCommand
            .CreateFromTask<GitHubIssueModel>(OpenRepositoryCommandExecute);
    }

    public IReactiveCommand<GitHubIssueModel, Unit> OpenIssueCommand { get; }

    public IReactiveCommand<GitHubUserModel, Unit> OpenUserCommand { get; }

    public IReactiveCommand<GitHubIssueModel, Unit> OpenRepositoryCommand { get; }

    private ObservableCollection<GitHubIssueModel> _items;

    public ObservableCollection<GitHubIssueModel> Items
    {
        get => _items;
        // RaiseAndSetIfChanged raises a change notification only when a different collection
        // instance is assigned, which is how a fresh search result reaches the view.
        set => this.RaiseAndSetIfChanged(ref _items, value);
    }

    private async Task OpenIssueCommandExecute(GitHubIssueModel issueModel)
    {
        // An empty HtmlUrl, as left by the parameterless model constructor, makes the command a
        // silent no-op.
        if (string.IsNullOrEmpty(issueModel.HtmlUrl)) return;

        var mainWindow = _mvvmService.GetMainWindow();
        // Without a main window there is no Launcher to open the link, so nothing happens.
        if (mainWindow == null) return;

        await mainWindow.Launcher.LaunchUriAsync(new Uri(issueModel.HtmlUrl));
    }

    private async Task OpenUserCommandExecute(GitHubUserModel userModel)
    {
        if (string.IsNullOrEmpty(userModel.HtmlUrl)) return;

        var mainWindow = _mvvmService.GetMainWindow();
        if (mainWindow == null) return;

        await mainWindow.Launcher.LaunchUriAsync(new Uri(userModel.HtmlUrl));
    }

    private async Task OpenRepositoryCommandExecute(GitHubIssueModel issueModel)
    {
        if (string.IsNullOrEmpty(issueModel.RepositoryUrl)) return;

        var mainWindow = _mvvmService.GetMainWindow();
        if (mainWindow == null) return;

        await mainWindow.Launcher.LaunchUriAsync(new Uri(issueModel.RepositoryUrl));
    }
}
