namespace FENRATRA.Undo
{
    using FENRATRA;
    using FENRATRA.SAF;
    using FENRATRA.Talnedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Controls;
    using System.Xml.Linq;
    using FENRATRA.Undo;
    using FENRATRA.Talnedor.Equipment;
    using FENRATRA.Talnedor.Controls;

    /// <summary>
    /// Manages the usage of the program's undo and redo functionality
    /// </summary>
    public class UndoRedo : IUndoManager
    {
        /// <summary>
        /// The instance of the Undo Manager
        /// </summary>
        public static IUndoManager Instance { get; set; }

        /// <summary>
        /// Gets the undo history
        /// </summary>
        public IUndoStack UndoHistory => this._undoStack;

        /// <summary>
        /// Gets the redo history
        /// </summary>
        public IUndoStack RedoHistory => this._redoStack;

        /// <summary>
        /// The maximum size of the undo stack in kilobytes
        /// </summary>
        public int MaxStackSize = 1000;

        /// <summary>
        /// The maximum number of items in the undo and redo stacks
        /// </summary>
        public int MaxStackNumItems = 1500;

        /// <summary>
        /// The ISym3Project that the UndoRedo manager is being used for
        /// </summary>
        private ISym3Project _project;

        /// <summary>
        /// The undo stack for the undo and redo operations
        /// </summary>
        public IUndoStack _undoStack = new UndoStack();

        /// <summary>
        /// The Redo stack for the undo and redo operations
        /// </summary>
        public IUndoStack _redoStack = new UndoStack();

        /// <summary>
        /// A list of IBaseObjects that are being tracked by the UndoManager
        /// </summary>
        private List<IBaseObject> _trackedObjects;

        /// <summary>
        /// The operation currently being used for undo and redo
        /// </summary>
        private IUndoableOperation _currentOperation = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedo"/> class.
        /// </summary>
        /// <param name="baseProject">The active S3D Project</param>
        public UndoRedo(ISym3Project baseProject)
        {
            // ResetHistory runs after the stacks exist; it also marks the redo stack as reversed.
            this._project = baseProject;
            this._trackedObjects = new List<IBaseObject>();

            ResetHistory();
        }

        /// <summary>
        /// Sets the Symphony3D project that the UndoRedo manager is being used for
        /// </summary>
        /// <param name="project">The symphony3D project of the UndoRedo Manager</param>
        public void SetProject(ISym3Project project)
        {
            _project = project;
        }

        /// <summary>
        /// Enables the Project3D to allow updates (it is disables when we undo or redo)
        /// </summary>
        public void EnableProject3D()
        {
            // This is the reverse of DisableProject3D. It is called from finally blocks, so the
            // project is re-enabled even when an undo or redo throws.
            _project.Equipment.IsPasting = false;
            _project.IsLoading = false;
            _project.IsRenderingEnabled = true;
        }

        /// <summary>
        /// Disables the Project3D to restrict updates (it is enabled when we undo or redo)
        /// </summary>
        public void DisableProject3D()
        {
            // Rendering and loading are suspended while objects are recreated in bulk.
            _project.IsRenderingEnabled = false;
            _project.IsLoading = true;
            _project.Equipment.IsPasting = true;
        }

        /// <summary>
        /// Adds an IBase Object to the UndoRedo Manager's list of tracked Objects
        /// </summary>
        /// <param name="o">The IBaseObject being tracked</param>
        public void TrackObject(IBaseObject o)
        {
            // Tracked objects are a fallback for edits to objects that GetObjectById can no longer
            // find.
            if (!_trackedObjects.Contains(o))
            {
                _trackedObjects.Add(o);
            }
        }

        /// <summary>
        /// Returns true if the Project is simulating
        /// </summary>
        private bool Simulating => _project?.SimulationIsRunning ?? false;

        /// <summary>
        /// Undoes the last operation and moves it to the redo stack
        /// </summary>
        public void Undo()
        {
            if (!this.Simulating && this.Enabled)
            {
                try
                {
                    DisableProject3D();

                    // An uncommitted current operation is undone first; otherwise the newest
                    // committed one is popped.
                    if (_currentOperation == null && _undoStack.Count > 0)
                    {
                        // The hard cast throws if the stack holds an IUndoableOperation of another
                        // type.
                        _currentOperation = (UndoableOperation)_undoStack.Pop();
                    }

                    if (_currentOperation != null)
                    {
                        UndoOperation(_currentOperation);
                        _currentOperation = null;
                    }
                }
                finally
                {
                    EnableProject3D();
                }
            }
        }

        /// <summary>
        /// Redoes the last operation that was undone.
        /// </summary>
        public void Redo()
        {
            // Redo is refused while an operation is still being recorded, because replaying over
            // it would mix its changes.
            if (!this.Simulating && this.Enabled && _currentOperation == null && _redoStack.Count > 0)
            {
                try
                {
                    DisableProject3D();

                    _currentOperation = _redoStack.Pop();
                    RedoOperation(_currentOperation);
                    _currentOperation = null;
                }
                finally
                {
                    EnableProject3D();
                }
            }
        }

        /// <summary>
        /// Undoes all operations until the changle specified by operationId
        /// </summary>
        /// <param name="operationId">The specific operation ID</param>
        public void UndoTo(int operationId)
        {
            if (!this.Simulating && this.Enabled)
            {
                try
                {
                    DisableProject3D();                  

                    // Pending uncommitted changes are undone first and pushed to redo like any
                    // other operation.
                    if (_currentOperation != null)
                    {
                        UndoOperation(_currentOperation);
                        _currentOperation = null;
                    }

                    // Pops until the operation with the given Id has been undone, inclusive. If
                    // the Id is not found, the whole stack is undone.
                    while (_undoStack.Count > 0)
                    {
                        var operation = _undoStack.Pop();

                        UndoOperation(operation);

                        if (operation.Id == operationId)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    EnableProject3D();
                }
            }
        }

        /// <summary>
        /// Redoes all operations until the operation indicated by the specified operation ID
        /// </summary>
        /// <param name="operationId">The specific operation ID</param>
        public void RedoTo(int operationId)
        {
            if (!this.Simulating && this.Enabled)
            {
                try
                {
                    DisableProject3D();

                    // Replays until the operation with the given Id has been redone, inclusive. If
                    // the Id is not found, everything is redone.
                    while (_redoStack.Count > 0)
                    {
                        var operation = _redoStack.Pop();
 
                        RedoOperation(operation);
                        if (operation.Id == operationId)
                        {
                            break;
                        }                     
                    }
                }
                finally
                {
                    EnableProject3D();
                }
            }
        }


        private void UndoOperation(IUndoableOperation operation)
        {
            var before = this.Enabled;

            try
            {
                // Recording is turned off so that the changes made during undo are not captured as
                // a new operation.
                this.Enabled = false;
                // The work runs directly on this thread (Mono's dispatcher never returns from an
                // Invoke on its own thread).
                new Action(() =>
                {
                    //Undo Objects
                    UndoObjects(operation.Deletions, UndoObjectMode.Add);
                    UndoEdits(operation, UndoEditMode.Undo);                   
                    UndoObjects(operation.Additions, UndoObjectMode.Delete);                 
                })();
                // The operation moves to redo only if the work did not throw.
                _redoStack.Push(operation);
            }
            finally
            {
                this.Enabled = before;
            }
        }

        private void RedoOperation(IUndoableOperation operation)
        {
            var before = this.Enabled;
            this.Enabled = false;

            try
            {
                new Action(() =>
                {
                    //Redo Objects
                    UndoObjects(operation.Additions, UndoObjectMode.Add);
                    UndoEdits(operation, UndoEditMode.Redo);
                    UndoObjects(operation.Deletions, UndoObjectMode.Delete);
                })();
                _undoStack.Push(operation);
            }
            finally
            {
                this.Enabled = before;
            }
        }

        /// <summary>
        /// Records the event that an item was deleted for the UndoRedo operation
        /// </summary>
        /// <param name="obj">Item that was deleted</param>
        public void ObjectDeleted(IStorable obj)
        {
            if (!this.Simulating && this.Enabled && obj != null && !Ignored(obj))
            {
                // Any new change invalidates the redo history.
                this._redoStack.Clear();

                if (_currentOperation == null)
                {
                    _currentOperation = new UndoableOperation();
                }

                UndoableObject o = MakeUndoableObject(obj);

                // Child equipment is recorded before the parent so that undo recreates the
                // children before the parent's own entry.
                if (o is UndoableEquipment)
                {
                    var equipment = obj as IBaseEquipment;
                    AddChildren(_currentOperation.Deletions, equipment);
                }

                _currentOperation.Deletions.Add(o);
            }
        }

        /// <summary>
        /// Records the event that a new item is added for the UndoRedo operation
        /// </summary>
        /// <param name="obj">The item that is added</param>
        public void ObjectAdded(IStorable obj)
        {
            // Unlike ObjectDeleted, this does not check for null, so a null obj reaches
            // MakeUndoableObject.
            if (!this.Simulating && this.Enabled && !Ignored(obj))
            {
                this._redoStack.Clear();

                if (_currentOperation == null)
                {
                    _currentOperation = new UndoableOperation();
                }

                var o = MakeUndoableObject(obj);

                if (o is UndoableEquipment)
                {
                    var equipment = obj as IBaseEquipment;
                    AddChildren(_currentOperation.Additions, equipment);
                }

                _currentOperation.Additions.Add(o as IUndoableObject);
            }
        }

        /// <summary>
        /// The order of the type checks matters: an object matching several interfaces is stored as
        /// the first match.
        /// </summary>
        public UndoableObject MakeUndoableObject(IStorable obj)
        {
            UndoableObject undoableObject;

            if (obj is IBaseEquipment)
            {
                undoableObject = new UndoableEquipment(obj);
            }
            else if (obj is IBoundProperty)
            {
                undoableObject = new UndoableBoundProperty(obj);
            }
            else if (obj is IControlZone)
            {
                undoableObject = new UndoableChildObject((obj as IControlZone).ParentId, "ControlZone", obj);
            }
            else if (obj is IControlLogic)
            {
                var ctlLogic = obj as IControlLogic;

                if (ctlLogic.Parent != null)
                {
                    undoableObject = new UndoableChildObject(ctlLogic.Parent.Id, ctlLogic.TypeName, obj);
                }
                else
                {
                    undoableObject = new UndoableBaseObject(obj);
                }
            }
            else if (obj is IBoundMappingItem)
            {
                var mapItem = obj as IBoundMappingItem;

                // This stays null only if the cast fails, which the is-check already rules out.
                undoableObject = null;

                if (mapItem != null)
                {
                    Guid id = (mapItem.Property.TargetObject as IBaseObject).Id;
                    undoableObject = new UndoableBindingMapping(obj, id, mapItem.Property.Name, mapItem.BindingInfo.ExpressionValue, mapItem.BindingInfo.DisplayValue, mapItem.Index);
                }
            }
            else
            {
                undoableObject = new UndoableBaseObject(obj);
            }

            return undoableObject;
        }

        /// <summary>
        /// Records the event that an items property value was changed for the UndoRedo operation
        /// </summary>
        /// <param name="id">ID of the item that is being edited</param>
        /// <param name="propertyName">The property name on the object that is being edited</param>
        /// <param name="edit">The initial value for the property edit</param>
        public void ObjectEditBefore(Guid id, string propertyName, IUndoableEdit edit)
        {
            if (!this.Simulating && this.Enabled && !Ignored(id))
            {
                _redoStack.Clear();

                if (_currentOperation == null)
                {
                    _currentOperation = new UndoableOperation();
                }

                var key = new Tuple<Guid, string>(id, propertyName);

                // Only the first Before for a key is kept, so repeated edits within one operation
                // undo back to the original value.
                if (!_currentOperation.Edits.ContainsKey(key))
                {
                    _currentOperation.Edits[key] = new UndoableChange();
                    _currentOperation.Edits[key].Before = edit;
                }
            }
        }

        private void AddChildren(List<IUndoableObject> _undoableObjects, IBaseEquipment equipment)
        {
            equipment.Children.ForEach(childEquipment =>
            {
                // Skips children that are already listed, which also stops duplicates when a child
                // appears under several parents. Entries that are not an UndoableBaseObject never
                // match.
                if (null == _undoableObjects.Find(undoableObject => ((undoableObject as UndoableBaseObject)?.ObjectGuid == childEquipment.Id)))
                {
                    // Children that are not found in the project are not recorded.
                    if (_project.GetObjectById(childEquipment.Id) != null)
                    {
                        UndoableEquipment undoableEquipment = new UndoableEquipment(childEquipment);
                        AddChildren(_undoableObjects, childEquipment);
                        _undoableObjects.Add(undoableEquipment);
                    }
                }
            });
        }

        private bool Ignored(Guid id)
        {
            // An id that is not found resolves to null, which is not ignored.
            return Ignored(_project.GetObjectById(id));
        }

        private bool Ignored(object obj)
        {
            // Manager containers and sorters are never recorded.
            return obj is IVerticalSorter || obj is IBaseManagerCollection || obj is IBaseManagerTable;
        }

        /// <summary>
        /// Records the event that an operation of a specific edit type is finished
        /// </summary>
        /// <param name="id">Object ID of the object modified</param>
        /// <param name="propertyName">The name of the property modified</param>
        /// <param name="edit">The final value of the property that was modified</param>
        public void ObjectEditAfter(Guid id, string propertyName, IUndoableEdit edit)
        {
            if (!this.Simulating && this.Enabled && !Ignored(id))
            {
                _redoStack.Clear();

                if (_currentOperation == null)
                {
                    _currentOperation = new UndoableOperation();
                }

                var key = new Tuple<Guid, string>(id, propertyName);

                // An After edit with no matching Before edit in the current operation is treated
                // as a caller error.
                if (!_currentOperation.Edits.ContainsKey(key))
                {
                    throw new Exception("Undo/Redo error! Initial edit value not set for: " + propertyName);
                }

                _currentOperation.Edits[key].After = edit;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the max stack size is enabled
        /// </summary>
        public bool MaxStackSizeEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether undo recording is enabled
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Resets the undo and redo stacks
        /// </summary>
        public void ResetHistory()
        {
            _currentOperation = null;
            _undoStack.Clear();
            _redoStack.Clear();
            // The redo stack keeps its top at index 0, while the undo stack keeps its top at the
            // end.
            _redoStack.Reversed = true;
        }

        /// <summary>
        /// Creates a new undo operation that does not commit the changes on the current operation to the stack
        /// </summary>
        public void NewOperation()
        {
            // Commits whatever is pending under a generic message; if nothing is pending, nothing
            // happens.
            Commit("Ungrouped changes");
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not history notifications are suppressed (for timeline refresh)
        /// </summary>
        public bool SuppressHistoryNotifications
        {
            get
            {
                return _undoStack.SuppressNotification;
            }

            set
            {
                // The getter reports only the undo stack's flag; the setter sets both stacks.
                _undoStack.SuppressNotification = _redoStack.SuppressNotification = value;
            }
        }

        /// <summary>
        /// Commits the current operation as an undoable operation and adds it to the undo stack
        /// </summary>
        /// <param name="operationDescription">The descriptive message for the commit operation</param>
        public void Commit(string operationDescription)
        {
            if (!this.Simulating && this.Enabled && _currentOperation != null)
            {
                _currentOperation.CommitMessage = operationDescription;

                _undoStack.Push(_currentOperation);

                // Clear the redo stack because a new operation cancels any pending redo:
                _redoStack.Clear();

                // Trimming happens after the push, so the new operation counts toward the limits.
                ShrinkUndoStack();

                _currentOperation = null;
            }
        }

        /// <summary>
        /// Removes elements from the back of the undo stack while the stack size is larger than the maximum settings
        /// </summary>
        public void ShrinkUndoStack()
        {
            // MaxStackSize is in kilobytes; for example, 1000 means 1,024,000 bytes. The item
            // limit always applies, but the size limit applies only when MaxStackSizeEnabled is
            // set.
            while ((MaxStackSizeEnabled && _undoStack.StackSize > (MaxStackSize * 1024)) || (_undoStack.Count > (MaxStackNumItems)))
            {
                _undoStack.RemoveLastElement();
            }
        }

        /// <summary>
        /// Loads the UndoRedo settings from the application level
        /// </summary>
        /// <param name="application">Configurator application level</param>
        public void LoadSettings(IApplication application)
        {
            // Settings are stored as decimal and truncated to int. When a setting is missing, the
            // current field value is kept.
            MaxStackNumItems = (int)(((decimal?)application.Settings.LoadValue("UndoRedoMaxItems", typeof(decimal))) ?? (decimal)MaxStackNumItems);
            MaxStackSize = (int)(((decimal?)application.Settings.LoadValue("UndoRedoMaxSize", typeof(decimal))) ?? (decimal)MaxStackSize);
            MaxStackSizeEnabled = ((bool?)application.Settings.LoadValue("UndoRedoMaxSizeEnabled", typeof(bool))) ?? true;           

            // Applies the new limits at once to the existing history.
            ShrinkUndoStack();
        }

        /// <summary>
        /// Sets the enabled on the undo manager
        /// </summary>
        /// <param name="newValue">New enabled value</param>
        public IDisposable SetUndoEnabled(bool newValue)
        {
            return new UndoEnabler(newValue, this);
        }

        /// <summary>
        /// Removes all the desired items in a list
        /// </summary>
        /// <param name="objects">Items to remove from the list</param>
        public void RemoveObjects(System.Collections.IList objects)
        {
            int objectsDeleted = 0;
            List<string> firstFewObjectNames = new List<string>();
            
            // Flushes pending changes first, so the deletion becomes its own operation.
            NewOperation();

            // Every item is cast to IBaseObject, so any other element type throws.
            foreach (IBaseObject obj in objects)
            {
                if (null != obj && obj.IsDeletable)
                {
                    ObjectDeleted(obj);
                    objectsDeleted++;
                    if (firstFewObjectNames.Count < 3)
                    {
                        firstFewObjectNames.Add(obj.Name);
                    }
                }
            }

            // Names are shown for up to 3 objects; above that, only the count is shown.
            string namesToShow = objectsDeleted > 3 ? $"{objectsDeleted} objects" : String.Join(", ", firstFewObjectNames.ToArray());

            Commit("Deleted " + namesToShow);
        }

        /// <summary>
        /// Undoes or redoes all deletion operations in a undoable operation object on the current operation
        /// </summary>
        /// <param name="undoableObjects">List of objects to undo</param>
        /// <param name="mode">UndoMode either add (for undo) or delete (for redo)</param>
        private void UndoObjects(List<IUndoableObject> undoableObjects, UndoObjectMode mode)
        {
            var enabledBefore = this.Enabled;
            // This is not restored in a finally block, so an exception leaves recording disabled
            // until the caller restores it.
            this.Enabled = false;

            var project = _project;

            switch (mode)
            {
                case UndoObjectMode.Add:
                    {
                        List<IBaseEquipment> equipmentPastedObjects = new List<IBaseEquipment>();
                        foreach (IUndoableObject undoableObject in undoableObjects)
                        {
                            bool isEquipment = undoableObject is UndoableEquipment;
                           
                            if (undoableObject is UndoableBoundProperty)
                            {
                                UndoableBoundProperty boundProp = undoableObject as UndoableBoundProperty;
                                RecreateBoundProperty(undoableObject.Xml, boundProp.TargetGuid, boundProp.PropertyName);
                            }
                            else if (undoableObject is UndoableBindingMapping)
                            {
                                RecreateBindingMapping(undoableObject as UndoableBindingMapping);
                            }
                            else if (undoableObject is UndoableChildObject)
                            {
                                RecreateUndoableChildObject(undoableObject as UndoableChildObject);
                            }
                            else if (isEquipment || undoableObject is UndoableBaseObject)
                            {
                                IBaseObject baseObject = RecreateBaseObject(undoableObject.Xml);
                                if (isEquipment && baseObject != null)
                                {
                                    // A null result is skipped here when the manager type is
                                    // unknown.
                                    equipmentPastedObjects.Add(baseObject as IBaseEquipment);
                                }
                            }                            
                        }

                        // Paste completion runs only after all objects exist, so that relations
                        // between them can be resolved.
                        foreach (IBaseEquipment equipmentObject in equipmentPastedObjects)
                        {
                            // normally, this should actually load the 3D objects of the equipment
                            // we just disable rendering
                            // (for some reason, PasteComponent does not actually paste components of all types - so had to use our own methodology)
                            project.Equipment.PasteComponentComplete(equipmentObject.Identifier);
                        }

                        break;
                    }

                case UndoObjectMode.Delete:
                    {
                        foreach (UndoableObject undoableObject in undoableObjects)
                        {
                            // The equipment and base-object branches do the same thing, since
                            // equipment derives from UndoableBaseObject.
                            if (undoableObject is UndoableEquipment)
                            {
                                RemoveBaseObject((undoableObject as UndoableEquipment).ObjectGuid);
                            }
                            else if (undoableObject is UndoableBaseObject)
                            {
                                RemoveBaseObject((undoableObject as UndoableBaseObject).ObjectGuid);
                            }
                            else if (undoableObject is UndoableBindingMapping)
                            {
                                RemoveBindingMapping(undoableObject as UndoableBindingMapping);
                            }
                            else if (undoableObject is UndoableChildObject)
                            {
                                RemoveChildObject(undoableObject as UndoableChildObject);
                            }
                            else if (undoableObject is UndoableBoundProperty)
                            {
                                UndoableBoundProperty boundProp = undoableObject as UndoableBoundProperty;
                                RemoveBoundProperty(boundProp.TargetGuid, boundProp.PropertyName);
                            }
                        }

                        break;
                    }
            }

            this.Enabled = enabledBefore;
        }

        private void RemoveChildObject(UndoableChildObject undoableChildObject)
        {
            (_project.GetObjectById(undoableChildObject.ParentId) as BaseObject)?.DeleteUndoableChildObject(undoableChildObject);
        }

        private void RecreateUndoableChildObject(UndoableChildObject undoableChildObject)
        {
            (_project.GetObjectById(undoableChildObject.ParentId) as BaseObject)?.RecreateUndoableChildObject(undoableChildObject);
        }

        /// <summary>
        /// Removes the base object with a specific unique ID from a project
        /// </summary>
        /// <param name="objectGuid">The unique ID of the object to be deleted</param>
        private void RemoveBaseObject(Guid objectGuid)
        {
            var obj = _project.GetObjectById(objectGuid);

            if (obj != null)
            {
                obj.Selected = false;
                _project.RemoveObject(obj);
            }
        }

        private void RemoveBoundProperty(Guid parentGuid, string propertyName)
        {
            (_project.GetObjectById(parentGuid) as IBindableObject)?.RemoveBoundProperty(propertyName);
        }

        private void RemoveBindingMapping(UndoableBindingMapping bindingMapping)
        {
             var prop = (_project.GetObjectById(bindingMapping.TargetGuid) as IBindableObject)?.GetBoundProperty(bindingMapping.PropertyName);

             if(prop == null)
             {
                 return;
             }

             // Removes by index, so the mapping order must match the order recorded.
             prop.Mapping.RemoveAt(bindingMapping.Index);
        }

        private IBaseObject RecreateBaseObject(string xml)
        {
            var element = XElement.Parse(xml); // get element from xml

            // The element name selects the manager; resource types are renamed to their manager
            // keys.
            string type = element.Name.ToString(); // serialized type in element

            // resource type renaming
            if (type == "ResourceColor")
            {
                type = "Color";
            }
            if (type == "ResourceImage")
            {
                type = "Image";
            }
            if (type == "ResourceMenu")
            {
                type = "Menu";
            }
            if (type == "ResourceText")
            {
                type = "Text";
            }

            // Unknown types are skipped and return null.
            if (!_project.Managers.Contains(type))
            {
                return null;
            }

            IBaseObject obj = null;
            if (_project.Managers[type] is IBaseManagerTable tableManager)
            {
                // Table items with no type attribute default to SystemUserProperty.
                string objectType = element.Attribute("type") != null ? element.Attribute("type").Value : "SystemUserProperty";
                obj = tableManager.CopyFromXml(objectType, xml);
            }
            else if (_project.Managers[type] is IBaseManagerCollection manager)
            {
                obj = manager.CopyFromXml(xml);
            }

            return obj;
        }

        /// <summary>
        /// Recreates a bound property on the project and returns it
        /// </summary>
        /// <param name="Xml">Serialized bound property</param>
        /// <param name="parentGuid">Unique ID of the target object</param>
        /// <param name="propertyName">Name of the property being bound on the target</param>
        /// <returns>The bound property</returns>
        private IBoundProperty RecreateBoundProperty(string Xml, Guid parentGuid, string propertyName)
        {
            // If the target is missing, this is null and FromXmlString throws.
            var target = (_project.GetObjectById(parentGuid) as IBindableObject)?.NewBoundProperty(propertyName);

            target.FromXmlString(Xml);

            return target;
        }
        private IBoundProperty RecreateBindingMapping(UndoableBindingMapping undoableBindingMapping)
        {
            var target = (_project.GetObjectById(undoableBindingMapping.TargetGuid) as IBindableObject)?.GetBoundProperty(undoableBindingMapping.PropertyName);

            // Throws if the target or its bound property is no longer present.
            target.InsertMapping(undoableBindingMapping.Index, undoableBindingMapping.ExpressionValue, undoableBindingMapping.DisplayValue);

            return target;
        }

        private void UndoEdits(IUndoableOperation operation, UndoEditMode mode)
        {
            ApplyPropertyChanges(operation.Edits, mode);
        }

        private void ModifyObjectState(IBaseObject obj)
        {
            var conveyor = obj as IConveyor;

            if (conveyor != null)
            {
                var running = conveyor.Running;
                // Writes the same value back, relying on the Running setter to refresh the
                // conveyor state.
                conveyor.Running = running;
            }
        }

        private void ApplyPropertyChange(object obj, IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            var baseObject = obj as BaseObject;

            if (baseObject != null)
            {
                var propertyExceptionsEnabled = baseObject.PropertySetterExceptionsEnabled;

                // Setter exceptions are turned off while restoring, and the earlier setting is
                // restored in finally.
                baseObject.PropertySetterExceptionsEnabled = false;

                try
                {
                    baseObject.ApplyUndoableChange(change, propertyName, mode);
                }
                finally
                {
                    baseObject.PropertySetterExceptionsEnabled = propertyExceptionsEnabled;
                }
            }
        }

        private void ApplyPropertyChanges(Dictionary<Tuple<Guid, string>, IUndoableChange> changes, UndoEditMode mode)
        {
            var enabledBefore = this.Enabled;

            this.Enabled = false;

            foreach (var kvp in changes)
            {
                var editObjectId = kvp.Key.Item1;
                var editedObject = _project.GetObjectById(editObjectId);
                if(editedObject == null)
                {
                    // Objects no longer in the project may still be found among the tracked
                    // objects. Edits whose object cannot be found are skipped.
                    editedObject = _trackedObjects.Find(o => o.Id == editObjectId);
                }
                if (editedObject != null)
                {
                    ApplyPropertyChange(editedObject, kvp.Value, kvp.Key.Item2, mode);
                }
            }

            this.Enabled = enabledBefore;
        }
    }
}
