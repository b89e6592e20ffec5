/*
 * Gives the test assembly a headless Avalonia application with the Fluent theme, which every
 * AvaloniaFact runs on. Also provides a helper that builds Octokit models from JSON and a host
 * double that counts window requests.
 */
using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Dashik.Sdk.Mvvm;
using Octokit.Internal;

[assembly: AvaloniaTestApplication(typeof(Dashik.Widgets.GitHub.Tests.TestApp))]

namespace Dashik.Widgets.GitHub.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public static T FromJson<T>(string json) => new SimpleJsonSerializer().Deserialize<T>(json);
}

public class TestHost(Avalonia.Controls.Window window) : IMvvmService
{
    public int Calls { get; private set; }

    public Avalonia.Controls.Window GetMainWindow()
    {
        Calls++;
        return window;
    }
}
