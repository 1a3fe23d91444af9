using System.Drawing;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.UI.Controls;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The graphics options: whether 3D is turned off (projects then open without rendering) and
	/// the frame rate cap of the renderer (0 for none). Current reads them from the application
	/// settings; as a page of the options dialog the control edits and stores them.
	/// </summary>
	public class GraphicsSettings : UserControlEx
	{
		private const string Disable3DKey = "Graphics3DDisabled";
		private const string FrameRateCapKey = "GraphicsFrameRateCap";

		private readonly CheckBox m_disable3d;
		private readonly NumericUpDown m_frameRateCap;

		/// <summary>The settings the page stores to; TextManager's application unless given.</summary>
		public ISettings Settings { get; set; }

		public bool Is3dDisabled { get; set; }

		public int FrameRateCap { get; set; }

		public GraphicsSettings()
		{
			Size = new Size(400, 80);
			m_disable3d = new CheckBox { Name = "checkBoxDisable3D", Text = "Turn off 3D (projects open without rendering)", AutoSize = true, Location = new Point(8, 8) };
			m_frameRateCap = new NumericUpDown { Name = "numericFrameRateCap", Minimum = 0, Maximum = 240, Location = new Point(160, 36), Width = 60 };
			Controls.Add(m_disable3d);
			Controls.Add(new Label { Text = "Frame rate cap (0: none):", AutoSize = true, Location = new Point(8, 38) });
			Controls.Add(m_frameRateCap);
			m_disable3d.CheckedChanged += (s, e) => Modified = true;
			m_frameRateCap.ValueChanged += (s, e) => Modified = true;
			LoadFrom(FENRATRA.TextManager.Application?.Settings);
		}

		/// <summary>The graphics settings stored for the application.</summary>
		public static GraphicsSettings Current(IApplication application)
		{
			var settings = new GraphicsSettings();
			settings.LoadFrom(application?.Settings);
			return settings;
		}

		private void LoadFrom(ISettings settings)
		{
			Settings = settings;
			Is3dDisabled = ((bool?)settings?.LoadValue(Disable3DKey, typeof(bool))).GetValueOrDefault();
			FrameRateCap = ((int?)settings?.LoadValue(FrameRateCapKey, typeof(int))).GetValueOrDefault();
			Reset();
		}

		public override void Reset()
		{
			m_disable3d.Checked = Is3dDisabled;
			m_frameRateCap.Value = System.Math.Max(0, System.Math.Min(240, FrameRateCap));
			base.Reset();
		}

		public override bool Apply()
		{
			Is3dDisabled = m_disable3d.Checked;
			FrameRateCap = (int)m_frameRateCap.Value;
			if (Settings != null)
			{
				Settings.SaveValue(Disable3DKey, Is3dDisabled);
				Settings.SaveValue(FrameRateCapKey, FrameRateCap);
				Settings.Save();
			}
			return base.Apply();
		}
	}
}
