namespace FENRATRA.Talnedor.Designer.UI
{
    /// <summary>
    /// 3D view panel used by the designer
    /// </summary>
    public class DesignerPanelView3D : Talnedor.UI.PanelView3D
    {
        public DesignerPanelView3D()
        {
        }
    }
}
