// Stand-in for GitHub's search API: answers issue searches from a JSON data file and serves the avatars beside it.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var root = builder.Environment.ContentRootPath;
var dataPath = builder.Configuration["data"] ?? Path.Combine(root, "data.json");
var app = builder.Build();

app.MapGet("/avatars/{name}", (string name) => Results.File(Path.Combine(root, "avatars", Path.GetFileName(name)), "image/png"));

app.MapGet("/api/v3/search/issues", (HttpRequest request) =>
{
    var data = JsonNode.Parse(File.ReadAllText(dataPath))!;
    string login = null;
    var auth = request.Headers.Authorization.ToString();
    if (auth.StartsWith("Token "))
    {
        login = (string)data["tokens"]![auth[6..]];
        if (login == null) return Results.Json(new { message = "Bad credentials" }, statusCode: 401);
    }

    IEnumerable<JsonNode> items = data["items"]!.AsArray()!;
    foreach (var word in request.Query["q"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        var colon = word.IndexOf(':');
        var (key, value) = colon < 0 ? ("", word) : (word[..colon], word[(colon + 1)..]);
        var who = value == "@me" ? login : value;
        var field = value.Split('-')[0] + "_at";
        items = key switch
        {
            "is" when value is "open" or "closed" => items.Where(i => (string)i["state"] == value),
            "is" when value is "pr" or "issue" => items.Where(i => (i["pull_request"] != null) == (value == "pr")),
            "archived" => items.Where(i => ((bool?)i["repository"]?["archived"] ?? false).ToString().ToLower() == value),
            "review-requested" => items.Where(i => i["requested_reviewers"]?.AsArray().Any(r => (string)r!["login"] == who) == true),
            "author" => items.Where(i => (string)i["user"]!["login"] == who),
            "repo" => items.Where(i => new Uri((string)i["html_url"]!).AbsolutePath.StartsWith($"/{value}/")),
            "sort" when field is "updated_at" or "created_at" => value.EndsWith("-asc")
                ? items.OrderBy(i => (string)i[field])
                : items.OrderByDescending(i => (string)i[field]),
            "" => items.Where(i => ((string)i["title"]!).Contains(value, StringComparison.OrdinalIgnoreCase)),
            _ => items,
        };
    }

    var found = items.ToList();
    // Every match comes back in one response and incomplete_results is always false, unlike
    // GitHub, which pages search results.
    return Results.Json(new { total_count = found.Count, incomplete_results = false, items = found });
});

app.Run();
