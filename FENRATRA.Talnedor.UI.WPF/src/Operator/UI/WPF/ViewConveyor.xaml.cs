/*
 * Builds the conveyor property panel. The constructor fills the labels, expander headers and
 * tooltips with localized text, then makes a conveyor view model built from the editor its data
 * context. When the edited object changes, AfterSourceChange binds the section grid to the
 * conveyor's Sections collection, and m_ItemSource holds the same collection. The Add and Remove
 * buttons edit that collection, so the grid follows each change through the ObservableCollection's
 * notifications.
 */
using System.Collections.Generic;
using FENRATRA.Talnedor.Equipment;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF;

/// <summary>
/// Interaction logic for ViewConveyor.xaml
/// </summary>
public partial class ViewConveyor
{
    /// <summary>
    /// Holds the collection returned by the current conveyor's Sections and is set only in
    /// AfterSourceChange. It stays null until a conveyor has been shown, and while it is null
    /// buttonAdd_Click does nothing.
    /// </summary>
    private ObservableCollection<FENRATRA.Talnedor.Equipment.ISorterSection> m_ItemSource;

    public ViewConveyor(ISym3BaseEditor editor)
    {
        // InitializeComponent must run first, because UpdateUIText writes to the controls it
        // creates.
        InitializeComponent();

        UpdateUIText();

        // If the view model cannot be built, the exception message goes to the console and
        // construction still finishes, leaving DataContext as it was.
        try
        {
            DataContext = new FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors.ViewModelConveyor(editor);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// Each text is fetched by key from LanguageService.Instance, and the arc and radius keys are
    /// reused for the spiral fields.
    /// </summary>
    void UpdateUIText()
    {
        expGeneral.Header = LanguageService.Instance["StringGeneral"];
        tbTemplate.Text = LanguageService.Instance["StringTemplate"];
        tbMenu.Text = LanguageService.Instance["StringMenu"];
        expKinematics.Header = LanguageService.Instance["StringKinematics"];
        expConnections.Header = LanguageService.Instance["StringConnections"];
        expGeometry.Header = LanguageService.Instance["StringGeometry"];
        expVisual.Header = LanguageService.Instance["StringVisual"];
        expUDP.Header = LanguageService.Instance["StringUserProperties"];
        tbSource.Text = LanguageService.Instance["StringSource"];
        tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
        tbDestination.Text = LanguageService.Instance["StringDestination"];
        tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];
        expSize.Header = LanguageService.Instance["StringSize"];
        tbType.Text = LanguageService.Instance["StringType2"];
        tbHeight.Text = LanguageService.Instance["StringHeight"];
        tbWidth.Text = LanguageService.Instance["StringWidth"];
        tbLength.Text = LanguageService.Instance["StringLength"];
        tbArc.Text = LanguageService.Instance["StringArc"];
        tbRadius.Text = LanguageService.Instance["StringRadius"];
        tbSpiralArc.Text = LanguageService.Instance["StringArc"];
        tbSpiralRadius.Text = LanguageService.Instance["StringRadius"];
        expSections.Header = LanguageService.Instance["StringSections"];
        buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
        buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
        // Grid headers are set by display index, so columns 0 to 3 must stay length, arc,
        // direction and tilt in that order.
        dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
        dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
        dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
        dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];
        expSidePanel.Header = LanguageService.Instance["StringSidePanel"];
        tbSPHeight.Text = LanguageService.Instance["StringHeight"];
        tbSPWidth.Text = LanguageService.Instance["StringWidth"];
        expCutoffAngle.Header = LanguageService.Instance["StringCutoffAngle"];
        tbBegin.Text = LanguageService.Instance["StringBegin"];
        tbEnd.Text = LanguageService.Instance["StringEnd"];
        cbReversed.Content = LanguageService.Instance["StringReversed"];
        cbRunning.Content = LanguageService.Instance["StringRunning"];
        cbKeepOrientation.Content = LanguageService.Instance["StringKeepOrientation"];
        tbDefaultSpeed.Text = LanguageService.Instance["StringDefaultSpeed"];
        tbTrackingMode.Text = LanguageService.Instance["StringTrackingMode"];
        tbPEsNotTracking.Text = LanguageService.Instance["StringPEsNotTracking"];
        tbTrackingWindow.Text = LanguageService.Instance["StringTrackingWindow"];
        tbAdjustmentValue.Text = LanguageService.Instance["StringAdjustmentValue"];
        tbSampleRate.Text = LanguageService.Instance["StringSampleRate"];
        cbAutoTuning.Content = LanguageService.Instance["StringAutoTuning"];
        tbSurface.Text = LanguageService.Instance["StringSurface"];
        tbBase.Text = LanguageService.Instance["StringBase"];
        tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
        tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
        tbLine.Text = LanguageService.Instance["StringLine"];
        tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
        expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        expUDP.Header = LanguageService.Instance["StringUserProperties"];
        expBinding.Header = LanguageService.Instance["StringBinding"];
    }

    protected override void AfterSourceChange()
    {
        // Base handling runs first and the binding part is refreshed next, before the section grid
        // is rebound.
        base.AfterSourceChange();
        
        partBinding.ForceAfterSourceChange();

        // For a source that is not a conveyor, the grid and m_ItemSource keep the collection they
        // already had.
        if (FirstObject is not IConveyor conv) return;
        
        m_ItemSource = conv.Sections;
        dataGrid.ItemsSource = m_ItemSource;
    }

    private void buttonAdd_Click(object sender, RoutedEventArgs e)
    {
        if (FirstObject is not IConveyor) return;

        if (m_ItemSource == null) return;

        // A new section is 10 length units in the current unit, with its other four constructor
        // values at zero.
        Section section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10.0), 0.0, 0.0, 0.0, 0.0);

        // The new section continues from the last one. If the last has Direction 90 and Arc 45,
        // the new one gets Direction 135, where that curve ends. With no sections, it keeps the
        // direction it was constructed with.
        if (m_ItemSource.Count > 0)
            section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;

        m_ItemSource.Add(section);
    }

    private void buttonRemove_Click(object sender, RoutedEventArgs e)
    {
        if (FirstObject is not IConveyor) return;

        // Selected items are copied first, because removing from the source changes
        // dataGrid.SelectedItems, which would otherwise be enumerated during the removal.
        var selItems = new List<object>();
        foreach (var item in dataGrid.SelectedItems)
        {
            selItems.Add(item);
        }

        foreach (Section item in selItems)
        {
            // The count check keeps at least one section. With three sections all selected, the
            // first two are removed and the last stays.
            if (m_ItemSource.Count > 1)
                m_ItemSource.Remove(item);
        }
    }
}
