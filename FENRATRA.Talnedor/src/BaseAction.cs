using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A BaseAction represents an object that's persisted in the project system and can have dependencies with other entities.
    /// </summary>
    public abstract class BaseAction : IBaseAction, IStorable, INotifyPropertyChanged
    {
        protected string _name;
        protected IBaseProject _project;
        public BaseAction()
        {           
        }

        /// <summary>
        /// Sets or gets the project associated with this action.
        /// </summary>
        public IBaseProject Project
        {
            get { return (_project); }
            set 
            { 
                _project = value;                
                NotifyPropertyChanged("Project");
            }
        }

        /// <summary>
        /// Unlike Project, setting this raises no PropertyChanged.
        /// </summary>
        public IActionDefinition ActionDefinition
        {
            get;
            set;
        }

        ///<summary>
        ///Returns the name
        ///</summary>
        public string Name
        {
            get { return(_name); }
        }

        /// <summary>
        /// Permissions are checked only when client, its Authentication and permissionSet are all
        /// non-null; if any is null, the action runs unchecked.
        /// </summary>
        public object Execute(object sender, ISym3OperatorClient client, IPermissionSet permissionSet)
        {
            if(client != null)
            {
                if(client.Authentication != null)
                {
                    if(permissionSet != null)
                    {
                        if(!client.Authentication.IsAuthorized(permissionSet))
                        {
                            // On denial the login prompt is shown and null is returned, so callers
                            // cannot tell a refusal from an action that returns null. The action
                            // is not retried after login.
                            client.Authentication.DisplayLoginDialog();
                            // no exception here, as this is a normal flow.
                            return (null);
                        }
                    }
                }
            }
            // The base overload returns null, so a derived action must override it to do any work.
            return (Execute(sender, client));
        }

        public virtual object Execute(object sender, ISym3BaseEditor editor, ISym3Project project)
        {
            return(null);
        }
        protected virtual object Execute(object sender, ISym3OperatorClient client)
        {
            return (null);
        }


        /// <summary>
        /// Overwrite this if the your Action has a WPF UserInterface control defintions in wpf or xaml xml tags. 
        /// </summary>
        public virtual string UserInterfaceAssemblyName
        {
            get { return null; }
        }


        /// <summary>
        /// Overwrite this if the your Action has a WPF UserInterface control defintions in wpf or xaml xml tags. 
        /// </summary>
        public virtual string UserInterfaceWPFControlName
        {
            get { return (null); }
        }

        public virtual void Store(StreamWriter writer)
        {
            // Flushing and disposing the writer stay with the caller.
            writer.Write(ToXmlString());
        }

        public virtual string ToXmlString()
        {
            // Returns only what an empty formatter produces; derived actions override this to
            // write their own state.
            return(new ToolXmlFormatterHelper().ToString());
        }

        public virtual void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both XML overloads end in the helper overload, so overriding that one covers string
            // and XElement input.
            FromXmlString(helper);
        }
        public virtual void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }
        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {            
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        // IBaseAction members
        #region IBaseAction Members
        /// <summary>
        /// Compares itself to a right BaseAction.  This instance is the left.
        /// </summary>
        /// <param name="rightBaseAction"></param>
        public virtual ICompareResult Compare(IBaseAction rightBaseAction)
        {
            return (null);
        }
        #endregion

    }
}
