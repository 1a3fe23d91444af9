// Plain data types the interfaces of this assembly name.
namespace FENRATRA.Talnedor
{
	public class AuthUser { }
	public class ClientWindowTitle { }
	public class DatabaseProviderDescriptor { }
	public class LoginResult { }
	public class SpeedTuningData { }
	public class ExclusionNodeList { }
}

namespace FENRATRA.Talnedor.Reports
{
	public class ReportCounterTypeInfo { }
}
