/*
 * Manages the collection of user-defined data types, which is saved in UserDefinedTypes.xml under
 * a UserDefinedTypes node. It builds new types, either empty or from XML, and initializes each one
 * before handing it out. Adding or removing a type through this manager also registers or drops it
 * in SimulationContext.DataTypeManager. Changes to a type's fields are forwarded by the type
 * itself.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Provides Data Type Management Services for Talnedor projects
    /// </summary>
    [Sym3ExplorableAttribute(true)]
    public class UserDefinedTypeManager : Sym3BaseManagerCollection, IUserDefinedTypeManager
    {
        #region Constructor
        public UserDefinedTypeManager(FENRATRA.IBaseProject project)
            : base(project)
        {
        }
        #endregion

        #region Properties

        #region CompoundFilePath
        /// <summary>
        /// CompoundFilePath 
        /// </summary>
        public override string CompoundFilePath
        {
            get
            {
                // Name of this manager's file inside the project's compound file;
                // CompoundFileMainNode gives its root element.
                return "UserDefinedTypes.xml";
            }
        }
        #endregion

        #region CompoundFileMainNode
        /// <summary>
        /// The main node within the CompoundFilePath
        /// </summary>
        public override string CompoundFileMainNode
        {
            get
            {
                return "UserDefinedTypes";
            }
        }
        #endregion

        #region ManagedObjectType
        public override System.Type ManagedObjectType
        {
            // The type that NewObject and NewObjectFromXml both create.
            get { return typeof(UserDefinedType); }
        }
        #endregion

        #region DisplayName
        public override string DisplayName
        {
            get
            {
                return "Data Types";
            }
        }
        #endregion

        #region ObjectBaseName
        public override string ObjectBaseName
        {
            get
            {
                return "DataType";
            }
        }
        #endregion

        #region ImageOpenedIndex
        public override int ImageOpenedIndex
        {
            get
            {
                return 1;
            }
        }
        #endregion

        #region ImageClosedIndex
        public override int ImageClosedIndex
        {
            get
            {
                return 0;
            }
        }
        #endregion
        #endregion

        #region Methods

        #region ReleaseManagedResources
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }
        #endregion

        #region NewObject
        protected override IBaseObject NewObject()
        {
            UserDefinedType newobject = new UserDefinedType(base.baseProject);
            // Both creation paths call Initialize before returning, so no caller receives an
            // uninitialized type.
            newobject.Initialize();
            return newobject;
        }
        #endregion

        #region NewObjectFromXml
        protected override IBaseObject NewObjectFromXml(String xml)
        {
            // The XML goes to the base constructor. Property-change handlers for any fields loaded
            // that way are attached in the UserDefinedType constructor.
            UserDefinedType newobject = new UserDefinedType(base.baseProject, xml);
            newobject.Initialize();
            return newobject;
        }
        #endregion

        #region Add
        public override void Add(IBaseObject value)
        {
            // The base collection is updated first, and the back end is updated only when a
            // simulation context and its data type manager exist.
            base.Add(value);

            // add to the back-end
            if (SimulationContext != null && SimulationContext.DataTypeManager != null)
            {
                // The value must be a UserDefinedType, because its field list is read through that
                // cast. ToList sends a snapshot of the fields as they are now, and later field
                // edits reach the back end through the type's own handlers.
                SimulationContext.DataTypeManager.AddType(value.Id, value.Name, (value as UserDefinedType).Fields.ToList<IUserDefinedTypeField>());
            }
        }
        #endregion

        #region Remove
        public override void Remove(IBaseObject value)
        {
            // The back end drops the type by Id alone. Nothing is sent when there is no simulation
            // context or data type manager.
            base.Remove(value);

            if (SimulationContext != null && SimulationContext.DataTypeManager != null)
            {
                // remove from the back-end
                SimulationContext.DataTypeManager.RemoveType(value.Id);
            }
        }
        #endregion

        #region updateBackEnd
        private void updateBackEnd(DeviceMessage msg)
        {
            if (SimulationContext == null || SimulationContext.MessageManager == null)
            {
                return;
            }
            IUserDefinedType type = msg.MessageType;
            String messageTypeID = (type == null ? "" : (type as IBaseObject).Id.ToString());
            SimulationContext.MessageManager.Update(msg.Id.ToString(), msg.Name, msg.DeviceMessageID, messageTypeID, msg.HandlerFunction, msg.Input);
        }
        #endregion

        public void OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, System.DateTime time)
        {

        }

        #endregion
    }
}
