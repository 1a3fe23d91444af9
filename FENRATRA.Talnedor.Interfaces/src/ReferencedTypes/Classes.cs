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
	/// <summary>A point in the 3D scene (IMView3D.Center), free of WPF so that views load under Mono.</summary>
	public struct View3DPoint { public double X, Y, Z; public View3DPoint(double x, double y, double z) { X = x; Y = y; Z = z; } }
}

namespace FENRATRA.Talnedor.Reports
{
	public class ReportCounterTypeInfo { }
}
