/*
 * Localises the labels of a chute's kinematics panel once at construction, then switches between
 * two sets of controls each time its source changes. The bound ViewModelChute's TypeName and
 * InheritedTypeName pick the set. A PhysicsChute shows only the friction editor. Any other chute
 * shows the speed, full-state and full-sensor controls and gets its sensor list from the current
 * project. Nothing is toggled when no editor or project is attached, so the controls keep whatever
 * visibility they last had.
 */
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
	public partial class ChutesPartKinematics : UserControlBase
	{
		public ChutesPartKinematics()
		{
			// InitializeComponent must run first, because UpdateUIText writes to the named text
			// blocks that it creates.
			InitializeComponent();
			UpdateUIText();
		}

		private void UpdateUIText()
		{
			tbSpeed.Text = LanguageService.Instance["StringSpeed"];
			tbIsFull.Text = LanguageService.Instance["StringIsFull"];
			tbSimulateFullLogic.Text = LanguageService.Instance["StringSimulateFullLogic"];
			tbFullPESensor.Text = LanguageService.Instance["StringFullPESensor"];
			tbFullPESensorDelay.Text = LanguageService.Instance["StringFullPESensorDelay"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();
			var vmc = DataContext as ViewModelChute;
			var typeName = vmc.GetPropertyValue("TypeName");
			var inheritedTypeName = vmc.GetPropertyValue("InheritedTypeName");

			if (CurrentEditor != null && CurrentEditor.Project != null)
			{
				// A type derived from PhysicsChute matches through InheritedTypeName, so it gets
				// the same friction-only layout.
				if (typeName.Equals("PhysicsChute") || inheritedTypeName.Equals("PhysicsChute"))
				{
					adapterFullPESensor.Visibility = Visibility.Collapsed;
					tbFullPESensor.Visibility = Visibility.Collapsed;
					tbSpeed.Visibility = Visibility.Collapsed;
					nbbSpeed.Visibility = Visibility.Collapsed;
					tbIsFull.Visibility = Visibility.Collapsed;
					chkIsFull.Visibility = Visibility.Collapsed;
					tbSimulateFullLogic.Visibility = Visibility.Collapsed;
					chkSimulateFullLogic.Visibility = Visibility.Collapsed;
					tbFullPESensorDelay.Visibility = Visibility.Collapsed;
					nbbFullPESensorDelay.Visibility = Visibility.Collapsed;
					tbFriction.Visibility = Visibility.Visible;
					nbbFriction.Visibility = Visibility.Visible;
				}
				else
				{
					adapterFullPESensor.Visibility = Visibility.Visible;
					tbFullPESensor.Visibility = Visibility.Visible;
					tbSpeed.Visibility = Visibility.Visible;
					nbbSpeed.Visibility = Visibility.Visible;
					tbIsFull.Visibility = Visibility.Visible;
					chkIsFull.Visibility = Visibility.Visible;
					tbSimulateFullLogic.Visibility = Visibility.Visible;
					chkSimulateFullLogic.Visibility = Visibility.Visible;
					tbFullPESensorDelay.Visibility = Visibility.Visible;
					nbbFullPESensorDelay.Visibility = Visibility.Visible;
					tbFriction.Visibility = Visibility.Collapsed;
					nbbFriction.Visibility = Visibility.Collapsed;

					// The sensor choices are the project equipment that
					// GetCollectionViewByInterface selects by this interface string. They are
					// assigned only in this branch, so a physics chute leaves any earlier list in
					// place.
					adapterFullPESensor.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.ITriggerPoint.1", false);
				}
			}
		}
	}
}
