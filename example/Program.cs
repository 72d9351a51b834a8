using System.Text.Json;
using Example;
using InterfaceService.Services;
using Microsoft.Extensions.FileProviders;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
// The caller's part: the services that the component injects.
var tournaments = Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["Tournaments"] ?? "tournaments.json");
builder.Services.AddSingleton<ITournamentService>(new JsonTournamentService(tournaments));
builder.Services.AddSingleton<IImageService, AvatarImageService>();
ImageExtension.CDNUrl = builder.Configuration["CDNUrl"] ?? ImageExtension.CDNUrl;

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
// The stylesheets that the component's markup uses come from npm (package.json), not from wwwroot.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(builder.Environment.ContentRootPath, "node_modules")), RequestPath = "/lib" });
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();

/// <summary>
/// Reads the tournaments from a JSON object keyed by tournament id; an unknown id gives an empty model.
/// </summary>
class JsonTournamentService(string path) : ITournamentService
{
	public async Task<TournamentDeckModel> GetTournamentDuelistForDeckPage(int id)
	{
		await using var file = File.OpenRead(path);
		var all = await JsonSerializer.DeserializeAsync<Dictionary<int, TournamentDeckModel>>(file);
		return all.GetValueOrDefault(id) ?? new TournamentDeckModel();
	}
}

class AvatarImageService : IImageService
{
	public string DecodeFileAvatarUrl(string url) => string.IsNullOrEmpty(url) ? "/avatar.svg" : url;
}
