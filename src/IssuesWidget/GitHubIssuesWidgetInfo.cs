/*
 * Widget metadata whose icon is read from the PNG embedded in this assembly.
 */
using Avalonia.Media;
using Dashik.Sdk.Widgets;
using Dashik.Sdk.Utils;

namespace Dashik.Widgets.GitHub.IssuesWidget;

public sealed class GitHubIssuesWidgetInfo : WidgetInfo
{
    public GitHubIssuesWidgetInfo(WidgetInfoAttribute infoAttribute, Type widgetType) : base(infoAttribute, widgetType)
    {
        // The resource name must match the embedded asset's manifest name exactly.
        Icon = EmbeddedResourceUtils.GetAsBitmap(typeof(GitHubIssuesWidgetInfo).Assembly, "Dashik.Widgets.GitHub.Assets.GitHubIcon.png");
    }
}
