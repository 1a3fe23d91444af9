/*
 * Updates or removes a message entry identified by its string id.
 */
namespace FENRATRA.Talnedor
{
    public interface IMessenger
    {
        void Remove(string id);
        void Update(string id, string name, int messageID, string dataTypeId, string handlerFunction, bool input);
    }
}
