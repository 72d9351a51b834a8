/*
 * Contract that maps an avatar string to the image source a page renders.
 */
namespace InterfaceService.Services
{
	public interface IImageService
	{
		string DecodeFileAvatarUrl(string url);
	}
}
