/*
 * Holds an id, a tag name and two untyped references fixed at construction and exposed read-only,
 * plus public CurrentValue and CurrentQuality fields that stay writable.
 */
#region TagSubscription

namespace FENRATRA.Talnedor
{
  public class TagSubscription
  {
    protected int m_Id;
    protected string m_TagName;
    protected object m_TheObject;
    protected object m_Function;
    public object CurrentValue;
    public ushort CurrentQuality;
    /// <summary>
    /// Lets subclasses set the protected fields themselves.
    /// </summary>
    protected TagSubscription() {}
    public TagSubscription(int id, string tagName, object theObject, object function)
    {
      m_Id = id;
      m_TagName = tagName;
      m_TheObject = theObject;
      m_Function = function;
    }
    public int Id
    {
      get { return m_Id; }
    }
    public string TagName
    {
      get { return m_TagName; }
    }
    public object TheObject
    {
      get { return m_TheObject; }
    }
    public object Function
    {
      get { return m_Function; }
    }
  }
}
#endregion TagSubscription
