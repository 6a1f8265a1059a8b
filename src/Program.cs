using MiriTor;
using MiriTor.Utils;

// Serves the components as the phone's web view would show them.
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls($"http://127.0.0.1:{builder.Configuration["Port"]}").UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddLocalization();

Utilities.ApiBaseAddress = builder.Configuration["ApiBaseAddress"];

var app = builder.Build();
app.UseStaticFiles();
app.UseAntiforgery();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
