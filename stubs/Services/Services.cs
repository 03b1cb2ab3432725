// Stand-in for the game's two web services, one small server on 127.0.0.1 (a game's server:
// plain, kept in memory). The game reaches their fixed hosts through http_proxy set to this server.
//   POST /api/installs/  records the install it receives (appId, guid, platformData; JSON only)
//   POST /api/Images     stores the uploaded Proof.png; answers "long","short", links that serve it
//   anything else        404
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Services
{
    public static readonly ConcurrentQueue<(int appId, string guid, int platform)> Installs = new ConcurrentQueue<(int, string, int)>();
    public static readonly ConcurrentDictionary<string, byte[]> Images = new ConcurrentDictionary<string, byte[]>();

    /// <summary>Starts the server on the given address, such as http://127.0.0.1:5080 (port 0: a free one).</summary>
    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add(url);
        app.MapPost("/api/installs/", async (HttpRequest request) =>
        {
            if (!request.HasJsonContentType()) return Results.StatusCode(415);
            var install = await request.ReadFromJsonAsync<JsonElement>();
            var entry = (install.GetProperty("appId").GetInt32(), install.GetProperty("guid").GetString(), install.GetProperty("platformData").GetInt32());
            Installs.Enqueue(entry);
            Console.WriteLine("install: " + entry);
            return Results.Ok();
        });
        app.MapPost("/api/Images", async (HttpRequest request) =>
        {
            var file = (await request.ReadFormAsync()).Files["Proof.png"];
            if (file == null) return Results.BadRequest();
            var image = new MemoryStream();
            await file.CopyToAsync(image);
            var id = Guid.NewGuid().ToString("N").Substring(0, 8);
            Images[id] = image.ToArray();
            Console.WriteLine("image: " + id + " " + image.Length + " bytes");
            return Results.Text(string.Format("\"http://imgsvc.example/images/{0}.png\",\"http://imgsvc.example/i/{0}\"", id));
        });
        Func<string, IResult> serve = id => Images.TryGetValue(id, out var png) ? Results.Bytes(png, "image/png") : Results.NotFound();
        app.MapGet("/images/{id}.png", serve);
        app.MapGet("/i/{id}", serve);
        app.StartAsync().Wait();
        return app;
    }

    public static void Main(string[] args)
    {
        var app = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
        Console.WriteLine("services on " + string.Join(", ", app.Urls));
        app.WaitForShutdown();
    }
}
