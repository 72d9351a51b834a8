/*
 * Holds the display name and image path shown for a duelist.
 */
namespace ZENRETIA2.Shared
{
	public class CustomUser
	{
		public string Image { get; set; }
		public string ShowName { get; set; }
	}
}
