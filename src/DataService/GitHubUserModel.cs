/*
 * Copies an Octokit user into a bindable model and adds two derived members: an avatar image
 * loaded from AvatarUrl and a display title picked from the first non-empty identity field.
 */
using Octokit;
using Avalonia.Media.Imaging;
using System.Threading.Tasks;
using Dashik.Sdk.Utils;

namespace Dashik.Widgets.GitHub.DataService;

public sealed class GitHubUserModel
{
    public long Id { get; internal set; }

    public string AvatarUrl { get; internal set; } = string.Empty;

    public string Bio { get; internal set; } = string.Empty;

    public string Blog { get; internal set; } = string.Empty;

    public string Email { get; internal set; } = string.Empty;

    public string HtmlUrl { get; internal set; } = string.Empty;

    public string Login { get; internal set; } = string.Empty;

    public string Name { get; internal set; } = string.Empty;

    /// <summary>
    /// Each read calls ImageUtils.LoadFromWeb anew with the current AvatarUrl; nothing here caches
    /// the result.
    /// </summary>
    public Task<Bitmap> AvatarImage => ImageUtils.LoadFromWeb(AvatarUrl);

    public GitHubUserModel()
    {
        
    }

    public GitHubUserModel(User user)
    {
        Id = user.Id;
        AvatarUrl = user.AvatarUrl;
        Bio = user.Bio;
        Blog = user.Blog;
        Email = user.Email;
        HtmlUrl = user.HtmlUrl;
        Login = user.Login;
        Name = user.Name;
    }

    /// <summary>
    /// Falls back Name, Login, Email, then Id: a user with no name and Login "octo" shows "octo";
    /// one with all three empty and Id 42 shows "42".
    /// </summary>
    public string Title
    {
        get
        {
            if (!string.IsNullOrEmpty(Name)) return Name;
            if (!string.IsNullOrEmpty(Login)) return Login;
            if (!string.IsNullOrEmpty(Email)) return Email;
            return Id.ToString();
        }
    }
}
