// The replacement of the app's web service: one catch-all route that dispatches by method name.
using System.Reflection;
using Microsoft.AspNetCore.Http.Features;
using AppService;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var service = new Service(CourseHandlers.LoadJson<DataSet>("data.json"));
// Each area is a static class with "public static void Register(Service service)".
foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
    type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, new[] { typeof(Service) })?.Invoke(null, new object[] { service });

app.MapGet("/maps/api/geocode/xml", (HttpContext ctx) => { lock (service.Data) return service.Reply(ctx, GeoCoder.Geocode(service.Data, ctx.Request.Query["address"].ToString())); });
// The pictures the data set names (banner, thumbnails, files) are missing art: a blank 1x1 PNG stands for each.
// A planner team's saved picture and a user's profile picture are served as the app sent them (JPEG; the sample data's is a PNG).
app.MapGet("/files/{**name}", (string name) =>
{
    byte[] saved;
    lock (service.Data) saved = PlannerHandlers.TeamPicture(name) ?? AccountHandlers.A.Users.FirstOrDefault(u => name == $"user-{u.UserId}")?.ProfileImage;
    return saved != null ? Results.Bytes(saved, saved[0] == 0x89 ? "image/png" : "image/jpeg")
        : Results.Bytes(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="), "image/png");
});
app.Map("/{**path}", async (HttpContext ctx) =>
{
    var raw = ctx.Features.Get<IHttpRequestFeature>().RawTarget;
    string body = ctx.Request.Method == "POST" ? await new StreamReader(ctx.Request.Body).ReadToEndAsync() : null;
    return service.Handle(ctx, raw.Split('?')[0], body);
});
app.Run();
