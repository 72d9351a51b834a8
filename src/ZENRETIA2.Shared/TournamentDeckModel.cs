/*
 * Competitor count plus duelists split by whether they submitted a deck; both lists start empty.
 */
namespace ZENRETIA2.Shared
{
	public class TournamentDeckModel
	{
		public int TotalCompetitor { get; set; }
		public List<Duelist> SubmitedDuelist { get; set; } = new List<Duelist>();
		public List<Duelist> NonSubmitedDuelist { get; set; } = new List<Duelist>();
	}
}
