/*
 * Holds only the name of a model part; the geometry, colour and texture methods have empty bodies,
 * so the constructor's name is the only state GetName can return.
 */
namespace FENRATRA.Talnedor
{
    public class ModelPartPrototype : IMModelPartPrototype
    {
        private string m_Name;
        public ModelPartPrototype(string name)
        {
            m_Name = name;
        }

        public void AddGeometry(IMLineGeometry geometry)
        {
        }

        public void AddGeometry(IMLineSequenceGeometry geometry)
        {
        }

        public void AddGeometry(IMCubeGeometry geometry)
        {
        }

        public void AddGeometry(IMConeGeometry geometry)
        {
        }

        public string GetName()
        {
            return m_Name;
        }

        public void SetColour(float r, float g, float b, float a)
        {
        }

        public void SetTexture(IMTexture texture)
        {
        }
    }
}
