/*
 * Manages hot keys so that each key value is used by at most one entry when entries are created
 * through New. It lists the key values still free and finds an entry by the name of its key. When
 * a key is pressed or released it runs the matching action with the entry's permission set, and on
 * release it also writes the optional event log entry through the client.
 */
using System;
using System.Collections.Generic;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    [Sym3ExplorableAttribute(true)]
    public class HotKeyManager : BaseManagerCollection, IHotKeyManager
    {
        public HotKeyManager(IBaseProject project) : base(project) { }

        public override string CompoundFilePath { get { return "HotKeys.xml"; } }
        public override string CompoundFileMainNode { get { return "HotKeys"; } }
        public override Type ManagedObjectType { get { return typeof(HotKey); } }
        public override string DisplayName { get { return "Hot Keys"; } }
        public override string ObjectBaseName { get { return "HotKey"; } }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            // The parameterless creation path always throws, because a hot key needs its key
            // value. New(key) is the creation path to use.
            throw new Exception("Not possible to use 'New()', instead you have to use method 'New(key)'.");
        }

        #region Load
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            return base.Load(ref compoundFile, callBack, ref errorList);
        }

        #endregion

        /// <summary>
        /// Starts with every HotKeyType value and removes each key already in use. For example, an
        /// enum with three values and one of them assigned yields the other two.
        /// </summary>
        public List<HotKeyType> AvailableHotKeys
        {
            get
            {
                List<HotKeyType> keys = new List<HotKeyType>();

                // All possible keys
                foreach (HotKeyType key in Enum.GetValues(typeof(HotKeyType)))
                {
                    keys.Add(key);
                }

                // Remove the ones that are already created
                foreach (IHotKey key in Objects)
                {
                    keys.Remove(key.Key);
                }

                return keys;
            }
        }

        /// <summary>
        /// Compares against the enum member name, so the key must match that name exactly,
        /// including case. The first match is returned, or null when there is none.
        /// </summary>
        public IHotKey GetKey(string key)
        {
            foreach (IHotKey k in Objects)
            {
                if (k.Key.ToString() == key)
                {
                    return k;
                }
            }

            return null;
        }

        public void ExecuteDown(ISym3OperatorClient client, string key)
        {
            ExecuteAction(client, key, true);
        }

        public void ExecuteUp(ISym3OperatorClient client, string key)
        {
            ExecuteAction(client, key, false);
        }

        /// <summary>
        /// An unknown key does nothing. The action receives the project, the client and the entry's
        /// permission set, which requires the entry to be a HotKey instance.
        /// </summary>
        private void ExecuteAction(ISym3OperatorClient client, string key, bool down)
        {
            IHotKey hotKey = GetKey(key);
            if (hotKey == null)
            {
                return;
            }

            IBaseAction action;
            if (down)
            {
                action = hotKey.ActionDown;
            }
            else
            {
                action = hotKey.ActionUp;
            }

            if (action != null)
                action.Execute(this.BaseProject, client, ((HotKey)hotKey).PermissionSet);

            // The log entry is written only on release, and it is written even when no release
            // action is set.
            if (!down)
            {
                CreateEventLog(client, hotKey);
            }
        }

        /// <summary>
        /// Throws when an existing entry already uses the key. Otherwise it creates the entry with
        /// a generated name and adds it to the collection.
        /// </summary>
        public IHotKey New(HotKeyType key)
        {
            foreach (IBaseObject l in Objects)
            {
                if (((IHotKey)l).Key == key)
                {
                    throw new Exception("Key '" + key.ToString() + "' already used.");
                }
            }

            HotKey hotKey = new HotKey(baseProject);
            hotKey.Key = key;
            hotKey.Name = GenerateNewName();
            Add(hotKey);

            return hotKey;
        }

        /// <summary>
        /// Creates a HotKey from XML and adds it to the collection. It does not run the
        /// duplicate-key check that New performs.
        /// </summary>
        public override IBaseObject NewFromXml(string xml)
        {
            IBaseObject action = new HotKey(baseProject);
            if (action == null)
                return null;

            IStorable storable = action as IStorable;
            if (storable == null)
                return null;

            storable.FromXmlString(xml);

            Add(action);

            return action;
        }

        public override IBaseObject NewFromXml(System.Xml.Linq.XElement root)
        {
            IBaseObject action = new HotKey(baseProject);
            if (action == null)
                return null;

            IStorable storable = action as IStorable;
            if (storable == null)
                return null;

            storable.FromXmlString(root);

            Add(action);

            return action;
        }

        /// <summary>
        /// Returns without logging when there is no client, when there is no hot key or when
        /// logging is disabled for this hot key.
        /// </summary>
        private void CreateEventLog(ISym3OperatorClient client, IHotKey key)
        {
            if (client == null)
            {
                return;
            }
            if (key == null)
            {
                return;
            }

            if (key.OnKeyPressedEventLogEnabled == true)
            {
                // Placeholders in the log text are resolved using the client's project and client,
                // with the hot key as the context object.
                string resolvedLogText = TextVariables.Resolve(client.Project, client, key.OnKeyPressedEventLogText, key, null, null);
                client.Events.AddLog(resolvedLogText);
            }
        }
    }
}
