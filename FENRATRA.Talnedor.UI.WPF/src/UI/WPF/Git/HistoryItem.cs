/*
 * Holds one history entry for WPF binding: a raw id byte array that is rendered as a hex string,
 * the committer data, the time and the message, and localized label strings read from
 * LanguageService on each get. Only SelectedForCompare raises PropertyChanged, so bound views are
 * not refreshed if any other property changes after binding.
 */
using FENRATRA.Talnedor.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FENRATRA.Talnedor.UI.WPF.Git
{
    public class HistoryItem : INotifyPropertyChanged
    {
        private bool _selectedForCompare;

        public byte[] RawId { get; private set; }
        public string Sha
        {
            get
            {
                if (RawId != null)
                {
                    // BitConverter gives uppercase pairs joined by dashes, such as "AB-01-FF";
                    // removing the dashes yields "AB01FF", which is two hex digits per byte.
                    return BitConverter.ToString(RawId).Replace("-", "");
                }

                // A null RawId yields an empty string instead of throwing.
                return "";
            }
        }
        public string CommitterName { get; set; }
        public string CommitterEMail { get; set; }
        public DateTimeOffset When { get; set; }
        public string Message { get; set; }
        public bool SelectedForCompare
        {
            get => _selectedForCompare;
            set
            {
                _selectedForCompare = value;
                // CallerMemberName fills in "SelectedForCompare" as the changed property name.
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gives the day, abbreviated month, four-digit year and 24-hour time; the month name
        /// follows the current culture.
        /// </summary>
        public string FriendlyDate => When.ToString("dd MMM yyyy HH:mm");
        /// <summary>
        /// Takes the first seven hex characters, so Sha must have at least seven characters; the
        /// empty string from a null RawId makes Substring throw.
        /// </summary>
        public string ShortSha => Sha.Substring(0, 7);
        public string SaveAsTitle => LanguageService.Instance.Get("StringSaveProjectas");
        public string SaveAsToolTip => LanguageService.Instance.Get("StringSaveGitProjectAsTooltip");
        public string SelectForCompareTitle => LanguageService.Instance.Get("StringSelectForCompare");
        public string SelectForCompareToolTip => LanguageService.Instance.Get("StringSelectForCompareTip");
        public string DeselectForCompareTitle => LanguageService.Instance.Get("StringDeselectForCompare");
        public string DeselectForCompareToolTip => LanguageService.Instance.Get("StringDeselectForCompareTip");
        public string CompareTitle => LanguageService.Instance.Get("StringCompare");
        public string CompareToolTip => LanguageService.Instance.Get("StringCompareToolTip");

        public HistoryItem(byte[] rawId)
        {
            RawId = rawId;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
