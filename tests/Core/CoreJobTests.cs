using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Reports;
using Xunit;

namespace FENRATRA.Tests.Core
{
	/// <summary>The jobs of the core (FENRATRA.Talnedor) through the code as the program joins it: projects made by Factory.</summary>
	public class CoreJobTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));

		public CoreJobTests()
		{
			Directory.CreateDirectory(dir);
		}

		/// <summary>An operator project as the operator programs make it: with its simulation context and component managers.</summary>
		private static ISym3Project OperatorProject()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			((Sym3OperatorProject)project).CreateSimulationContext("");
			return project;
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void FileOfAnOlderSchemaIsReadThroughTheConverters()
		{
			// Version 0 kept each layer in a file of its own (*.lay), which ConverterLayersV0 reads;
			// a Designer file of that version also goes through the style conversion.
			string file = Path.Combine(dir, "old.s3d");
			ICompoundFile old = Factory.CreateCompoundFile();
			old.Create(file);
			old.AddFile("Solution.xml", "<Solution><Version>0</Version><Name>old</Name></Solution>");
			old.AddFile(@"Layers\Walls.lay", "<Layer><Name>Walls</Name><Identifier>4</Identifier></Layer>");
			old.Close();

			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var errors = new List<string>();
			project.Open(file, null, ref errors);

			Assert.Empty(errors);
			Assert.Equal(0, project.ProjectFileVersion);
			Assert.NotNull(project.Layers.Get("Walls"));
		}

		[Fact]
		public void TagsAndAlarmsAreImportedFromCsvWithTheBadLineReported()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			project.DataSources.New("PLC1");
			project.AlarmPriorities.New("High");
			string tags = Path.Combine(dir, "tags.csv");
			File.WriteAllLines(tags, new[]
			{
				"TagName,DataSource,Address,DataType,RefreshRate,Simulate Tag,EquipmentName,EquipmentType,EquipmentProperty,ScriptHandler,IOType,InvertedLogic,Comment,PrimaryBitWordTagId",
				"Motor1,PLC1,N7:0,Int16,100,0,,,,,Input,0,,",
				"Motor2,PLC1,N7:1,NoSuchType,100,0,,,,,Input,0,,",
			});
			string alarms = Path.Combine(dir, "alarms.csv");
			File.WriteAllLines(alarms, new[]
			{
				"Name,Primary Tag,Compare With,Operator,Threshold,Secondary Tag,Priority,Enabled,Displayed,Message,Equipment,Audio",
				"Jam,Motor1,Threshold,Greater,10,,High,True,True,Motor jammed,,",
				"Stop,Motor1,Threshold,Greater,10,,High,perhaps,True,Stopped,,",
			});

			var tagErrors = new List<string>();
			List<IBaseObject> importedTags = ((TagManager)project.Tags).ImportCSV(tags, ref tagErrors, null);
			var alarmErrors = new List<string>();
			List<IBaseObject> importedAlarms = project.Alarms.ImportCSV(alarms, ref alarmErrors, null, false);

			Assert.Equal(new[] { "Motor1" }, importedTags.Select(t => t.Name));
			Assert.Equal(project.DataSources.Get("PLC1"), ((ITag)importedTags[0]).DataSource);
			Assert.Single(tagErrors);
			Assert.Contains("Line 2", tagErrors[0]);
			var jam = (IAlarmDefinition)importedAlarms.Single();
			Assert.Equal("Motor1 > 10", jam.ConditionToString());
			Assert.Equal("High", ((IBaseObject)jam.Priority).Name);
			Assert.Single(alarmErrors);
		}

		[Fact]
		public void UsersAndRolesCheckPasswordsAndRefuseAPermissionTheRoleLacks()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			var stopLine = (IPermission)project.Permissions.New("StopLine");
			var editRecipes = (IPermission)project.Permissions.New("EditRecipes");
			var operatorRole = (IRole)project.Roles.New("Operator");
			operatorRole.AddPermission(stopLine);
			var user = (User)project.Users.New("ann");
			user.Role = operatorRole;
			user.Password = "s3cret";

			Assert.NotEqual("s3cret", user.EncriptedPassword);
			Assert.True(Encriptor.IsMatch("s3cret", user.EncriptedPassword));
			Assert.False(Encriptor.IsMatch("secret", user.EncriptedPassword));
			Assert.True(user.Role.HasPermission(stopLine));
			Assert.False(user.Role.HasPermission(editRecipes));
		}
		[Fact]
		public void DataSourcesAndAPlcDeviceWithItsIoListExportedAndImported()
		{
			// Data sources, devices and their I/O belong to the Integrator, whose project Factory makes
			// only after its licence check: the test begins behind it, as Factory goes on.
			var project = new Sym3IntegratorProject(DistanceUnit.Metric);
			project.Init(true, false);
			IDataSource plcSource = project.DataSources.NewCIPAllenBradley("127.0.0.1", "1,0");
			IDataSource echo = project.DataSources.NewEcho();
			var plc = (IDevice)project.Devices.New("Line1PLC");
			var io = (DeviceIO)project.DeviceIOs.New();
			io.Device = plc;
			io.EquipmentName = "Infeed";
			io.StartBit = 8;
			io.Size = 1;
			io.Identifier = "Running";
			io.DeviceIOType = DeviceIOType.Input;
			io.Comment = "motor on";
			string list = Path.Combine(dir, "io.csv");

			((PLCDeviceIOManager)project.DeviceIOs).Export(list);
			var other = new Sym3IntegratorProject(DistanceUnit.Metric);
			other.Init(true, false);
			other.Devices.New("Line1PLC");
			((PLCDeviceIOManager)other.DeviceIOs).Import(list);

			Assert.Equal(DataSourceTypeEnum.CIP, plcSource.DataSourceType);
			Assert.Equal("127.0.0.1", plcSource.HostName);
			Assert.Equal(2, project.DataSources.Count);
			var imported = (DeviceIO)other.DeviceIOs.Objects.Single();
			Assert.Equal("Line1PLC", imported.Device.Name);
			Assert.Equal(new object[] { "Infeed", 8, 1, "Running", DeviceIOType.Input, "motor on" },
				new object[] { imported.EquipmentName, imported.StartBit, imported.Size, imported.Identifier, imported.DeviceIOType, imported.Comment });
		}
		[Fact]
		public void ResourcesAndATemplateMadeFromAnObjectAreKeptWithTheProject()
		{
			ISym3Project project = OperatorProject();
			var red = (IResourceColor)project.Colors.New("AlarmRed");
			red.PrimaryColor = System.Drawing.Color.Red;
			var english = (ILanguage)project.Languages.New("English");
			var french = (ILanguage)project.Languages.New("French");
			var start = (IResourceText)project.Texts.New("Start");
			start.SetTranslation(english, "Start the line");
			start.SetTranslation(french, "Démarrer la ligne");
			var menu = (IResourceMenu)project.Menus.New("LineMenu");
			menu.NewItem().Text = "Stop line";
			var label = (IControlLabel)((IWindow)project.Windows.New("Main")).NewControl("ControlLabel");
			label.Text = "Infeed";
			label.FontColor = red;
			ITemplate template = project.Templates.NewControlTemplate(((IBaseObject)label).TypeName);
			template.NewSetter("Text", label.Text);
			template.NewSetter("FontColor", label.FontColor);
			string file = Path.Combine(dir, "hmi.s3o");

			project.SaveAs(file);
			ISym3Project opened = OperatorProject();
			var errors = new List<string>();
			opened.Open(file, null, ref errors);
			var other = (IControlLabel)((IWindow)opened.Windows.Get("Main")).NewControl("ControlLabel");
			other.Template = (ITemplate)opened.Templates.Objects.Single();

			Assert.Empty(errors);
			Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((IResourceColor)opened.Colors.Get("AlarmRed")).PrimaryColor.ToArgb());
			Assert.Equal("Démarrer la ligne", opened.Texts.Resolve((ILanguage)opened.Languages.Get("French"), "{{Start}}"));
			Assert.Equal("Start the line", opened.Texts.Resolve((ILanguage)opened.Languages.Get("English"), "{{Start}}"));
			Assert.Equal("Stop line", ((IResourceMenu)opened.Menus.Get("LineMenu")).MenuItems.Single().Text);
			Assert.Equal("Infeed", other.Text);
			Assert.Equal("AlarmRed", ((IBaseObject)other.FontColor).Name);
		}
		[Fact]
		public void TextsWithCommasAndQuotesComeBackFromTheirCsvFile()
		{
			ISym3Project project = OperatorProject();
			var english = (ILanguage)project.Languages.New("English");
			var french = (ILanguage)project.Languages.New("French");
			var stop = (IResourceText)project.Texts.New("Stop");
			stop.Value = "Stop, then wait";
			stop.SetTranslation(english, "Press \"Stop\", then wait");
			stop.SetTranslation(french, "Arrêter");
			string file = Path.Combine(dir, "texts.csv");

			((FENRATRA.Talnedor.ResourceManager.ResourceTextManager)project.Texts).ExportCSV(file);
			ISym3Project other = OperatorProject();
			other.Languages.New("English");
			other.Languages.New("French");
			var errors = new List<string>();
			((FENRATRA.Talnedor.ResourceManager.ResourceTextManager)other.Texts).ImportCSV(file, ref errors, null);

			var again = (IResourceText)other.Texts.Get("Stop");
			Assert.Empty(errors);
			Assert.Equal("Stop, then wait", again.Value);
			Assert.Equal("Press \"Stop\", then wait", again.GetTranslation((ILanguage)other.Languages.Get("English")));
			Assert.Equal("Arrêter", again.GetTranslation((ILanguage)other.Languages.Get("French")));
		}
		[Fact]
		public void SettersAssignedToATemplateRaiseTemplateChangedWhenEdited()
		{
			ISym3Project project = OperatorProject();
			ITemplate template = project.Templates.NewControlTemplate("ControlLabel");
			template.Setters = new System.Collections.ObjectModel.ObservableCollection<ITemplateSetter> { new TemplateSetter(template, "Text", "Infeed") };
			var changed = new List<string>();
			template.TemplateChanged += (t, setter, property) => changed.Add(property);

			template.GetSetter("Text").Value = "Outfeed";

			Assert.Equal(new[] { "Text" }, changed);
		}
		[Fact]
		public void AReportRecordsItsCountersToItsFile()
		{
			// Reports come with a licensed Designer: the test begins behind the program's licence check.
			var project = new Sym3DesignerProject(DistanceUnit.Metric) { IsLicensed = true };
			project.Init(true, false);
			var report = (IReport)project.Reports.New("Throughput");
			string file = Path.Combine(dir, "throughput.csv");
			report.FilePath = file;
			report.LogFormat = ReportLogType.Comma_Separated_Values;
			report.Recording = true;
			var total = (IPropertyChangeSubscriber)report.NewSumAllValues();
			var last = (IPropertyChangeSubscriber)report.NewLastValueCounter();
			DateTime start = new DateTime(2024, 1, 1, 8, 0, 0);

			report.StartRecording(start);
			total.PropertyChange(1, 0, 3.0, start.AddSeconds(1).ToFileTime());
			last.PropertyChange(2, 0, 3.0, start.AddSeconds(1).ToFileTime());
			total.PropertyChange(1, 0, 4.0, start.AddSeconds(2).ToFileTime());
			last.PropertyChange(2, 0, 4.0, start.AddSeconds(2).ToFileTime());
			report.StopRecording();
			report.Recording = false;

			string[] lines = File.ReadAllLines(file);
			Assert.StartsWith("Simulation Time,", lines[0]);
			Assert.EndsWith(",7,4", lines.Last());
		}
		[Fact]
		public void ADifferenceOverAFiveMinuteSpanKeepsTheValuesOfThatSpan()
		{
			var project = new Sym3DesignerProject(DistanceUnit.Metric) { IsLicensed = true };
			project.Init(true, false);
			var report = (IReport)project.Reports.New("Throughput");
			string file = Path.Combine(dir, "difference.csv");
			report.FilePath = file;
			report.LogFormat = ReportLogType.Comma_Separated_Values;
			report.Recording = true;
			IDifferenceSinceX difference = report.NewDifferenceSinceX();
			difference.Span = 300;
			DateTime start = new DateTime(2024, 1, 1, 8, 0, 0);

			report.StartRecording(start);
			((IPropertyChangeSubscriber)difference).PropertyChange(1, 0, 10.0, start.AddSeconds(1).ToFileTime());
			((ISimualtionElapsedReceiver)project.PropertyChangeManager).OnSimTimeElapsed(start.AddSeconds(2).ToFileTime(), ElapseTimeInterval.Seconds);
			report.StopRecording();
			report.Recording = false;

			Assert.EndsWith(",10", File.ReadAllLines(file).Last());
		}
		[Fact]
		public void AScriptAndATextWithAScriptVariableRunThroughTheScriptEngine()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			IScriptEngine engine = Factory.CreateScriptEngine();
			engine.AttachProject(project);
			var reported = new List<object>();
			engine.AddFunction("report", new Action<object>(reported.Add));
			var layer = project.Layers.New("Infeed");

			string ok = engine.Execute("var n = 6; report(n * 7);");
			string error = engine.Execute("report(n * );");
			string text = TextVariables.Resolve(project, null, "Layer %This.Name% of %Project.Name%", layer, null);

			Assert.Null(ok);
			Assert.Equal(42.0, Convert.ToDouble(reported.Single()));
			Assert.False(string.IsNullOrEmpty(error));
			Assert.Equal("Layer Infeed of New Project", text);
		}
		[Fact]
		public void TextOutsideTheScriptVariablesIsLeftAsWritten()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var layer = project.Layers.New("Infeed");

			string text = TextVariables.Resolve(project, null, "Look at this. Layer %this.Name%", layer, null);

			Assert.Equal("Look at this. Layer Infeed", text);
		}
		[Fact]
		public void TheLogAppenderHandsALogEventToItsCallback()
		{
			// The appender is named in the log configuration, as the programs' configuration names it.
			var repository = log4net.LogManager.CreateRepository("core-tests-" + Guid.NewGuid().ToString("N"));
			var config = new System.Xml.XmlDocument();
			config.LoadXml("<log4net><appender name='UserMessages' type='FENRATRA.Talnedor.UserMessageAppender, FENRATRA.Talnedor' />"
				+ "<root><level value='INFO' /><appender-ref ref='UserMessages' /></root></log4net>");
			log4net.Config.XmlConfigurator.Configure(repository, config.DocumentElement);
			log4net.ILog log = log4net.LogManager.GetLogger(repository.Name, "Sym3Designer.Simulation");
			var events = new List<string>();
			UserMessageAppender.AddLogEventCallback(log, (level, logger, message) => events.Add(level + " " + logger + " " + message));

			log.Warn("Conveyor C1 jammed");
			log.Debug("below the level");

			Assert.Equal(new[] { log4net.Core.Level.Warn.Value + " Sym3Designer.Simulation Conveyor C1 jammed" }, events);
		}

		[Fact]
		public void ObjectsThatOthersReferToAreFoundAgainWhenTheProjectFileIsOpened()
		{
			// A user's role, a role's permissions, a frame's window and a hot key's action's language are written as their ids.
			ISym3Project project = OperatorProject();
			var operatorRole = (IRole)project.Roles.New("Operator");
			operatorRole.AddPermission((IPermission)project.Permissions.New("StopLine"));
			var engineer = (IRole)project.Roles.New("Engineer");
			engineer.AddPermission((IPermission)project.Permissions.New("EditRecipes"));
			((User)project.Users.New("ann")).Role = operatorRole;
			((User)project.Users.New("bob")).Role = engineer;
			((IFrame)project.Frames.New("Top")).DefaultWindow = (IWindow)project.Windows.New("Main");
			var action = (IActionChangeLanguage)project.ActionService.NewActionInstance("Change Current Language");
			action.Language = (ILanguage)project.Languages.New("French");
			project.HotKeys.New(HotKeyType.F2).ActionDown = action;
			string file = Path.Combine(dir, "users.s3o");

			project.SaveAs(file);
			ISym3Project opened = OperatorProject();
			var errors = new List<string>();
			opened.Open(file, null, ref errors);

			Assert.Empty(errors);
			IRole annRole = ((User)opened.Users.Get("ann")).Role;
			Assert.True(annRole.HasPermission((IPermission)opened.Permissions.Get("StopLine")));
			Assert.False(annRole.HasPermission((IPermission)opened.Permissions.Get("EditRecipes")));
			Assert.Equal("Engineer", ((IBaseObject)((User)opened.Users.Get("bob")).Role).Name);
			Assert.Equal("Main", ((IBaseObject)((IFrame)opened.Frames.Get("Top")).DefaultWindow).Name);
			var again = (IActionChangeLanguage)((IHotKey)opened.HotKeys.Objects.Single()).ActionDown;
			Assert.Equal("French", ((IBaseObject)again.Language).Name);
		}

		[Fact]
		public void EachProgramsActionsAreOfferedToItsProjects()
		{
			ISym3Project designer = Factory.CreateDesignerProject(true, DistanceUnit.Metric);

			Assert.Contains("Change Current Language", OperatorProject().ActionService.ActionDefinitions.Select(d => d.DisplayName));
			Assert.Equal(new[] { "(None)", "Call Simulation Script Function" }, designer.ActionService.ActionDefinitions.Select(d => d.DisplayName));
		}

		/// <summary>Counts the tag updates the tag subscription manager hands out.</summary>
		private class UpdateCounter : ITagValueUpdateCallback
		{
			public int Count;
			public void UpdateTagValue(int clientHandle, int subscribtionHandle, object value, ushort quality, long time) { Count++; }
		}

		[Fact]
		public void AScreenObjectUnsubscribedFromTheLiveValuesGetsNoMoreUpdatesOfItsTag()
		{
			var project = (Sym3OperatorProject)OperatorProject();
			var label = (IBindingNotification)((IWindow)project.Windows.New("Main")).NewControl("ControlLabel");
			IMTagSubscriptionManager tags = project.SimulationContext.TagSubscriptionManager;
			var counter = new UpdateCounter();

			using (new FENRATRA.Talnedor.Operator.Runtime.Sym3OperatorClient(project, null))
			{
				project.LiveValueService.Subscribe(label, "Text", "Speed");
				project.LiveValueService.Unsubscribe(label);
				tags.TagValueUpdateCallback = counter;
				tags.SetTagValue("Speed", 3);
			}

			Assert.Equal(0, counter.Count);
		}
		[Fact]
		public void TheClassBuiltForAShapeTypeMakesAPieceWithNoArguments()
		{
			ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Metric);
			((Sym3BaseProject)project).Init(false);
			ITypeMyEquipmentFromShape shapeType = project.MyEquipmentTypes.NewFromShape();
			Type builderType = typeof(Factory).Assembly.GetType("FENRATRA.Talnedor.Equipment.UserEquipmentTypeBuilder");
			object builder = Activator.CreateInstance(builderType, shapeType);

			object piece = builderType.GetMethod("GetInstance", Type.EmptyTypes).Invoke(builder, null);

			Assert.IsAssignableFrom<FENRATRA.Talnedor.Equipment.IMyEquipmentInstanceFromShape>(piece);
		}
		[Fact]
		public void AnIntegratorProjectsWebServiceRunsWithItsSimulation()
		{
			// Web services are the Integrator's, whose project Factory makes only after its licence check: the test
			// begins behind it, as Factory goes on.
			var project = new Sym3IntegratorProject(DistanceUnit.Metric);
			project.Init(true, false);
			var service = (WebService)project.Services.New("WebService");
			service.CallbackFunctionName = "onRequest";
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			service.Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			project.StartSimulation(false);
			string answer;
			try
			{
				using (var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
					answer = http.GetStringAsync("http://127.0.0.1:" + service.Port + "/line?id=7").Result;
			}
			finally
			{
				project.StopSimulation();
			}

			Assert.Equal("id:7SUCCESS", answer);
		}
	}
}
