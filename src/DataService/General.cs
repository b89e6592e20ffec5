/*
 * Derives an "owner/repo" name or a repository web URL from an issue URL by reading the path's
 * first two segments.
 */
using Octokit;

namespace Dashik.Widgets.GitHub.DataService;

public static class General
{
    public static string ParseRepositoryFromUrl(string url)
    {
        var uri = new Uri(url);
        if (uri.Segments.Length < 3) return string.Empty;

        var owner = uri.Segments[1].TrimEnd('/');
        var repo = uri.Segments[2].TrimEnd('/');

        return owner + "/" + repo;
    }

    public static string ParseRepositoryUrlFromUrl(string url)
    {
        var uri = new Uri(url);
        if (uri.Segments.Length < 3) return string.Empty;

        var owner = uri.Segments[1].TrimEnd('/');
        var repo = uri.Segments[2].TrimEnd('/');

        UriBuilder builder = new UriBuilder(uri.Scheme, uri.Host);
        builder.Path = "/" + owner + "/" + repo;

        return builder.ToString();
    }
}
