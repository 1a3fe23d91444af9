namespace FENRATRA.Talnedor
{
	/// <summary>
	/// A live-value subscription of a bound property: the tag its expression resolved to, and the
	/// tag's last value and quality.
	/// </summary>
	public class BoundPropertyTag
	{
		public BoundPropertyTag(IBoundProperty boundProperty, string tagName)
		{
			BoundProperty = boundProperty;
			TagName = tagName;
		}

		public IBoundProperty BoundProperty { get; private set; }

		public string TagName { get; private set; }

		public object TagValue { get; set; }

		public Quality TagQuality { get; set; }
	}
}
