/*
 * Keeps an observable list of client configurations in step with the configuration files in a
 * shared folder under ALLUSERSPROFILE. The constructor creates the folder if needed, loads the
 * files already there, then starts a FileSystemWatcher on *.s3oc files. Watcher events arrive off
 * the dispatcher thread and are queued onto the dispatcher, where creates add entries, deletes
 * remove them and renames update them. Entries are matched by exact file path, so changes made
 * through the public methods and later reported again by the watcher do not produce duplicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using FENRATRA.Talnedor.Operator.Runtime;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Model
{
    public class ConfigurationManager
    {
        /// <summary>
        /// Passed to every ClientConfiguration this manager creates or loads.
        /// </summary>
        private ISym3OperatorClient client;

        private string FolderPath;

        /// <summary>
        /// Watcher callbacks queue their work here, so Configurations is changed on the
        /// dispatcher's thread rather than the watcher's.
        /// </summary>
        private Dispatcher _Dispatcher;

        public ConfigurationManager(ISym3OperatorClient client, Dispatcher disp)
        {
            _Dispatcher = disp;
            this.client = client;
            this.Configurations = new ObservableCollection<ClientConfiguration>();

            // Make sure the folder exists.
            this.FolderPath = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + @"\Talnedor\Talnedor Operator\ClientConfigurations";
            if (!System.IO.Directory.Exists(this.FolderPath))
            {
                System.IO.Directory.CreateDirectory(this.FolderPath);
            }

            // The folder is loaded before the watcher exists, so the initial load does not go
            // through the event handlers.
            ScanFolder();

            WatchConfigurationFolder();
        }

        /// <summary>
        /// Each watcher handler checks this when the event fires and returns without queuing
        /// anything while it is false.
        /// </summary>
        private bool WatcherEnabled = true;

        /// <summary>
        /// Our collection of client configurations
        /// </summary>
        public ObservableCollection<ClientConfiguration> Configurations { get; private set; }

        #region public functions

        /// <summary>
        /// Creates a new configuration and adds it to our list and to the disk.
        /// 
        /// The new configuration is not activated
        /// </summary>
        public ClientConfiguration NewConfiguration()
        {
            // The name is built from the names already in Configurations, and the file goes in
            // FolderPath with the .s3oc extension.
            string name = GenerateNewName("Configuration");
            string file = Path.Combine(this.FolderPath, name + ".s3oc");

            return NewConfiguration(file);
        }

        public ClientConfiguration NewConfiguration(string filePath)
        {
            // Make sure this isn't a name we already have.
            var conf = Find(filePath);
            // A path already in the list returns the existing entry unchanged, without saving or
            // adding.
            if (conf != null) { return conf; }

            var name = Path.GetFileNameWithoutExtension(filePath);


            ClientConfiguration c = new ClientConfiguration(this.client);
            c.Name = name;
            c.ConfigFile = filePath;
            // Save writes the file before the entry is added. The Created event that follows is
            // queued, and by the time it runs Find sees this entry.
            c.Save();
            Configurations.Add(c);

            return c;
        }

        /// <summary>
        /// Remove a configuration by configuration file path
        /// </summary>
        public void RemoveConfiguration(string file)
        {
            var conf = Find(file);
            if (conf == null) { return; }

            RemoveConfiguration(conf);
        }

        /// <summary>
        /// Remove a configuration and delete it's file from the drive
        /// </summary>
        public void RemoveConfiguration(ClientConfiguration c)
        {
            // Stops the watcher handlers from queuing work while this method deletes the file
            // itself.
            this.WatcherEnabled = false;

            try
            {
                // A failed delete is ignored and the entry is still removed from the list.
                File.Delete(c.ConfigFile);
            }
            catch (Exception)
            {
            }

            Configurations.Remove(c);

            this.WatcherEnabled = true;
        }

        private void ScanFolder()
        {
            ClientConfiguration c;

            // GetFiles has no pattern here, so every file in the folder goes to FromFile, not only
            // *.s3oc. Files for which FromFile returns null are skipped.
            foreach (string file in System.IO.Directory.GetFiles(this.FolderPath))
            {
                c = null;

                c = ClientConfiguration.FromFile(this.client, file);

                if (c != null)
                {
                    Configurations.Add(c);
                }
            }
        }

        private void RenameConfiguration(string oldName, string newName)
        {
            ClientConfiguration c = this.Find(oldName);
            if (c == null) { return; }

            // The display name comes from the new path without its extension, so a file renamed to
            // Alpha.s3oc is named Alpha. Save then writes under the new path.
            c.Name = Path.GetFileNameWithoutExtension(newName);
            c.ConfigFile = newName;

            c.Save();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Find a configuration by configuration file path
        /// </summary>
        private ClientConfiguration Find(string configFile)
        {
            foreach (ClientConfiguration c in this.Configurations)
            {
                // An exact, case-sensitive string comparison, so paths that differ only in case do
                // not match.
                if (c.ConfigFile == configFile)
                {
                    return c;
                }
            }

            return null;
        }

        private string GenerateNewName(string baseName)
        {
            StringCollection names = new StringCollection();

            foreach (ClientConfiguration c in this.Configurations)
            {
                names.Add(c.Name);
            }

            // The current names are passed by reference to the naming helper.
            return FENRATRA.Naming.GenerateName(baseName, ref names);
        }

        FileSystemWatcher configurationWatcher;
        private void WatchConfigurationFolder()
        {
            if (!Directory.Exists(this.FolderPath))
            {
                return;
            }

            configurationWatcher = new FileSystemWatcher();
            configurationWatcher.Path = this.FolderPath;
            configurationWatcher.Filter = "*.s3oc";

            configurationWatcher.Created += new FileSystemEventHandler(configurationWatcher_Created);
            configurationWatcher.Deleted += new FileSystemEventHandler(configurationWatcher_Deleted);
            configurationWatcher.Renamed += new RenamedEventHandler(configurationWatcher_Renamed);

            configurationWatcher.IncludeSubdirectories = false;
            // Only Created, Deleted and Renamed have handlers, so the other notify flags raise no
            // handled events.
            configurationWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;

            configurationWatcher.EnableRaisingEvents = true;
        }

        private void configurationWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (!this.WatcherEnabled) { return; }
            // Input priority queues the rename on the dispatcher. The entry is found by its old
            // full path, and a path that isn't in the list does nothing.
            _Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
            {
                this.RenameConfiguration(e.OldFullPath, e.FullPath);
            }));
        }

        private void configurationWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (!this.WatcherEnabled) { return; }
            // If the entry was already removed through RemoveConfiguration, Find returns null and
            // this queued call does nothing.
            _Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
            {
                this.RemoveConfiguration(e.FullPath);
            }));
        }

        private void configurationWatcher_Created(object sender, FileSystemEventArgs e)
        {
            if (!this.WatcherEnabled) { return; }
            _Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(() =>
            {
                // When our own Save creates a file, this callback runs later on the dispatcher
                // thread, after Configurations.Add. The Find check then skips the existing
                // entry instead of adding a duplicate.
                if (this.Find(e.FullPath) == null)
                {
                    // A file that FromFile cannot load, shown by a null result, is not added.
                    var loaded = ClientConfiguration.FromFile(this.client, e.FullPath);
                    if (loaded != null)
                    {
                        Configurations.Add(loaded);
                    }
                }
            }));
        }


        #endregion

    }
}
