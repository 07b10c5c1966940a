// Results service stand-in: the maker's live results service can't be had here. It gives device IDs,
// takes live shooting transactions and the web-service output's WebSocket messages, and prints each
// request and message it receives.
//   dotnet stubs/Results/bin/Debug/net10.0/Results.dll [--urls http://127.0.0.1:5050]
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5050");
var app = builder.Build();
app.UseWebSockets();

void print(string text)
{
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {text}");
}

// The same system ID always gives the same device ID.
app.MapGet("/RegisterDevice", (string SystemId) =>
{
    var id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(SystemId ?? ""))).Substring(0, 8).ToLower();
    print($"RegisterDevice {SystemId} -> {id}");
    return Results.Json(new[] { new { deviceid = id } });
});

app.MapPost("/AddLiveShootingTransaction", async (HttpRequest request, string deviceId) =>
{
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    print($"LiveShooting {deviceId} {body}");
    return Results.Text("OK");
});

app.Map("/ws", async (HttpContext context, string deviceId) =>
{
    if (!context.WebSockets.IsWebSocketRequest)
        return Results.BadRequest();
    using var socket = await context.WebSockets.AcceptWebSocketAsync();
    print($"WS {deviceId} connected");
    var buffer = new byte[65536];
    while (true)
    {
        var message = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(buffer, CancellationToken.None);
            message.Write(buffer, 0, result.Count);
        } while (!result.EndOfMessage);
        if (result.MessageType == WebSocketMessageType.Close)
            break;
        print($"WS {deviceId} {Encoding.UTF8.GetString(message.ToArray())}");
    }
    print($"WS {deviceId} closed");
    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
    return Results.Empty;
});

app.Run();
