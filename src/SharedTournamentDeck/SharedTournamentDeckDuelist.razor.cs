/*
 * Renders a tournament's deck-submission status: a count heading, the duelists who have not
 * submitted a deck, and those who have, each shown with an avatar and name. Data comes either from
 * ITournamentService through GetData or, after prerendering, from PersistentComponentState, which
 * Persist fills and OnInitializedAsync reads back. Both paths copy the model's total and its two
 * lists into fields that BuildRenderTree reads. _isLoading swaps the whole output for a loading
 * component while a fetch runs. Dispose ends the persisting subscription that initialization
 * registers.
 */
using InterfaceService.Services;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
namespace SharedTournamentDeck
{
	public class SharedTournamentDeckDuelist : ComponentBase, IDisposable
	{
		[Inject] PersistentComponentState ApplicationState { get; set; }
		[Inject] ITournamentService _tournamentService { get; set; }
		[Inject] IImageService _imageService { get; set; }
		[Parameter] public int id { get; set; }

		public List<Duelist> SubmitedDuelist = new List<Duelist>();
		public List<Duelist> NonSubmitedDuelist = new List<Duelist>();

		public TournamentDeckModel model = new TournamentDeckModel();
		public int totalCompetitor;


		/// <summary>
		/// Holds the sum of both list counts. For example, 3 submitted plus 2 pending gives 5. A
		/// value of 0 leaves the submitted section with its heading but no entries.
		/// </summary>
		public int loaded;
		public bool _isLoading;
		PersistingComponentStateSubscription persistingSubscription;

		/// <summary>
		/// Sequence numbers are fixed per source position so the renderer can diff output between
		/// renders, and loop bodies reuse the same numbers on every iteration.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (_isLoading)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "row");
				builder.OpenElement(2, "div");
				builder.AddAttribute(3, "class", "col text-center");
				builder.OpenComponent<ShareLoading.Loadding>(4);
				builder.CloseComponent();
				builder.CloseElement();
				builder.CloseElement();
			}
			else
			{
				// Shows the submitted count over the total, such as 2 of 8 as "2/8". The heading
				// is omitted when the total is 0.
				if (totalCompetitor != 0)
				{
					builder.OpenElement(5, "div");
					builder.AddAttribute(6, "class", "row mt-4");
					builder.OpenElement(7, "div");
					builder.AddAttribute(8, "class", "col");
					builder.OpenElement(9, "h3");
					builder.AddMarkupContent(10, "Số Deck đã nộp: ");
					builder.AddContent(11, SubmitedDuelist.Count);
					builder.AddContent(12, "/");
					builder.AddContent(13, totalCompetitor);
					builder.CloseElement();
					builder.CloseElement();
					builder.CloseElement();
				}

				if (CollectionExtension.Any(NonSubmitedDuelist))
				{
					builder.OpenElement(14, "div");
					builder.AddAttribute(15, "class", "row mt-4");
					builder.OpenElement(16, "div");
					builder.AddAttribute(17, "class", "col");
					builder.AddMarkupContent(18, "<h3>Những bạn chưa nộp Deck</h3>\n                ");
					builder.OpenElement(19, "div");
					builder.AddAttribute(20, "class", "row mt-2");
					foreach (var duelist in NonSubmitedDuelist)
					{
						var user = duelist.CustomUser;
						// A missing user gives a null image link to the avatar decoder, and the
						// null-conditional ShowName reads leave the alt text and name empty
						// instead of throwing.
						var imageLink = user == null ? null : ImageExtension.GetCDNLink(user.Image);

						builder.OpenElement(21, "div");
						builder.AddAttribute(22, "class", "col-md-4");
						builder.OpenElement(23, "p");
						builder.OpenElement(24, "div");
						builder.AddAttribute(25, "class", "blog-entry-author-ava");
						builder.OpenElement(26, "img");
						builder.AddAttribute(27, "src", _imageService.DecodeFileAvatarUrl(imageLink));
						builder.AddAttribute(28, "alt", user?.ShowName);
						builder.CloseElement();
						builder.CloseElement();
						builder.AddMarkupContent(29, "\n                                ");
						builder.AddContent(30, user?.ShowName);
						builder.AddMarkupContent(31, " <i class=\" text-danger fas fa-times-circle\"></i>");
						builder.CloseElement();
						builder.CloseElement();
					}
					builder.CloseElement();
					builder.CloseElement();
					builder.CloseElement();
				}
				else
				{
					// When Any returns false, this single message row replaces the pending-duelist
					// list.
					builder.AddMarkupContent(32, "<div class=\"row mt-2\"><div class=\"col\"><h5>Tất cả người chơi đã nộp Deck</h5></div></div>");
				}

				builder.AddMarkupContent(33, "<div class=\"row mt-4\"><div class=\"col\"><h3>Những bạn đã nộp Deck</h3></div></div>\n    ");
				builder.OpenElement(34, "div");
				builder.AddAttribute(35, "class", "row mt-3 mb-2");
				if (loaded != 0)
				{
					foreach (var duelist in SubmitedDuelist)
					{
						// The script is passed as a plain onclick attribute string, so the browser
						// runs it directly. It scrolls to the element with id
						// submitedDeck-<DeckId>, which must exist elsewhere on the page for the
						// click to do anything.
						var scrollScript = "document.getElementById('submitedDeck-" + duelist.DeckId + "')"
							+ ".scrollIntoView({behavior:'smooth'})";
						var user = duelist.CustomUser;
						var imageLink = user == null ? null : ImageExtension.GetCDNLink(user.Image);

						builder.OpenElement(36, "div");
						builder.AddAttribute(37, "class", "col-md-4 mt-2");
						builder.OpenElement(38, "a");
						builder.AddAttribute(39, "style", "cursor: pointer;");
						builder.AddAttribute(40, "onclick", scrollScript);
						builder.OpenElement(41, "div");
						builder.AddAttribute(42, "class", "blog-entry-author-ava");
						builder.OpenElement(43, "img");
						builder.AddAttribute(44, "src", _imageService.DecodeFileAvatarUrl(imageLink));
						builder.AddAttribute(45, "alt", user?.ShowName);
						builder.CloseElement();
						builder.CloseElement();
						builder.AddMarkupContent(46, "\n                        ");
						builder.AddContent(47, user?.ShowName);
						builder.AddMarkupContent(48, " <i class=\"text-success fas fa-check-circle\"></i>");
						builder.CloseElement();
						builder.CloseElement();
					}
				}
				builder.CloseElement();
			}
		}

		/// <summary>
		/// Runs when state is persisted. The keys come from nameof and must stay equal to the
		/// literal "model" and "id" read back in OnInitializedAsync.
		/// </summary>
		Task Persist()
		{
			ApplicationState.PersistAsJson(nameof(model), model);
			ApplicationState.PersistAsJson(nameof(id), id);

			return Task.CompletedTask;
		}

		protected override async Task OnInitializedAsync()
		{
			// Registration comes before the restore attempt, so during prerendering Persist later
			// captures whatever GetData loads here.
			persistingSubscription = ApplicationState.RegisterOnPersisting(Persist);
			// Both keys must be present. Because || short-circuits, id is read only when model was
			// found, and any miss falls back to fetching with the id parameter. TryTakeFromJson
			// removes an entry once it is taken, so a restore happens only once.
			if (!ApplicationState.TryTakeFromJson<TournamentDeckModel>(
				"model",
				out var restoredData_model)
			 || !ApplicationState.TryTakeFromJson<int>(
			 "id",
				out var restoredData_id))
			{
				await GetData();
			}
			else
			{
				// This path repeats GetData's field assignments without calling the service. Keep
				// the two in step when fields change.
				_isLoading = false;
				id = restoredData_id;
				model = restoredData_model;
				totalCompetitor = model.TotalCompetitor;
				SubmitedDuelist = model.SubmitedDuelist;
				NonSubmitedDuelist = model.NonSubmitedDuelist;
				loaded = SubmitedDuelist.Count + NonSubmitedDuelist.Count;
			}
			StateHasChanged();
		}
		public async Task GetData()
		{

			_isLoading = true;
			// Rendering here shows the loading component before the await, while the service call
			// is still pending.
			StateHasChanged();

			model = await _tournamentService.GetTournamentDuelistForDeckPage(id);
			totalCompetitor = model.TotalCompetitor;
			SubmitedDuelist = model.SubmitedDuelist;
			NonSubmitedDuelist = model.NonSubmitedDuelist;
			loaded = SubmitedDuelist.Count + NonSubmitedDuelist.Count;
			// The flag is cleared before the final StateHasChanged so that render shows the lists
			// instead of the loading component.
			_isLoading = false;

			StateHasChanged();
		}

		/// <summary>
		/// The explicit interface implementation unregisters Persist so it no longer runs once the
		/// component is gone.
		/// </summary>
		void IDisposable.Dispose() => persistingSubscription.Dispose();
	}
}
