using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.Server;
using FENRATRA.Talnedor.Reports;
using Xunit;

namespace FENRATRA.Tests.Controls
{
    /// <summary>The jobs of the operator runtime: screens, actions, hot keys, the server and datalogs.</summary>
    public class OperatorJobTests
    {
        [Fact]
        public void WindowControlsShowTheLiveValuesOfTheirTags()
        {
            ISym3Project project = Operator.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            IControlLogic bar = window.NewControl("ControlBar"), gauge = window.NewControl("ControlGauge"),
                text = window.NewControl("ControlTextDisplay"), button = window.NewControl("ControlButton"),
                browser = window.NewControl("ControlWebBrowser");
            IControlLogic numeric = ((IControlContainer)window.NewControl("ControlWrapPanel")).NewControl("ControlNumericDisplay");
            IControlLogic label = ((IControlContainer)window.NewControl("ControlPanel")).NewControl("ControlLabel");
            foreach (IControlLogic c in new[] { bar, gauge, numeric }) Operator.Bind(c, "Value", "Speed");
            Operator.Bind(text, "Value", "State");
            Operator.Bind(button, "Active", "Running");
            Operator.Bind(label, "Visible", "Shown");
            Operator.Bind(browser, "URL", "Page");

            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                client.Layout.SetMonitorWindow(window, 0);
                client.Layout.Show();
                client.Connections.ConnectToOperatorServer();
                IMTagSubscriptionManager tags = project.SimulationContext.TagSubscriptionManager;
                tags.SetTagValue("Speed", 42.5);
                tags.SetTagValue("State", "Running");
                tags.SetTagValue("Running", true);
                tags.SetTagValue("Shown", false);
                tags.SetTagValue("Page", "http://127.0.0.1/line1");

                Assert.True(Operator.Pump(() => ((IControlTextDisplay)text).Value == "Running" && !label.Visible));
                Assert.Equal(42.5, ((IControlBar)bar).Value);
                Assert.Equal(42.5, ((IControlGauge)gauge).Value);
                Assert.Equal(42.5, ((IControlNumericDisplay)numeric).Value);
                Assert.True(((IControlButton)button).Active);
                Assert.Equal("http://127.0.0.1/line1", ((IControlWebBrowser)browser).URL);
            }
        }

        [Fact]
        public void ACopiedGaugeOrBarTakesTheRangeAndValueOfItsSource()
        {
            ISym3Project project = Operator.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            IControlGauge source = (IControlGauge)window.NewControl("ControlGauge"), copy = (IControlGauge)window.NewControl("ControlGauge");
            source.MaxValue = 300;
            source.MinValue = 200;
            source.Value = 250;
            IControlBar sourceBar = (IControlBar)window.NewControl("ControlBar"), copyBar = (IControlBar)window.NewControl("ControlBar");
            sourceBar.Maximum = 300;
            sourceBar.Minimum = 200;
            sourceBar.Value = 210;

            Assert.True(copy.Clone(source.Id));
            Assert.True(copyBar.Clone(sourceBar.Id));

            Assert.Equal(new[] { 200.0, 300.0, 250.0 }, new[] { copy.MinValue, copy.MaxValue, copy.Value });
            Assert.Equal(new[] { 200.0, 300.0, 210.0 }, new[] { copyBar.Minimum, copyBar.Maximum, copyBar.Value });
        }

        [Fact]
        public void ACopiedChartHasCountersOfItsOwn()
        {
            ISym3Project project = Operator.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            IReport source = (IReport)window.NewControl("ControlChart"), copy = (IReport)window.NewControl("ControlChart");
            source.NewSumAllValues();

            Assert.True(copy.Clone(source.Id));
            copy.RemoveCounter(copy.Counters.Single());

            Assert.Single(source.Counters);
        }

        [Fact]
        public void AChartRecordingWithNoFilePathFailsToStart()
        {
            ISym3Project project = Operator.NewProject();
            IReport chart = (IReport)((IWindow)project.Windows.New("Main")).NewControl("ControlChart");
            chart.Recording = true;

            Assert.ThrowsAny<Exception>(() => chart.StartRecording(DateTime.Now));
        }

        [Fact]
        public void APanelTakesInAControlThatHasNoParentYet()
        {
            ISym3Project project = Operator.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            IControlContainer panel = (IControlContainer)window.NewControl("ControlPanel");
            IControlLogic label = new LabelLogic(project, window);

            panel.AttachControl(label, false);

            Assert.Contains(label, panel.Controls);
            Assert.Same(panel, label.Parent);

            IControlLogic text = new LabelLogic(project, window);
            ((IControlContainer)window).AttachControl(text, false);
            Assert.Contains(text, window.Controls);
            Assert.Same(window, text.Parent);
        }

        [Fact]
        public void ATextDisplayOfAnOldProjectWithAnUnknownFontKeepsItsNameAndPlace()
        {
            ISym3Project project = Operator.NewProject();
            ((BaseProject)project).FromXmlString("<Solution><Version>1</Version><Name>old</Name></Solution>");
            IWindow window = (IWindow)project.Windows.New("Main");

            IControlLogic text = window.NewControlFromXml("ControlTextDisplay",
                "<ControlTextDisplay><Name>Speed</Name><X>40</X><Y>60</Y><FontId>NoSuchFont</FontId></ControlTextDisplay>");

            Assert.Equal("Speed", text.Name);
            Assert.Equal(new System.Drawing.Point(40, 60), text.Location);
        }

        [Fact]
        public void ButtonActionsOpenAWindowChangeTheLanguageAndAcknowledgeSelectedAlarms()
        {
            ISym3Project project = Operator.NewProject();
            IWindow main = (IWindow)project.Windows.New("Main"), details = (IWindow)project.Windows.New("Details");
            ILanguage french = (ILanguage)project.Languages.New("French");
            IControlButton button = (IControlButton)main.NewControl("ControlButton");
            button.OnActiveAction = new ActionOpenWindow { Project = project, WindowId = details.Id };
            button.OnInactiveAction = new ActionChangeLanguage { Project = project, LanguageId = french.Id };

            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                Assert.Equal(true, button.OnActiveAction.Execute(button, client, button.PermissionSet));
                Assert.Contains(client.Layout.Windows, w => w.Window == details);

                button.OnInactiveAction.Execute(button, client, button.PermissionSet);
                Assert.Same(french, client.CurrentLanguage);
                Assert.Same(french, project.CurrentLanguage);

                AlarmClientService alarms = (AlarmClientService)client.Alarms;
                RuntimeAlarm selected = new RuntimeAlarm(1, (IAlarmDefinition)project.Alarms.New("High"), DateTime.Now);
                RuntimeAlarm other = new RuntimeAlarm(2, (IAlarmDefinition)project.Alarms.New("Low"), DateTime.Now);
                alarms.Raise(selected);
                alarms.Raise(other);
                IBaseAction acknowledge = new ActionAcknowledgeSelectedAlarms { Project = project };
                Assert.Equal(true, acknowledge.Execute(new SelectingAlarmDisplay(new List<IRuntimeAlarm> { selected }), client, button.PermissionSet));
                Assert.Equal(AlarmState.OnAcknowledged, selected.AlarmState);
                Assert.Equal(AlarmState.OnUnacknowledged, other.AlarmState);
            }
        }

        [Fact]
        public void ButtonActionIsRefusedToAUserWithoutItsPermission()
        {
            ISym3Project project = Operator.NewProject();
            IWindow main = (IWindow)project.Windows.New("Main"), details = (IWindow)project.Windows.New("Details");
            IPermission operate = (IPermission)project.Permissions.New("Operate");
            Role viewer = (Role)project.Roles.New("Viewer");
            User bob = (User)project.Users.New("Bob");
            bob.Password = "secret";
            bob.Role = viewer;
            IControlButton button = (IControlButton)main.NewControl("ControlButton");
            button.Permissions.Add(operate);
            button.OnActiveAction = new ActionOpenWindow { Project = project, WindowId = details.Id };

            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                AuthenticationService authentication = (AuthenticationService)client.Authentication;
                bool loginAsked = false;
                authentication.ShowLogonDialog = sender => loginAsked = true;
                Assert.NotNull(authentication.Logon("Bob", "secret"));

                Assert.Null(button.OnActiveAction.Execute(button, client, button.PermissionSet));
                Assert.True(loginAsked);
                Assert.Empty(client.Layout.Windows);

                viewer.AddPermission(operate);
                Assert.Equal(true, button.OnActiveAction.Execute(button, client, button.PermissionSet));
            }
        }

        [Fact]
        public void HotKeyRunsItsActionAndLogsTheKey()
        {
            ISym3Project project = Operator.NewProject();
            ILanguage german = (ILanguage)project.Languages.New("German");
            IHotKey f5 = project.HotKeys.New(HotKeyType.F5);
            f5.ActionDown = new ActionChangeLanguage { Project = project, LanguageId = german.Id };
            f5.OnKeyPressedEventLogEnabled = true;
            f5.OnKeyPressedEventLogText = "F5 pressed";

            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                project.HotKeys.ExecuteDown(client, "F5");
                Assert.Same(german, client.CurrentLanguage);
                project.HotKeys.ExecuteUp(client, "F5");
                Assert.Equal("F5 pressed", ((EventLogEntry)client.Events.Logs.Single()).Text);
            }
        }

        [Fact]
        public void AlarmPropertiesActionKeepsItsPlacementWhenTheProjectIsSaved()
        {
            ISym3Project project = Operator.NewProject();
            project.HotKeys.New(HotKeyType.F3).ActionDown = new ActionEditAlarmUserProperties { Project = project, DefaultX = 200, DefaultY = 300, DisplayAtMousePosition = true };
            string folder = Path.Combine(Path.GetTempPath(), "alarmaction-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "hmi.s3o");
            project.SaveAs(file);

            ISym3Project opened = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            var errors = new List<string>();
            opened.Open(file, null, ref errors);
            Directory.Delete(folder, true);

            var again = (ActionEditAlarmUserProperties)((IHotKey)opened.HotKeys.Objects.Single()).ActionDown;
            Assert.Equal(new object[] { 200u, 300u, true }, new object[] { again.DefaultX, again.DefaultY, again.DisplayAtMousePosition });
        }

        [Fact]
        public void OperatorServerServesATagToAClientAndRunsItsMacro()
        {
            string config = "ServerHost=127.0.0.1\nServerPort=" + Operator.FreePort();
            ISym3Project serverProject = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            IBaseScript script = (IBaseScript)serverProject.ServerScripts.New("Main");
            script.SourceCode = @"
                var ticks = 0;
                function OnServerStart() { SetTimerEx(1, 20, 'OnTick', 'x'); SubscribeToTag('Speed', null, OnSpeed); }
                function OnTick(id, p) { ticks++; if (ticks == 2) LogInfo('ticked twice ' + p); }
                function OnSpeed(name, id, value, quality, obj) { LogInfo('macro saw ' + name + '=' + value); }";
            RecordingLogger log = new RecordingLogger();

            using (Sym3OperatorServerService server = new Sym3OperatorServerService(serverProject, config, log))
            {
                server.Start();
                using (Sym3OperatorClient client = Operator.NewClient(Operator.NewProject(config)))
                {
                    client.Connections.ConnectToOperatorServer();
                    Assert.True(client.Connections.IsConnectedToOperatorServer);
                    object received = null;
                    client.Tags.Subscribe2("Speed", null, (name, id, value, quality, o) => received = value);

                    server.LiveValues.SetTag("Speed", 12.5);
                    Assert.True(Operator.Pump(() => Equals(received, 12.5)));
                    client.Tags.Set("Speed", 20.0);
                    Assert.True(Operator.Pump(() => Equals(received, 20.0)));
                    Assert.True(Operator.Pump(() => log.Has("macro saw Speed=20")));
                    Assert.True(Operator.Pump(() => log.Has("ticked twice x")));
                }
            }
        }

        [Fact]
        public void OperatorServerRunsItsProjectsWebServiceUntilItStops()
        {
            ISym3Project serverProject = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            WebService service = (WebService)serverProject.Services.New("WebService");
            service.CallbackFunctionName = "onRequest";
            service.Port = Operator.FreePort();
            string url = "http://127.0.0.1:" + service.Port + "/line?id=7";

            using (Sym3OperatorServerService server = new Sym3OperatorServerService(serverProject, "ServerHost=127.0.0.1\nServerPort=" + Operator.FreePort(), new RecordingLogger()))
            using (var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                server.Start();
                Assert.Equal("id:7SUCCESS", http.GetStringAsync(url).Result);
                server.Stop();
                Assert.ThrowsAny<Exception>(() => http.GetStringAsync(url).Result);
            }
        }

        [Fact]
        public void DisposingTheOperatorServerStopsItsMacroTimers()
        {
            ISym3Project serverProject = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            IBaseScript script = (IBaseScript)serverProject.ServerScripts.New("Main");
            script.SourceCode = @"
                SetTimerEx(1, 20, 'OnTick', null);
                function OnTick(id, p) { LogInfo('tick'); }";
            RecordingLogger log = new RecordingLogger();
            Func<int> ticks = () => { lock (log.Lines) return log.Lines.Count(l => l == "INFO tick"); };

            using (Sym3OperatorServerService server = new Sym3OperatorServerService(serverProject, "ServerHost=127.0.0.1\nServerPort=" + Operator.FreePort(), log))
            {
                server.Start();
                Assert.True(Operator.Pump(() => ticks() >= 2));
            }
            System.Threading.Thread.Sleep(100);
            int afterDispose = ticks();
            System.Threading.Thread.Sleep(300);
            Assert.Equal(afterDispose, ticks());
        }

        [Fact]
        public void ServerClientAndDataloggerOpenASavedProjectWithItsTemplates()
        {
            ISym3Project project = Operator.NewProject();
            project.Templates.NewControlTemplate("ControlLabel").Name = "WarnLabel";
            string folder = Path.Combine(Path.GetTempPath(), "opened-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "hmi.s3o");
            project.SaveAs(file);

            using (Sym3OperatorServerService server = Sym3OperatorServerService.Open(file, "", new RecordingLogger()))
            using (Sym3OperatorClient client = Sym3OperatorClient.Open(file, "", System.Windows.Threading.Dispatcher.CurrentDispatcher))
            using (DatalogRecorder recorder = DatalogRecorder.Open(file, "", folder))
                foreach (ISym3Project opened in new[] { server.Project, client.Project, recorder.Project })
                    Assert.Equal("WarnLabel", opened.Templates.Objects.Single().Name);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ConvertingOldImagesGoesOnPastAnUnreadableEntry()
        {
            string picture = Path.Combine(Path.GetTempPath(), "logo-" + Guid.NewGuid().ToString("N") + ".jpg");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(4, 4))
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Jpeg);
            ICompoundFile old = Factory.CreateCompoundFile();
            old.Create(null);
            old.AddFile("ResourceImage/Broken.ima", "<ResourceImage><Name>Broken");
            old.AddFile("ResourceImage/Logo.ima", "<ResourceImage><Name>Logo</Name></ResourceImage>");
            old.AddDiskFile("ResourceImage/Logo.jpg", picture);
            File.Delete(picture);

            ISym3Project project = Operator.NewProject();
            var errors = new List<string>();
            new FENRATRA.Talnedor.Converters.ConverterResourceImagesV0().Load((IBaseManager)project.Images, ref old, null, ref errors);

            Assert.NotNull(project.Images.Get("Logo"));
            Assert.Contains(errors, e => e.Contains("Broken"));
        }

        [Fact]
        public void DatalogRecordsTheValuesOfItsTagInItsStoreType()
        {
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.HMIDatalogger, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext("");
            IDatalog speedLog = (IDatalog)project.Datalogs.New("SpeedLog");
            speedLog.Expression = "Speed";
            speedLog.StoreDataType = StoreDataType.Double;
            string folder = Path.Combine(Path.GetTempPath(), "datalogs-" + Guid.NewGuid().ToString("N"));

            using (DatalogRecorder recorder = new DatalogRecorder(project, folder))
            {
                recorder.Start();
                project.SimulationContext.TagSubscriptionManager.SetTagValue("Speed", 3);
                project.SimulationContext.TagSubscriptionManager.SetTagValue("Speed", 4.5);
                Assert.True(Operator.Pump(() => recorder.Read(speedLog).Count == 2));
                Assert.Equal(new object[] { 3.0, 4.5 }, recorder.Read(speedLog).Select(r => r.Value));
            }
            Directory.Delete(folder, true);
        }
    }
}
