// Stand-in of the game's web service: everything it holds (one instance per ServerHost.Start) and the JSON shapes the game reads.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public sealed class UserRecord
{
    public int Id, StickerId;
    public string Username, Password, Email, DisplayName, Gender;
    public bool Guest;
    public JsonNode Clothes;
}

public sealed class PostRecord
{
    public int Id, UserId, PromptId = -1;
    public string Visibility = "Public", Text, InspirationId = "", ImageUrl, AudioUrl;
    public JsonNode StickerJsonData;
    public DateTime CreatedAt;
}

/// <summary>A firebug transfer; a donation is one with a PostId. Sender and receiver are user ids, or the names the game sent.</summary>
public sealed class TransactionRecord
{
    public int Id, Amount;
    public int? PostId;
    public string Sender, Receiver;
}

/// <summary>The server's records. Public so tests can look at what the game sent.</summary>
public sealed class ServerState
{
    public const int DonationAmount = 10;  // what the game takes from the donor's wallet; its request carries no amount

    public readonly List<UserRecord> Users = new();
    public readonly List<PostRecord> Posts = new();
    public readonly HashSet<(int Follower, int Followed)> Follows = new();
    public readonly List<TransactionRecord> Transactions = new();
    public readonly List<JsonObject> Metrics = new();
    public readonly Dictionary<string, (byte[] Data, string Type)> Files = new();
    /// <summary>Client address to the user who last signed in from it (guest creation, login or registration).</summary>
    public readonly Dictionary<string, int> Sessions = new();
    public readonly JsonObject Seed;
    int nextId = 1;

    static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    static readonly byte[] BlankWav = Convert.FromBase64String("UklGRjQAAABXQVZFZm10IBAAAAABAAEAQB8AAIA+AAACABAAZGF0YRAAAAAAAAAAAAAAAAAAAAAAAAAA");

    public ServerState(JsonObject seed)
    {
        Seed = seed;
        AddSeedFiles(seed);
    }

    public int NextId() => nextId++;

    public UserRecord User(int id) => Users.Find(u => u.Id == id);
    public PostRecord Post(int id) => Posts.Find(p => p.Id == id);

    /// <summary>Every seed string that is a path ("/images/a.png", "/game_audio/b.mp3") is served as a blank file of its kind.</summary>
    void AddSeedFiles(JsonNode node)
    {
        if (node is JsonObject o) foreach (var kv in o) AddSeedFiles(kv.Value);
        else if (node is JsonArray a) foreach (var n in a) AddSeedFiles(n);
        else if (node is JsonValue v && v.TryGetValue(out string s) && s.StartsWith('/')) Files[s] = Blank(s);
    }

    public static (byte[], string) Blank(string path) => Path.GetExtension(path).ToLowerInvariant() switch
    {
        ".png" or ".jpg" => (BlankPng, "image/png"),
        ".wav" or ".mp3" or ".ogg" => (BlankWav, "audio/wav"),
        _ => (Array.Empty<byte>(), "application/octet-stream"),
    };

    // ---- shapes the game reads ----

    public static JsonObject Descriptor(UserRecord u) => new()
    {
        ["id"] = u.Id, ["username"] = u.Username, ["displayName"] = u.DisplayName,
        ["Gender"] = u.Gender ?? "", ["password"] = u.Password,
    };

    /// <summary>As the game reads it: "followedByYou" = u follows the caller ("… follows you"), "followingYou" = the caller follows u ("Following").</summary>
    public JsonObject Contact(UserRecord u, UserRecord caller) => new()
    {
        ["id"] = u.Id, ["displayName"] = u.DisplayName, ["stickerId"] = u.StickerId,
        ["followedByYou"] = caller != null && Follows.Contains((u.Id, caller.Id)),
        ["followingYou"] = caller != null && Follows.Contains((caller.Id, u.Id)),
    };

    public JsonArray Contacts(IEnumerable<UserRecord> users, UserRecord caller) => new(users.Select(u => (JsonNode)Contact(u, caller)).ToArray());

    public JsonObject PostJson(PostRecord p, UserRecord caller)
    {
        var author = User(p.UserId);
        var image = new JsonObject();
        if (p.StickerJsonData != null) image["stickerJsonData"] = p.StickerJsonData.DeepClone();
        if (p.ImageUrl != null) image["imageUrl"] = p.ImageUrl;
        var post = new JsonObject
        {
            ["id"] = p.Id, ["visibility"] = p.Visibility, ["inspiration_id"] = p.InspirationId, ["prompt_id"] = p.PromptId,
            ["user"] = new JsonObject { ["id"] = author.Id, ["displayName"] = author.DisplayName, ["stickerId"] = author.StickerId },
            ["created_at"] = new JsonObject
            {
                ["year"] = p.CreatedAt.Year, ["month"] = p.CreatedAt.Month, ["day"] = p.CreatedAt.Day,
                ["hour"] = p.CreatedAt.Hour, ["minute"] = p.CreatedAt.Minute,
            },
            ["image"] = image,
            ["firebugDonationCount"] = Transactions.Count(t => t.PostId == p.Id),
            ["firebugDonated"] = caller != null && Transactions.Any(t => t.PostId == p.Id && t.Sender == caller.Id.ToString()),
        };
        if (p.Text != null) post["text"] = p.Text;
        if (p.AudioUrl != null) post["audio"] = new JsonObject { ["audioURL"] = p.AudioUrl };
        return post;
    }

    public static JsonObject TransactionJson(TransactionRecord t)
    {
        var o = new JsonObject { ["id"] = t.Id, ["sender"] = IdOrName(t.Sender), ["receiver"] = IdOrName(t.Receiver), ["amount"] = t.Amount };
        if (t.PostId != null) o["post_id"] = t.PostId;
        return o;
    }

    static JsonNode IdOrName(string s) => int.TryParse(s, out var i) ? i : s;

    // ---- reading what the game sends: numbers and booleans may come as strings ----

    public static string Str(JsonNode n) => n is JsonValue v
        ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString())
        : n?.ToJsonString();

    public static int Int(JsonNode n, int fallback) =>
        double.TryParse(Str(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : fallback;
}
