namespace FENRATRA.Talnedor.Operator.Server
{
	/// <summary>
	/// Tag service
	/// </summary>
	[ApiDoc()]
	public interface IServerTagService
	{
		/// <summary>
		/// Subscribes the specified tag name.
		/// </summary>
		/// <param name="tagName">Name of the tag.</param>
		/// <param name="theObject">The the object.</param>
		/// <param name="function">The function.</param>
		/// <returns>Tag id subscribed</returns>
		int Subscribe(string tagName, object theObject, object function);

		/// <summary>
		/// Unsubscribes the specified id.
		/// </summary>
		/// <param name="id">The id to unsubscribe.</param>
		void UnSubscribe(int id);
	}
}
