/*
 * Code-behind for a WPF panel that edits a product schedule. It draws the schedule's rate profile
 * as a step-line chart and lists its stepped rates in a grid. Each add, remove or grid edit of the
 * rates is wrapped in a before and after undoable edit and raised as an OperationCompleteEvent.
 * The profile-type combo is filled and selected by code while lockCombo is set, so its own handler
 * does not re-enter UpdateProfile. A converter maps ProfileType values to the strings the combo
 * shows and back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;
using Infragistics.Windows.Chart;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ProductSchedules
{
    /// <summary>
    /// Interaction logic for ProductSchedulesMain.xaml
    /// </summary>
    public partial class ProductSchedulesMain
    {
        /// <summary>
        /// Holds whatever collection SteppedRates returned when the source last changed. It stays
        /// null until AfterSourceChange sees an IProductSchedule, and the add handler does nothing
        /// while it is null.
        /// </summary>
        private ObservableCollection<IProductScheduleSteppedRate> m_ItemSource;
        /// <summary>
        /// Snapshot taken when the grid gets focus, used as the "before" state when the grid later
        /// reports a finished edit.
        /// </summary>
        private IUndoableEdit m_undoableEditBefore;
        /// <summary>
        /// True while ConfigureProfileTypeCombo sets SelectedIndex, so the SelectionChanged handler
        /// ignores those changes instead of calling UpdateProfile, which would configure the combo
        /// again.
        /// </summary>
        private bool lockCombo;
        /// <summary>
        /// Property name given to both MakeUndoableEdit and OperationCompleteEvent, so before and
        /// after snapshots refer to the same property.
        /// </summary>
        private const string SteppedRatesPropertyName = "SteppedRates";

        public ProductSchedulesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Replaces any axes with a single primary X axis shown as hours:minutes, because every
            // point's X value is a DateTime on today's date.
            Axis axis = new Axis();
            axis.AxisType = AxisType.PrimaryX;
            axis.Label.Format = "{0:HH:mm}";
            axis.AutoRange = true;
            profileChart.Axes.Clear();
            profileChart.Axes.Add(axis);

            DataContext = new ViewModelProductSchedule(editor);
        }

        private void ButtonEntryComponents_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CurrentEditor.ActionEditProductScheduleEntryComponents(FirstObject as IProductSchedule);
        }


        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // If the new source is not an IProductSchedule, the grid keeps its previous rows and
            // the chart is not redrawn.
            var ps = FirstObject as IProductSchedule;
            if (ps == null)
            {
                return;
            }

            m_ItemSource = ps.SteppedRates;
            dataGridRates.ItemsSource = m_ItemSource;

            //update profile graph
            this.UpdateProfile(ps);
        }

        /// <summary>
        /// Sets X and Y as explicit chart parameters so the X value is a real DateTime rather than
        /// a category position.
        /// </summary>
        private DataPoint AddPoint(DateTime time, double value)
        {
            DataPoint pointData = new DataPoint();

            // This will allow Time Axis and connecting lines to draw correctly
            pointData.ChartParameters.Add(new ChartParameter() { Type = ChartParameterType.ValueX, Value = time });

            pointData.ChartParameters.Add(new ChartParameter() { Type = ChartParameterType.ValueY, Value = value });
            return pointData;
        }

        /// <summary>
        /// Items are added only when missing, so repeated calls add no duplicates. Their fixed
        /// order Uniform, Flight, Stepped Rates is what makes indices 0, 1 and 2 right. Custom is
        /// appended only once a Custom schedule is seen and is expected at index 3. Stepped uses
        /// the converter's display string, which ConvertBack maps back to Stepped.
        /// </summary>
        private void ConfigureProfileTypeCombo(IProductSchedule productSchedule)
        {
            ProfileType currentProfile = productSchedule.ProfileType;
            lockCombo = true;

            if (!comboProfileType.Items.Contains(ProfileType.Uniform.ToString()))
            {
                comboProfileType.Items.Add(ProfileType.Uniform.ToString());
            }
            if (!comboProfileType.Items.Contains(ProfileType.Flight.ToString()))
            {
                comboProfileType.Items.Add(ProfileType.Flight.ToString());
            }
            if (!comboProfileType.Items.Contains(ProfileTypeToStringConverter.SteppedRates))
            {
                comboProfileType.Items.Add(ProfileTypeToStringConverter.SteppedRates);
            }

            if (currentProfile == ProfileType.Uniform)
            {
                comboProfileType.SelectedIndex = 0;
            }
            else if (currentProfile == ProfileType.Flight)
            {
                comboProfileType.SelectedIndex = 1;
            }
            else if (currentProfile == ProfileType.Stepped)
            {
                comboProfileType.SelectedIndex = 2;
            }
            else if (currentProfile == ProfileType.Custom)
            {
                if (!comboProfileType.Items.Contains(ProfileType.Custom.ToString()))
                {
                    comboProfileType.Items.Add(ProfileType.Custom.ToString());
                }

                comboProfileType.SelectedIndex = 3;
            }

            lockCombo = false;
        }

        public void UpdateProfile(FENRATRA.Talnedor.Equipment.IProductSchedule productSchedule)
        {
            // Disabled first, so a null schedule leaves the profile controls disabled.
            profileGrid.IsEnabled = false;

            if (productSchedule == null)
            {
                return;
            }

            this.ConfigureProfileTypeCombo(productSchedule);

            // Uses the first series, which must already exist in the chart, and rebuilds its
            // points from scratch on every call.
            Series series = this.profileChart.Series[0];
            series.ChartType = ChartType.StepLine;
            series.DataPoints.Clear();

            List<IProductSchedulePeriod> periods = productSchedule.SchedulePeriods;
            double productsPerMinute = 0;
            foreach (var period in periods)
            {
                if (period.ProductInterval != 0)
                {
                    // One minute is 600,000,000 ticks. The numerator is cast to double, so the
                    // division keeps its fraction. For example, an interval of 600,000,000 ticks
                    // (60 s) gives 1, and an interval of 1,200,000,000 ticks gives 0.5.
                    productsPerMinute =  (double)DateTime.MinValue.AddMinutes(1).Ticks / period.ProductInterval;
                }
                else
                {
                    productsPerMinute = 0;
                }
                // StartTime is treated as a tick offset from midnight and moved onto today's date.
                // For example, 36,000,000,000 ticks (one hour) plots at 01:00 today.
                series.DataPoints.Add(this.AddPoint(new DateTime(period.StartTime + DateTime.Today.Ticks),
                    productsPerMinute));
            }

            // Custom profiles are shown but cannot be edited. Only Stepped switches the panel to
            // the rates grid.
            profileGrid.IsEnabled = (productSchedule.ProfileType != ProfileType.Custom);
            updateProfileControlVisibility(productSchedule.ProfileType == ProfileType.Stepped);

            if (productSchedule.ProfileType == ProfileType.Custom)
            {
                this.tbProductPerMinute.Text = "Total Products";
            }
            else if (productSchedule.ProfileType == ProfileType.Uniform)
            {
                this.tbProductPerMinute.Text = "Products Per Minute";
                // Hides the chart again after updateProfileControlVisibility made it visible for a
                // non-stepped profile.
                this.dockChart.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.tbProductPerMinute.Text = "Total Products";
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            var productSchedule = FirstObject as IProductSchedule;
            if (productSchedule == null)
            {
                return;
            }

            if (m_ItemSource == null)
            {
                return;
            }

            var newSteppedRate = new ProductScheduleSteppedRate();

            // The before snapshot must be taken ahead of the Add, or before and after would
            // describe the same state.
            var editBefore = ((IBaseEquipment)productSchedule).MakeUndoableEdit(SteppedRatesPropertyName, productSchedule.SteppedRates);
            m_ItemSource.Add(newSteppedRate);
            var editAfter = ((IBaseEquipment)productSchedule).MakeUndoableEdit(SteppedRatesPropertyName, m_ItemSource);
            var eventHappen = new OperationCompleteEvent(SteppedRatesPropertyName, productSchedule, editBefore, editAfter, "Added stepped rate");
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventHappen));
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            var productSchedule = FirstObject as IProductSchedule;
            if (productSchedule == null)
            {
                return;
            }

            // Selected items are copied first because removing rows from the source changes
            // SelectedItems while it is being enumerated.
            List<object> itemsToRemove = new List<object>();
            foreach (var item in dataGridRates.SelectedItems)
            {
                itemsToRemove.Add(item);
            }

            var editBefore = ((IBaseEquipment)productSchedule).MakeUndoableEdit(SteppedRatesPropertyName, m_ItemSource);

            // The Count test runs per item. With three rates all selected, two are removed and one
            // is kept. The event is raised even when nothing was removed.
            foreach (IProductScheduleSteppedRate rateToRemove in itemsToRemove)
            {
                // Let's never remove to all the stepped rates
                if (m_ItemSource.Count > 1)
                {
                    m_ItemSource.Remove(rateToRemove);
                }
            }

            var editAfter = ((IBaseEquipment)productSchedule).MakeUndoableEdit(SteppedRatesPropertyName, m_ItemSource);
            var eventHappen = new OperationCompleteEvent(SteppedRatesPropertyName, productSchedule, editBefore, editAfter, "Removed stepped rate");
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventHappen));
        }

        private void DataGrid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // Marks the grid's own event as handled and raises one for the whole SteppedRates
            // property instead. Its before state comes from DataGrid_GotFocus and its description
            // is null.
            e.Handled = true;
            var productSchedule = FirstObject as IProductSchedule;
            if (productSchedule != null)
            {
                var editAfter = ((IBaseEquipment)productSchedule).MakeUndoableEdit(SteppedRatesPropertyName, m_ItemSource);
                var operationCompleteEvent = new OperationCompleteEvent(SteppedRatesPropertyName, productSchedule, m_undoableEditBefore, editAfter, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operationCompleteEvent));
            }
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Casts to the concrete ProductSchedule, so any other type leaves the stored before
            // snapshot null.
            var ps = FirstObject as ProductSchedule;
            m_undoableEditBefore = ps?.MakeUndoableEdit(SteppedRatesPropertyName, m_ItemSource);
        }

        private void SetProfileType(IProductSchedule productSchedule, String newValue)
        {
            // The start-time picker is enabled only when the first entry, Uniform, is selected.
            // The chart is then redrawn from the current FirstObject.
            this.dateTimePickerStartTime.IsEnabled = (comboProfileType.SelectedIndex == 0);

            this.UpdateProfile(FirstObject as IProductSchedule);
        }

        private void comboProfileType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selection changes made by ConfigureProfileTypeCombo itself.
            if (lockCombo)
            {
                return;
            }
            
            var ps = FirstObject as IProductSchedule;
            if (ps == null)
            {
                return;
            }
            if (comboProfileType.SelectedValue == null)
            {
                return;
            }

            this.SetProfileType(ps, comboProfileType.SelectedValue as string);
        }

        /// <summary>
        /// Shows either the chart and time/total controls or the rates label, panel and grid, never
        /// both sets.
        /// </summary>
        private void updateProfileControlVisibility(bool isSteppedProfile)
        {
            var notSteppedVisibility = Visibility.Visible;
            var steppedVisibility = Visibility.Collapsed;

            if (isSteppedProfile)
            {
                notSteppedVisibility = Visibility.Collapsed;
                steppedVisibility = Visibility.Visible;
            }

            this.dockChart.Visibility = notSteppedVisibility;
            this.tbStartTime.Visibility = notSteppedVisibility;
            this.dateTimePickerStartTime.Visibility = notSteppedVisibility;
            this.tbProductPerMinute.Visibility = notSteppedVisibility;
            this.dateTimePickerEndTime.Visibility = notSteppedVisibility;
            this.tbEndTime.Visibility = notSteppedVisibility;
            this.nbTotalProducts.Visibility = notSteppedVisibility;


            this.tbRates.Visibility = steppedVisibility;
            this.dpRates.Visibility = steppedVisibility;
            this.dataGridRates.Visibility = steppedVisibility;
            
        }
    }

    public sealed class ProfileTypeToStringConverter : IValueConverter
    {
        public const String SteppedRates = "Stepped Rates";
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a ProfileType makes the cast throw, which is caught, so the
            // result is an empty string.
            var result = string.Empty;
            try
            {
                var sValue = (ProfileType)value;
        
                if (sValue == ProfileType.Stepped)
                {
                    // Stepped is shown as "Stepped Rates". Every other value is shown by its enum
                    // name.
                    result = SteppedRates;
                }
                else
                {
                    result = Enum.GetName(value.GetType(), value);
                }
            }
            catch
            {
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value makes this cast throw. Null or any unmatched string falls through
            // to Flight.
            var enteredValue = (String)value;
            switch (enteredValue)
            {
                case ("Custom"):
                    return ProfileType.Custom;
                case ("Flight"):
                    return ProfileType.Flight;
                case (SteppedRates):
                    return ProfileType.Stepped;
                case ("Uniform"):
                    return ProfileType.Uniform;
                default:
                    return ProfileType.Flight;
            }
        }
    }
}
