using System.ComponentModel;

namespace FENRATRA.Talnedor
{
	/// <summary>
	/// An equipment identifier (a photo-eye sensor's) with a flag chosen for it, stored as XML.
	/// </summary>
	public interface IBooleanIdentifierPair : IStorable, INotifyPropertyChanged
	{
		long Identifier { get; set; }
		bool IsSelected { get; set; }
		string Name { get; set; }
	}
}
