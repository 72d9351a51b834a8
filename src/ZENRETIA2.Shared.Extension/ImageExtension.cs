namespace ZENRETIA2.Shared.Extension
{
	public static class ImageExtension
	{
		/// <summary>
		/// Base address of the content delivery network; the host app may set it at start.
		/// </summary>
		public static string CDNUrl { get; set; } = "/";

		/// <summary>
		/// Null or empty gives null, an absolute http(s) address comes back as it is, and a
		/// relative path is joined to CDNUrl with one slash between.
		/// </summary>
		public static string GetCDNLink(string image)
		{
			if (string.IsNullOrEmpty(image))
			{
				return null;
			}
			if (image.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || image.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return image;
			}
			return CDNUrl.TrimEnd('/') + "/" + image.TrimStart('/');
		}
	}
}
