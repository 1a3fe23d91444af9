using System.ServiceModel;

namespace FENRATRA.Talnedor.Communication
{
	/// <summary>
	/// What the equipment editor asks of the Designer over the named pipe: it tells that it is
	/// connected, fetches and hands back the project file of its equipment types.
	/// </summary>
	[ServiceContract]
	public interface IMyEquipmentService
	{
		[OperationContract]
		void OnConnected(int processId);

		[OperationContract]
		string GetMyEquipmentProjectFile();

		[OperationContract]
		void SetMyEquipmentFromProjectFile(string file);

		[OperationContract]
		bool HasInstance(string myEquipmentName);
	}
}
