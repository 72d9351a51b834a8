/*
 * A duelist's deck id and user; tests allow the user to be null.
 */
namespace ZENRETIA2.Shared
{
	public class Duelist
	{
		public int DeckId { get; set; }
		public CustomUser CustomUser { get; set; }
	}
}
