// Stand-in of the game's web service: the endpoints of Resources/Properties.json, in memory.
//
// Who is calling? The game sends no token, cookie or user id with its requests; the only identities it sends
// are the credentials of a login and the device id. So the caller is the user who last signed in (created a
// guest, logged in or registered) from the same client address. A request may name the caller in an
// "X-User-Id" header instead (the game never does; tests use it to act as another user).
using System.Net.Mail;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using static GameServer.ServerState;

namespace GameServer;

public static class ServerHost
{
    /// <summary>Builds, maps and starts a server with a fresh state; StopAsync stops it.</summary>
    public static WebApplication Start(string url = "http://127.0.0.1:80")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var seed = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        var s = new ServerState(seed);
        builder.Services.AddSingleton(s);
        var app = builder.Build();

        // One request at a time, so the handlers need no locks; the game sends verbs as "Get", "Post"...
        var gate = new SemaphoreSlim(1);
        app.Use(async (ctx, next) =>
        {
            ctx.Request.Method = ctx.Request.Method.ToUpperInvariant();
            await gate.WaitAsync();
            try { await next(); }
            finally { gate.Release(); }
        });
        app.UseRouting();
        Map(app, s);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static void Map(WebApplication app, ServerState s)
    {
        app.MapPost("/api/guests", async (HttpContext ctx) =>
        {
            var guest = (await ReadBody(ctx.Request)).Json["guest"];
            var u = new UserRecord { Id = s.NextId(), Guest = true, Gender = Str(guest?["gender"]), StickerId = Int(guest?["stickerId"], 0) };
            u.Username = "guest" + u.Id;
            u.DisplayName = "Guest" + u.Id;
            u.Password = Guid.NewGuid().ToString("N")[..10];
            s.Users.Add(u);
            s.Sessions[Client(ctx)] = u.Id;
            return Json(new JsonObject { ["guest"] = Descriptor(u) });
        });

        app.MapPost("/api/session", async (HttpContext ctx) =>
        {
            var user = (await ReadBody(ctx.Request)).Json["user"];
            var u = s.Users.Find(x => x.Username == Str(user?["username"]));
            if (u == null || u.Password != Str(user?["password"]))
                return Json(new JsonObject { ["error"] = "invalid username or password" }, 401);
            s.Sessions[Client(ctx)] = u.Id;
            return Json(new JsonObject { ["data"] = Descriptor(u) });
        });

        app.MapPost("/api/users", async (HttpContext ctx) =>
        {
            var body = (await ReadBody(ctx.Request)).Json["user"];
            string name = Str(body?["username"])?.Trim(), password = Str(body?["password"]) ?? "", email = Str(body?["email"]) ?? "";
            var caller = Caller(s, ctx);
            var upgrade = caller is { Guest: true } ? caller : null;  // a guest registering keeps its id and data
            var errors = new JsonObject();
            if (string.IsNullOrEmpty(name)) errors["username"] = "can't be blank";
            else if (s.Users.Any(x => x != upgrade && string.Equals(x.Username, name, StringComparison.OrdinalIgnoreCase)))
                errors["username"] = "has already been taken";
            if (password.Length < 6) errors["password"] = "is too short (minimum is 6 characters)";
            else if (password != (Str(body?["password_confirmation"]) ?? password)) errors["password"] = "doesn't match confirmation";
            if (!MailAddress.TryCreate(email, out var mail) || mail.Address != email || !mail.Host.Contains('.'))
                errors["email"] = "is invalid";
            if (errors.Count > 0)
                return Json(new JsonObject { ["errors"] = new JsonObject { ["user"] = errors } }, 422);
            var u = upgrade ?? new UserRecord { Id = s.NextId() };
            if (upgrade == null) s.Users.Add(u);
            u.Guest = false;
            u.Username = u.DisplayName = name;
            u.Password = password;
            u.Email = email;
            s.Sessions[Client(ctx)] = u.Id;
            return Json(new JsonObject { ["user"] = Descriptor(u) });
        });

        app.MapGet("/api/users/{id:int}", (HttpContext ctx, int id) =>
        {
            var u = s.User(id);
            if (u == null) return NotFound();
            var caller = Caller(s, ctx);
            return Json(new JsonObject
            {
                ["user"] = new JsonObject
                {
                    ["id"] = u.Id, ["displayName"] = u.DisplayName, ["stickerId"] = u.StickerId,
                    ["postsCount"] = VisiblePosts(s, u.Id, caller).Count(),
                    ["followingCount"] = s.Follows.Count(f => f.Follower == id),
                    ["followersCount"] = s.Follows.Count(f => f.Followed == id),
                },
            });
        });

        app.MapGet("/api/users/{id:int}/followers", (HttpContext ctx, int id) => s.User(id) == null ? NotFound()
            : Json(s.Contacts(s.Follows.Where(f => f.Followed == id).Select(f => s.User(f.Follower)), Caller(s, ctx))));

        app.MapGet("/api/users/{id:int}/following", (HttpContext ctx, int id) => s.User(id) == null ? NotFound()
            : Json(s.Contacts(s.Follows.Where(f => f.Follower == id).Select(f => s.User(f.Followed)), Caller(s, ctx))));

        app.MapPost("/api/users/{id:int}/followers", (HttpContext ctx, int id) =>
        {
            var caller = Caller(s, ctx);
            var target = s.User(id);
            if (caller == null) return NotSignedIn();
            if (target == null) return NotFound();
            if (target == caller) return Json(new JsonObject { ["error"] = "cannot follow yourself" }, 422);
            s.Follows.Add((caller.Id, id));
            return Json(s.Contact(target, caller));
        });

        app.MapDelete("/api/users/{id:int}/followers", (HttpContext ctx, int id) =>
        {
            var caller = Caller(s, ctx);
            if (caller == null) return NotSignedIn();
            s.Follows.Remove((caller.Id, id));
            return Json(new JsonObject());
        });

        // Suggested users: everyone but the caller, best first, at most ten.
        app.MapGet("/api/suggested/popular", (HttpContext ctx) => Suggest(s, ctx, u => s.Follows.Count(f => f.Followed == u.Id)));
        app.MapGet("/api/suggested/liked", (HttpContext ctx) =>
            Suggest(s, ctx, u => s.Transactions.Where(t => t.PostId != null && t.Receiver == u.Id.ToString()).Sum(t => t.Amount)));
        app.MapGet("/api/suggested/active", (HttpContext ctx) => Suggest(s, ctx, u => s.Posts.Count(p => p.UserId == u.Id)));

        app.MapGet("/api/posts", (HttpContext ctx) =>
        {
            var caller = Caller(s, ctx);
            return Posts(s, ctx, caller, s.Posts.Where(p => p.Visibility == "Public"));
        });

        app.MapGet("/api/users/{id:int}/posts", (HttpContext ctx, int id) =>
        {
            var caller = Caller(s, ctx);
            return s.User(id) == null ? NotFound() : Posts(s, ctx, caller, VisiblePosts(s, id, caller));
        });

        app.MapPost("/api/posts/new", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx.Request);
            var caller = Caller(s, ctx);
            if (caller == null) return NotSignedIn();
            var f = body.Json;
            var p = new PostRecord
            {
                Id = s.NextId(), UserId = caller.Id, CreatedAt = DateTime.UtcNow, Text = Str(f["post[text]"]),
                Visibility = string.Equals(Str(f["post[visibility]"]), "Private", StringComparison.OrdinalIgnoreCase) ? "Private" : "Public",
                InspirationId = Str(f["post[inspiration_id]"]) ?? "", PromptId = Int(f["post[prompt_id]"], -1),
            };
            var stickers = Str(f["post[image[stickerJsonData]]"]);
            if (!string.IsNullOrEmpty(stickers))
            {
                try { p.StickerJsonData = JsonNode.Parse(stickers); }
                catch (JsonException) { return Json(new JsonObject { ["error"] = "stickerJsonData is not JSON" }, 422); }
            }
            if (body.Files.TryGetValue("post[image[file]]", out var image))
                s.Files[p.ImageUrl = $"/uploads/post_{p.Id}.png"] = (image, "image/png");
            if (body.Files.TryGetValue("post[audio[file]]", out var audio))
                s.Files[p.AudioUrl = $"/uploads/post_{p.Id}.wav"] = (audio, "audio/wav");
            s.Posts.Add(p);
            return Json(s.PostJson(p, caller));
        });

        app.MapPost("/api/posts/{id:int}/donations", async (HttpContext ctx, int id) =>
        {
            var body = await ReadBody(ctx.Request);
            var caller = Caller(s, ctx);
            var post = s.Post(id);
            if (caller == null) return NotSignedIn();
            if (post == null) return NotFound();
            var t = new TransactionRecord
            {
                Id = s.NextId(), PostId = id, Sender = caller.Id.ToString(), Receiver = post.UserId.ToString(),
                Amount = Int(body.Json["amount"], DonationAmount),
            };
            s.Transactions.Add(t);
            return Json(TransactionJson(t));
        });

        // Donations the caller received with an id above "after", oldest first.
        app.MapGet("/api/donations", (HttpContext ctx) =>
        {
            var caller = Caller(s, ctx);
            if (caller == null) return NotSignedIn();
            int after = Int(ctx.Request.Query["after"].ToString(), 0);
            var found = s.Transactions.Where(t => t.PostId != null && t.Receiver == caller.Id.ToString() && t.Id > after);
            return Json(new JsonObject { ["firebugTransactions"] = new JsonArray(Page(ctx, found).Select(t => (JsonNode)TransactionJson(t)).ToArray()) });
        });

        // {"sender": id or name, "receiver": id or name, "amount": n}; a side left out is the caller.
        app.MapPost("/api/firebugs", async (HttpContext ctx) =>
        {
            var f = (await ReadBody(ctx.Request)).Json;
            var caller = Caller(s, ctx);
            if (caller == null) return NotSignedIn();
            var t = new TransactionRecord
            {
                Id = s.NextId(), Amount = Int(f["amount"], 0),
                Sender = Str(f["sender"]) ?? caller.Id.ToString(), Receiver = Str(f["receiver"]) ?? caller.Id.ToString(),
            };
            s.Transactions.Add(t);
            return Json(TransactionJson(t));
        });

        app.MapPost("/api/metrics", async (HttpContext ctx) =>
        {
            var f = (await ReadBody(ctx.Request)).Json;
            f["user_id"] = Caller(s, ctx)?.Id;
            s.Metrics.Add(f);
            return Json(new JsonObject());
        });

        app.MapPut("/api/clothes", async (HttpContext ctx) =>
        {
            var f = (await ReadBody(ctx.Request)).Json;
            var caller = Caller(s, ctx);
            if (caller == null) return NotSignedIn();
            caller.Clothes = f["data"]?["clothingData"]?.DeepClone();
            return Json(new JsonObject());
        });

        // "after" is an index into the list here, as the game's PullVideoListTask sends it.
        app.MapGet("/api/videos", (HttpContext ctx) => SeedList(ctx, s, "videos", "videos"));
        app.MapGet("/api/questions", (HttpContext ctx) => SeedList(ctx, s, "questions", "questions"));
        app.MapGet("/api/news", (HttpContext ctx) => SeedList(ctx, s, "news", "posts"));

        // Static files: uploads and the seed's blank media (narration under /game_audio/, images, videos).
        app.MapGet("/{**path}", (HttpContext ctx) =>
            s.Files.TryGetValue(ctx.Request.Path.Value.Replace("//", "/"), out var file) ? Results.Bytes(file.Data, file.Type) : NotFound());
    }

    // ---- helpers ----

    static UserRecord Caller(ServerState s, HttpContext ctx) =>
        int.TryParse(ctx.Request.Headers["X-User-Id"], out var id) || s.Sessions.TryGetValue(Client(ctx), out id) ? s.User(id) : null;

    static string Client(HttpContext ctx) => ctx.Connection.RemoteIpAddress?.ToString() ?? "";

    /// <summary>A user's posts as the caller may see them: all for their owner, the public ones for others.</summary>
    static IEnumerable<PostRecord> VisiblePosts(ServerState s, int userId, UserRecord caller) =>
        s.Posts.Where(p => p.UserId == userId && (p.Visibility == "Public" || caller?.Id == userId));

    /// <summary>Newest first; "after" = the id of the last post already seen; "per_page" -1 = all.</summary>
    static IResult Posts(ServerState s, HttpContext ctx, UserRecord caller, IEnumerable<PostRecord> posts)
    {
        int after = Int(ctx.Request.Query["after"].ToString(), int.MaxValue);
        var page = Page(ctx, posts.Where(p => p.Id < after).OrderByDescending(p => p.Id));
        return Json(new JsonObject { ["posts"] = new JsonArray(page.Select(p => (JsonNode)s.PostJson(p, caller)).ToArray()) });
    }

    static IEnumerable<T> Page<T>(HttpContext ctx, IEnumerable<T> items)
    {
        int perPage = Int(ctx.Request.Query["per_page"].ToString(), -1);
        return perPage < 0 ? items : items.Take(perPage);
    }

    static IResult Suggest(ServerState s, HttpContext ctx, Func<UserRecord, int> score)
    {
        var caller = Caller(s, ctx);
        return Json(s.Contacts(s.Users.Where(u => u != caller).OrderByDescending(score).ThenBy(u => u.Id).Take(10), caller));
    }

    static IResult SeedList(HttpContext ctx, ServerState s, string seedKey, string key)
    {
        var items = s.Seed[seedKey]?.AsArray().Skip(Math.Max(0, Int(ctx.Request.Query["after"].ToString(), 0))) ?? [];
        return Json(new JsonObject { [key] = new JsonArray(Page(ctx, items).Select(n => n.DeepClone()).ToArray()) });
    }

    static readonly JsonSerializerOptions Plain = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static IResult Json(JsonNode node, int status = 200) => Results.Content(node.ToJsonString(Plain), "application/json", null, status);
    static IResult NotFound() => Json(new JsonObject { ["error"] = "not found" }, 404);
    static IResult NotSignedIn() => Json(new JsonObject { ["error"] = "no user signed in from this client" }, 401);

    /// <summary>
    /// A body: JSON whatever its Content-Type, or a form (urlencoded or multipart) whose text fields go into Json
    /// and whose parts are also kept as bytes in Files. A body without Content-Type is sniffed.
    /// </summary>
    static async Task<(JsonObject Json, Dictionary<string, byte[]> Files)> ReadBody(HttpRequest req)
    {
        var json = new JsonObject();
        var files = new Dictionary<string, byte[]>();
        using var ms = new MemoryStream();
        await req.Body.CopyToAsync(ms);
        var bytes = ms.ToArray();
        var text = Encoding.UTF8.GetString(bytes);
        var type = req.ContentType ?? "";
        if (!type.Contains("multipart/") && text.StartsWith("--") && text.IndexOf("\r\n") > 2)
            type = "multipart/form-data; boundary=" + text[2..text.IndexOf("\r\n")];
        if (type.Contains("multipart/"))
        {
            var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(type).Boundary).Value;
            var reader = new MultipartReader(boundary, new MemoryStream(bytes));
            for (var part = await reader.ReadNextSectionAsync(); part != null; part = await reader.ReadNextSectionAsync())
            {
                var name = HeaderUtilities.RemoveQuotes(ContentDispositionHeaderValue.Parse(part.ContentDisposition).Name).Value;
                using var data = new MemoryStream();
                await part.Body.CopyToAsync(data);
                files[name] = data.ToArray();
                json[name] = Encoding.UTF8.GetString(files[name]);
            }
            return (json, files);
        }
        try
        {
            if (text.Trim().Length > 0 && JsonNode.Parse(text) is JsonObject parsed) return (parsed, files);
        }
        catch (JsonException) { }
        if (text.Contains('='))
            foreach (var kv in QueryHelpers.ParseQuery(text)) json[kv.Key] = kv.Value.ToString();
        return (json, files);
    }
}
