/*
 * Keeps a stored list of codes as one semicolon-separated string, shared through a single cached
 * instance. Current builds that instance once and loads it under the "Messages" key. Add and
 * ResetSettings change the string and write it back, calling Save only when SaveParams returns
 * true. Reset drops the cache so the next Current call loads again.
 */
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.SAF;

namespace FENRATRA
{
    public class MessagesSettings : IApplicationSettingsSerializer
    {
        [ApplicationSettings]
        public string ListCode;
        private const string userOptionsName = "NotShowNextTime";
        private static MessagesSettings m_CurrentObject;
        private IApplication application;

        public string StorageName
        {
            get { return userOptionsName; }
        }

        private MessagesSettings(IApplication application)
        {
            this.application = application;
            ListCode = "";
        }

        /// <summary>
        /// Later calls return the cached object and ignore the application passed in.
        /// </summary>
        public static MessagesSettings Current(IApplication application)
        {
            if (m_CurrentObject == null)
            {
                m_CurrentObject = new MessagesSettings(application);

                application.Settings.LoadParams("Messages", m_CurrentObject);
            }

            return m_CurrentObject;
        }

        public static void Reset()
        {
            m_CurrentObject = null;
        }

        public void Add(string code)
        {
            if (Contain(code))
                return;

            // Each code is stored with a trailing separator, so adding A then B gives "A;B;".
            ListCode += code + ";";
            if (application.Settings.SaveParams("Messages", this))
                application.Settings.Save();
        }

        public bool Contain(string code)
        {
            // Split keeps the empty piece after the trailing separator, so "A;B;" yields A, B and
            // an empty string, each compared after both sides pass through ToolString.ToLower.
            foreach (string s in ListCode.Split(';'))
            {
                if (ToolString.ToLower(s) == ToolString.ToLower(code))
                    return true;
            }
            return false;
        }

        public void ResetSettings()
        {
            ListCode = "";
            if (application.Settings.SaveParams("Messages", this))
                application.Settings.Save();
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(ListCode); }
        }
    }
}
