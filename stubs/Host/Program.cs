// Stand-in for the dashboard that hosts the widget: loads it, hands it its settings, shows and updates it.
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using Dashik.Sdk.Models;
using Dashik.Sdk.Mvvm;
using Dashik.Sdk.Widgets;
using Dashik.Widgets.GitHub.IssuesWidget;

// Shows the issues widget in a desktop window, with an icon taken from its info type, initializes
// it from the settings file named by the first argument (defaults when none), then updates it
// about once a minute and prints each failure.
AppBuilder.Configure(() => new HostApp(args)).UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);

public class HostApp(string[] args) : Application, IMvvmService
{
    private Window _window;

    public Window GetMainWindow() => _window;

    public override void Initialize() => Styles.Add(new FluentTheme());

    public override void OnFrameworkInitializationCompleted()
    {
        var type = typeof(GitHubIssuesWidget);
        var attribute = type.GetCustomAttribute<WidgetInfoAttribute>();
        var info = (WidgetInfo)Activator.CreateInstance(attribute.InfoType, attribute, type);
        var widget = new GitHubIssuesWidget(new GithubIssuesViewModel(this));

        var icon = new Image { Source = info.Icon, Width = 24, Height = 24, Margin = new Thickness(8) };
        _window = new Window
        {
            Title = widget.Header, Width = 420, Height = 600,
            Content = new DockPanel { Children = { icon, new ScrollViewer { Content = widget.Control, Padding = new Thickness(8) } } },
        };
        DockPanel.SetDock(icon, Dock.Top);
        _window.Opened += async (_, _) =>
        {
            await widget.InitializeAsync(new WidgetInitInfo(args.Length > 0 ? File.ReadAllText(args[0]) : null));
            while (true)
            {
                try { await widget.UpdateAsync(CancellationToken.None); }
                catch (Exception e) { Console.WriteLine($"Update failed: {e.Message}"); }
                await Task.Delay(TimeSpan.FromMinutes(1));
            }
        };
        ((IClassicDesktopStyleApplicationLifetime)ApplicationLifetime).MainWindow = _window;
        base.OnFrameworkInitializationCompleted();
    }
}
