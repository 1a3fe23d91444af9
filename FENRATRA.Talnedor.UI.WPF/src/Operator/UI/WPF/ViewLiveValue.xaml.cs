/*
 * Shows the project's tags in a grid with their live current values and qualities. As each grid
 * row loads, it gets a LiveValueSubscriber, which subscribes the row's tag to the project's live
 * value service. Incoming values are written into the tag's CurrentValue and CurrentQuality. The
 * subscription is dropped when the row unloads or the grid is unloaded. Sorting rebuilds the item
 * collection so that bit-word secondary tags stay directly under their primary tag.
 */
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Linq;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class LiveValueSubscriber : IBindingNotification
	{
		ILiveValueService m_LiveValueService;
		ITag m_Tag;

		public LiveValueSubscriber(ILiveValueService liveValueService, ITag tag)
		{
			m_LiveValueService = liveValueService;
			m_Tag = tag;
		}

		/// <summary>
		/// Subscribes only when the service, the tag and the tag's data source are all present;
		/// otherwise nothing is registered and no values arrive for this tag.
		/// </summary>
		public void Subscribe()
		{
			if (m_LiveValueService == null)
				return;

			if (m_Tag == null)
				return;

			if (m_Tag.DataSource == null)
				return;

			m_LiveValueService.Subscribe(this, m_Tag.Name, m_Tag.Name, -1);
		}

		public void Unsubscribe()
		{
			if (m_LiveValueService == null)
				return;

			m_LiveValueService.Unsubscribe(this);
		}

		public void SubscribeLiveValue(object caller)
		{
			throw new System.NotImplementedException("SubscribeLiveValue");
		}

		public void UnsubscribeLiveValue()
		{
			throw new System.NotImplementedException("UnsubscribeLiveValue");
		}

		public bool SetLiveValue(string propertyName, object value)
		{
			throw new System.NotImplementedException("SetLiveValue");
		}

		public bool GetLiveValue(string propertyName, out object value, out FENRATRA.Quality quality, bool useTagValue = false)
		{
			throw new System.NotImplementedException("GetLiveValue");
		}

		/// <summary>
		/// Receives pushed values. The value is stored as text, with a null value written as the
		/// string "null", and the quality is stored as its enum name; propertyName and index are
		/// not used.
		/// </summary>
		public void UpdateBinding(string propertyName, int index, object value, FENRATRA.Quality quality)
		{
			if (m_Tag == null)
				return;

			try
			{
				m_Tag.CurrentValue = value == null ? "null" : value.ToString();
				m_Tag.CurrentQuality = quality.ToString();
			}
			catch
			{
			}
		}
	}

	public partial class ViewLiveValue : UserControlOperatorBaseManager
	{
		/// <summary>
		/// Keyed by tag name, so two rows whose tags share a name share one subscriber, and
		/// unloading either row removes it.
		/// </summary>
		Dictionary<string, LiveValueSubscriber> m_TagsInView = new Dictionary<string, LiveValueSubscriber>();

		public ViewLiveValue()
		{
			InitializeComponent();
			UpdateUIText();
			dataGrid.Sorted += DataGrid_Sorted;
		}

		/// <summary>
		/// Rebuilds the bound collection in the grid's new sort order. Only non-secondary tags are
		/// taken, and each primary tag's secondary bit-word tags are inserted right after it. For
		/// example, sorted A, B, where B is primary with B.0 and B.1, gives A, B, B.0, B.1.
		/// </summary>
		private void DataGrid_Sorted(object sender, RoutedEventArgs e)
		{
			var currentCollection = ItemsControl.ItemsSource as ObservableCollection<IBaseObject>;

			var sortedTags = CollectionView.Cast<Tag>().Where(x => !x.IsSecondaryBitWordTag).ToList();
			sortedTags = sortedTags.ToList();

			currentCollection.Clear();
			foreach (var tag in sortedTags)
			{
				currentCollection.Add(tag);

				if (tag.IsPrimaryBitWordTag)
				{
					foreach (var secondaryTag in tag.SecondaryBitWordTags)
					{
						currentCollection.Add(secondaryTag);
					}
				}
			}


			// With the custom sort removed, the view keeps the order just written into the
			// collection.
			CollectionView.CustomSort = null;
		}

		private void UpdateUIText()
		{
			tbSearch.WatermarkText = FENRATRA.LanguageService.Instance["StringSearch"] + "...";

			dataGrid.ColumnFromDisplayIndex(1).Header = FENRATRA.LanguageService.Instance["StringName2"];
			dataGrid.ColumnFromDisplayIndex(2).Header = FENRATRA.LanguageService.Instance["StringAddress"];
			dataGrid.ColumnFromDisplayIndex(3).Header = FENRATRA.LanguageService.Instance["StringDataType"];
			dataGrid.ColumnFromDisplayIndex(4).Header = FENRATRA.LanguageService.Instance["StringCurrentValue"];
			dataGrid.ColumnFromDisplayIndex(5).Header = FENRATRA.LanguageService.Instance["StringCurrentQuality"];
		}

		private void DataGrid_Loaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// A subscription starts when a row for a tag is created. The ContainsKey check stops a
		/// second subscription when a row with the same tag name loads again.
		/// </summary>
		private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			ITag tag = e.Row.Item as Tag;
			if (tag == null)
				return;

			if (!m_TagsInView.ContainsKey(tag.Name))
			{
				var subscriber = new LiveValueSubscriber(sym3Project.LiveValueService, tag);
				subscriber.Subscribe();
				m_TagsInView[tag.Name] = subscriber;
			}
		}

		private void DataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
		{
			ITag tag = e.Row.Item as Tag;
			if (tag == null)
				return;

			if (m_TagsInView.ContainsKey(tag.Name))
			{
				m_TagsInView[tag.Name].Unsubscribe();
				m_TagsInView.Remove(tag.Name);
			}
		}

		/// <summary>
		/// Ends every remaining subscription when the grid is unloaded, then empties the map so
		/// later row loads start fresh.
		/// </summary>
		private void DataGrid_Unloaded(object sender, RoutedEventArgs e)
		{
			foreach (var subscriber in m_TagsInView.Values)
			{
				subscriber.Unsubscribe();
			}

			m_TagsInView.Clear();
		}

		/// <summary>
		/// Flips ShowTagInGrid on each secondary bit-word tag of the clicked row's tag, then
		/// refreshes the view through UpdateUI.
		/// </summary>
		private void ExpandRowDetailsButton_Click(object sender, RoutedEventArgs e)
		{
			var secondaryTags = (((Button)e.Source).BindingGroup.Owner as DataGridRow).Item as Tag;

			foreach (var tag in secondaryTags.SecondaryBitWordTags)
			{
				tag.ShowTagInGrid = !tag.ShowTagInGrid;
			}
			UpdateUI();
		}

		public override FENRATRA.IBaseManagerCollection Manager
		{
			get
			{
				if (OperatorProject == null)
					return null;

				return OperatorProject.Tags;
			}
		}

		protected override ItemsControl ItemsControl
		{
			get { return (ItemsControl)dataGrid; }
		}

		protected override IComparer CreateComparer(DataGridColumn column)
		{
			return new FENRATRA.Talnedor.UI.WPF.TagComparer(column);
		}
	}
}
