namespace ZENRETIA2.Shared.Extension
{
	public static class CollectionExtension
	{
		/// <summary>
		/// True when the collection holds an item; false when it is empty or null.
		/// </summary>
		public static bool Any<T>(IEnumerable<T> collection) => collection != null && collection.Any();
	}
}
