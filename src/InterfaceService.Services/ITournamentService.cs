/*
 * Contract for loading one tournament's deck-submission model by its integer id.
 */
using ZENRETIA2.Shared;
namespace InterfaceService.Services
{
	public interface ITournamentService
	{
		Task<TournamentDeckModel> GetTournamentDuelistForDeckPage(int id);
	}
}
