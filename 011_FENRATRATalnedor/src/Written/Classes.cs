// Plain data types the interfaces of this assembly name.
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
	/// <summary>The PE sensors a piece of equipment leaves out of its tracking.</summary>
	public class ExclusionNodeList : ObservableCollection<IBooleanIdentifierPair> { }
	public class AuthUser { }
	public class ClientWindowTitle { }
	public class DatabaseProviderDescriptor { }
	public class LoginResult { }
	public class SpeedTuningData { }
}

namespace FENRATRA.Talnedor.Reports
{
	public class ReportCounterTypeInfo { }
}
