/*
 * Holds display data for one issue label, filled from an Octokit Label or left at defaults for the
 * parameterless constructor.
 */
using Octokit;

namespace Dashik.Widgets.GitHub.DataService;

public class GitHubLabelModel
{
    public long Id { get; internal set; }

    public string Url { get; internal set; } = string.Empty;

    public string Name { get; internal set; } = string.Empty;

    public string NodeId { get; internal set; } = string.Empty;

    /// <summary>
    /// "#000" applies only to labels built without an Octokit Label; the other constructor
    /// overwrites it with the API value.
    /// </summary>
    public string Color { get; internal set; } = "#000";

    public string Description { get; internal set; } = string.Empty;

    public bool Default { get; internal set; }

    public GitHubLabelModel()
    {

    }

    public GitHubLabelModel(Label label)
    {
        Id = label.Id;
        Name = label.Name;
        Description = label.Description;
        Default = label.Default;
        Url = label.Url;
        Color = label.Color;
    }
}
