/*
 * Drives the deck-status component through bUnit with a stub tournament service whose answer each
 * test releases by hand, a prefixing image service and bUnit's persistent component state. The
 * tests cover the loading spinner, the count and per-duelist columns, prerendering that persists
 * state, restoring that state, and the two static helpers.
 */
using Bunit;
using Bunit.TestDoubles;
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using SharedTournamentDeck;
using Xunit;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

public class SharedTournamentDeckDuelistTests : BunitContext
{
	class TournamentService : ITournamentService
	{
		/// <summary>
		/// RunContinuationsAsynchronously keeps the awaiting component code off the thread that
		/// calls SetResult, so a test sets the result and then waits for the render.
		/// </summary>
		public readonly TaskCompletionSource<TournamentDeckModel> Result = new(TaskCreationOptions.RunContinuationsAsynchronously);
		/// <summary>
		/// Records every requested id, so tests can tell whether a fetch happened and with which
		/// id.
		/// </summary>
		public List<int> AskedIds = new List<int>();

		public Task<TournamentDeckModel> GetTournamentDuelistForDeckPage(int id)
		{
			AskedIds.Add(id);
			return Result.Task;
		}
	}

	class ImageService : IImageService
	{
		/// <summary>
		/// The prefix shows in the markup that an avatar went through this service, even an empty
		/// one, which becomes just decoded:.
		/// </summary>
		public string DecodeFileAvatarUrl(string url) => "decoded:" + url;
	}

	readonly TournamentService tournaments = new TournamentService();
	readonly BunitPersistentComponentState state;

	public SharedTournamentDeckDuelistTests()
	{
		Services.AddSingleton<ITournamentService>(tournaments);
		Services.AddSingleton<IImageService>(new ImageService());
		// Lets tests seed state before a render and trigger persisting afterwards.
		state = AddBunitPersistentComponentState();
	}

	/// <summary>
	/// A null name gives a null user, the case expected to render as an empty column.
	/// </summary>
	static Duelist Player(int deckId, string name) => new Duelist
	{
		DeckId = deckId,
		CustomUser = name == null ? null : new CustomUser { ShowName = name, Image = "avatars/" + name + ".png" }
	};

	/// <summary>
	/// One submitted duelist (deck 42) and two missing ones out of three competitors, so the
	/// expected count reads 1/3.
	/// </summary>
	static TournamentDeckModel Tournament() => new TournamentDeckModel
	{
		TotalCompetitor = 3,
		SubmitedDuelist = { Player(42, "An") },
		NonSubmitedDuelist = { Player(5, "Binh"), Player(6, null) }
	};

	[Fact]
	public void ShowsLoadingThenDeckStatusAndScrollsToASubmittedDeck()
	{
		var render = Render<SharedTournamentDeckDuelist>(p => p.Add(c => c.id, 7));
		// The result is still pending here, so the spinner must show inside the centered column.
		render.WaitForElement(".row .col.text-center .spinner-border");

		tournaments.Result.SetResult(Tournament());
		render.WaitForAssertion(() => Assert.Empty(render.FindAll(".spinner-border")));

		Assert.Equal(new[] { 7 }, tournaments.AskedIds);
		Assert.Equal("Số Deck đã nộp: 1/3", render.Find("h3").TextContent);
		var missing = render.FindAll(".col-md-4:not(.mt-2)");
		Assert.Equal(new[] { "Binh", "" }, missing.Select(column => column.TextContent.Trim()));
		// The expected sources match GetCDNLink followed by the stub: avatars/Binh.png with CDNUrl
		// "/" becomes /avatars/Binh.png, while a null image gives null and the stub turns that
		// into decoded:.
		Assert.Equal(new[] { "decoded:/avatars/Binh.png", "decoded:" }, missing.Select(column => column.QuerySelector("img").GetAttribute("src")));
		Assert.All(missing, column => Assert.NotNull(column.QuerySelector("i.text-danger.fa-times-circle")));

		var submitted = render.Find(".col-md-4.mt-2 a");
		Assert.Equal("An", submitted.TextContent.Trim());
		Assert.Equal("decoded:/avatars/An.png", submitted.QuerySelector("img").GetAttribute("src"));
		Assert.NotNull(submitted.QuerySelector("i.text-success.fa-check-circle"));
		// The link scrolls to the element whose id is submitedDeck- plus the deck id, here 42.
		Assert.Equal("document.getElementById('submitedDeck-42').scrollIntoView({behavior:'smooth'})", submitted.GetAttribute("onclick"));
	}

	[Fact]
	public void HidesTheCountWithoutCompetitorsAndSaysWhenAllHaveSubmitted()
	{
		// Setting the result before rendering lets the service answer at once; TotalCompetitor
		// stays 0 and no duelist is missing.
		tournaments.Result.SetResult(new TournamentDeckModel { SubmitedDuelist = { Player(1, "An") } });
		var render = Render<SharedTournamentDeckDuelist>();

		render.WaitForAssertion(() => Assert.Contains("Tất cả người chơi đã nộp Deck", render.Find("h5").TextContent));
		// With zero competitors, no heading starts with the count label.
		Assert.DoesNotContain(render.FindAll("h3"), h => h.TextContent.StartsWith("Số Deck"));
		Assert.Single(render.FindAll(".fa-check-circle"));
	}

	[Fact]
	public async Task PrerendersTheDataAndPersistsModelAndId()
	{
		tournaments.Result.SetResult(Tournament());
		// This renderer works outside bUnit as prerendering does, but shares the test's services,
		// including the persistent state.
		await using var prerenderer = new HtmlRenderer(Services, NullLoggerFactory.Instance);
		// Rendering must run on the renderer's dispatcher.
		var html = await prerenderer.Dispatcher.InvokeAsync(async () => (await prerenderer.RenderComponentAsync<SharedTournamentDeckDuelist>(
			ParameterView.FromDictionary(new Dictionary<string, object> { ["id"] = 7 }))).ToHtmlString());
		Assert.Contains("Số Deck đã nộp: 1/3", html);

		// Persisting is triggered by hand, and both the model and the id must then be stored under
		// their keys.
		state.TriggerOnPersisting();
		Assert.True(state.TryTake<TournamentDeckModel>("model", out var model));
		Assert.Equal(42, model.SubmitedDuelist[0].DeckId);
		Assert.True(state.TryTake<int>("id", out var id));
		Assert.Equal(7, id);
	}

	[Fact]
	public async Task ADisposedComponentIsNotAskedToPersist()
	{
		tournaments.Result.SetResult(Tournament());
		Render<SharedTournamentDeckDuelist>(p => p.Add(c => c.id, 7));
		await DisposeComponentsAsync();

		// After disposal nothing may be stored under id, so the component must no longer take part
		// in persisting.
		state.TriggerOnPersisting();
		Assert.False(state.TryTake<int>("id", out _));
	}

	[Fact]
	public void RestoresPersistedStateWithoutTheServiceButFetchesWhenAKeyIsMissing()
	{
		state.Persist("model", Tournament());
		state.Persist("id", 7);
		// With both keys present and a matching id, the service is never asked.
		var restored = Render<SharedTournamentDeckDuelist>(p => p.Add(c => c.id, 7));
		Assert.Empty(tournaments.AskedIds);
		Assert.Equal("Số Deck đã nộp: 1/3", restored.Find("h3").TextContent);
		Assert.Contains("Binh", restored.Find(".col-md-4").TextContent);

		// Only model is seeded this time, so the render with id 8 must fetch that id.
		state.Persist("model", Tournament());
		Render<SharedTournamentDeckDuelist>(p => p.Add(c => c.id, 8));
		Assert.Equal(new[] { 8 }, tournaments.AskedIds);
	}

	[Fact]
	public void CollectionAnyIsTrueOnlyForAListWithAnItem()
	{
		// A null collection counts as empty instead of throwing.
		Assert.False(CollectionExtension.Any<int>(null));
		Assert.False(CollectionExtension.Any(new List<int>()));
		Assert.True(CollectionExtension.Any(new List<int> { 0 }));
	}

	[Fact]
	public void CdnLinkJoinsRelativePathsToTheCdnAndKeepsAbsoluteOnes()
	{
		Assert.Null(ImageExtension.GetCDNLink(null));
		Assert.Null(ImageExtension.GetCDNLink(""));
		Assert.Equal("/avatars/a.png", ImageExtension.GetCDNLink("avatars/a.png"));
		Assert.Equal("https://img.test/a.png", ImageExtension.GetCDNLink("https://img.test/a.png"));
		// The scheme check ignores case, so an upper-case scheme is returned untouched.
		Assert.Equal("HTTP://img.test/a.png", ImageExtension.GetCDNLink("HTTP://img.test/a.png"));
		ImageExtension.CDNUrl = "https://cdn.test/";
		try
		{
			// The CDN's trailing slash and the path's leading slash collapse into one.
			Assert.Equal("https://cdn.test/avatars/a.png", ImageExtension.GetCDNLink("/avatars/a.png"));
		}
		finally
		{
			// CDNUrl is static and shared by every test, so it returns to its default even when
			// the assertion fails.
			ImageExtension.CDNUrl = "/";
		}
	}
}
