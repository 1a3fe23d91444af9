/*
 * Drives a wizard that activates or deactivates the product licence, either over the internet or
 * by exchanging codes offline. When the form is shown, RefreshLicenceStatus caches the licence
 * state from ToolProductActivation in fields. SetupControls then picks the starting screen from
 * that status, and EnableControls shows the panel and button captions for the current
 * m_eScreenMode. The Next and Back handlers move m_eScreenMode between enum values and call
 * EnableControls again. On the last step, Next dispatches on its own caption to ActivateLicence,
 * DeactivateLicence or Close, and the activation code and removal proof are kept in
 * application.Settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FENRATRA.SAF;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinToolTip;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Win32;

namespace FENRATRA.UI.Forms
{
    public partial class FormActivation : Form
    {
        /// <summary>
        /// Screen state of the wizard. amActivate and amDeactivate are the method-choice screens on
        /// methodPanel. The Internet and Offline values are the code-entry screens on
        /// activatePanel. The "-ing" values are the progress and result screens on progressPanel,
        /// and amActivationInfo is the diagnostic text on infoPanel.
        /// </summary>
        private enum eActivationMode
        {
            amActivate,
            amActivateInternet,
            amActivating,
            amActivateOffline,
            amActivatingOffline,
            amDeactivate,
            amDeactivateInternet,
            amDeactivating,
            amDeactivateOffline,
            amDeactivatingOffline,
            amActivationInfo,
        }

        /// <summary>
        /// May be null; the settings helpers then load "" and save nothing, and CheckModuleFlags
        /// falls into its catch and reports false.
        /// </summary>
        private IApplication application;

        private const string cLicenceKeyPath = @"HKEY_LOCAL_MACHINE\Software\Contoso Automation\VirtualPlant";
        /// <summary>
        /// Digit count that enables Next and limits typing in the activation code box;
        /// ValidateActivationCode and the internet deactivation check also accept 15 digits.
        /// </summary>
        private const int LicenseCodeLength = 18;

        /// <summary>
        /// Read by EnableControls and both button handlers to decide what is shown and what a click
        /// does; SetupControls, the Next and Back handlers, DeactivateLicence and
        /// StartActivationProgressDisplay write it.
        /// </summary>
        private eActivationMode m_eScreenMode;
        /// <summary>
        /// Compared with "Activated" and "No License." and searched for "expired" in SetupControls,
        /// so these exact spellings matter.
        /// </summary>
        private string m_sLicenceStatus = "";
        private string m_sLicenceMsg = "";
        /// <summary>
        /// Empty or "Unlimited Use" shows the licence message; "Uses" counts uses, and any other
        /// value is treated as a day count in SetupControls.
        /// </summary>
        private string m_sPeriodType = "";
        private int m_nLicencePeriod;
        /// <summary>
        /// Result of CheckModuleFlags; when false, an activated licence shows the
        /// invalid-module-flags text instead of the remaining period.
        /// </summary>
        private bool m_bModuleFlags;

        /// <summary>
        /// Raw installation ID; FormatInstallationID groups it for display, while CopyToClipBoard
        /// and DisplayActivationInfo use it unformatted.
        /// </summary>
        private string m_sInstallationID = "";
        private string m_sComputerID = "";
        private string m_sVersion = "";

        public FormActivation(IApplication application)
        {
            // The field is set before InitializeComponent, although nothing in InitializeComponent
            // reads it.
            this.application = application;
            InitializeComponent();
            // The code box stays read-only until SetupControls finds a status that is not
            // "Activated"; for an activated licence it only shows the saved code.
            textBoxActivationCode.ReadOnly = true;
        }

        private void FormActivation_Shown(object sender, EventArgs e)
        {
            // When other forms are already open, the form centres on its parent rather than
            // keeping the designer's CenterScreen position.
            if (Application.OpenForms.Count != 1)
            {
                CenterToParent();
            }

            // Order matters: SetupControls reads the fields this fills and sets m_eScreenMode,
            // which EnableControls then renders.
            RefreshLicenceStatus();
            SetupControls();
            EnableControls();

        }

        /// <summary>
        /// On a method screen, Next turns the radio choice into an entry mode. On the info screen
        /// it returns to the method screen. On entry and result screens it acts on its current
        /// caption.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (m_eScreenMode == eActivationMode.amActivate)
            {
                // Offline is chosen only when its radio button is checked; with neither button
                // checked, the internet path is taken.
                if (radioButtonInternet.Checked)
                    m_eScreenMode = eActivationMode.amActivateInternet;
                else if (radioButtonOffline.Checked)
                    m_eScreenMode = eActivationMode.amActivateOffline;
                else
                    m_eScreenMode = eActivationMode.amActivateInternet;
                EnableControls();
            }
            else if (m_eScreenMode == eActivationMode.amDeactivate)
            {
                if (radioButtonInternet.Checked)
                    m_eScreenMode = eActivationMode.amDeactivateInternet;
                else if (radioButtonOffline.Checked)
                    m_eScreenMode = eActivationMode.amDeactivateOffline;
                else
                    m_eScreenMode = eActivationMode.amDeactivateInternet;
                EnableControls();
            }
            else if (m_eScreenMode == eActivationMode.amActivationInfo)
            {
                // SetupControls recomputes the mode from the cached status without calling
                // RefreshLicenceStatus again, so the method screen shows the state read when the
                // form opened.
                SetupControls();
                EnableControls();
            }
            else
            {
                // Dispatch compares the caption with the resource strings, so every caption
                // assigned in EnableControls and DisplayActivationProgressResult must come from
                // these same resources for the click to do anything.
                if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_ACTIVATE)
                {
                    ActivateLicence();
                }
                else if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_DEACTIVATE)
                {
                    DeactivateLicence();
                }
                else if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_CLOSE)
                {
                    Close();
                }
                else if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_CANCEL)
                {
                    Close();
                }
                else if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_FINISH)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// From method and entry screens Back closes the form. From a progress screen it steps back
        /// to the matching entry screen. DisplayActivationProgressResult keeps the "-ing" mode, so
        /// Back on a failed result also lands here. amActivationInfo has no case, and Back is
        /// hidden there.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            switch (m_eScreenMode)
            {
                case eActivationMode.amActivate:
                case eActivationMode.amActivateInternet:
                case eActivationMode.amActivateOffline:
                case eActivationMode.amDeactivate:
                    Close();
                    break;
                case eActivationMode.amActivating:
                    // Returns to the internet entry screen and re-runs EnableControls below with
                    // that mode.
                    m_eScreenMode = eActivationMode.amActivateInternet;
                    break;
                case eActivationMode.amActivatingOffline:
                    // Offline activation goes back to the offline entry screen, where the unlock
                    // certificate typed earlier is still in its box.
                    m_eScreenMode = eActivationMode.amActivateOffline;
                    break;
                case eActivationMode.amDeactivateInternet:
                case eActivationMode.amDeactivateOffline:
                    Close();
                    break;
                case eActivationMode.amDeactivating:
                    m_eScreenMode = eActivationMode.amDeactivateInternet;
                    break;
                case eActivationMode.amDeactivatingOffline:
                    m_eScreenMode = eActivationMode.amDeactivateOffline;
                    break;
            }
            EnableControls();
        }

        /// <summary>
        /// On the method screens this button shows diagnostic info; on entry and result screens
        /// EnableControls gives it the copy caption instead.
        /// </summary>
        private void buttonInfoClip_Click(object sender, EventArgs e)
        {
            if ((m_eScreenMode == eActivationMode.amActivate) ||
                (m_eScreenMode == eActivationMode.amDeactivate))
            {
                DisplayActivationInfo();
            }
            else
            {
                CopyToClipBoard();
            }
        }

        private void buttonActivationCodePaste_Click(object sender, EventArgs e)
        {
            // Delimiters are stripped before the text is assigned, and the assignment raises
            // TextChanged, which checks the digits and enables Next.
            if (Clipboard.ContainsText())
            {
                try
                {
                    // MaxLength limits only typing, not text set in code, so a pasted value longer
                    // than 18 digits still reaches the length message in the TextChanged handler.
                    textBoxActivationCode.Text = RemoveDelimiters(Clipboard.GetText(TextDataFormat.UnicodeText));
                }
                catch (ArgumentOutOfRangeException)
                { }
            }
        }

        /// <summary>
        /// One button does two jobs: it pastes while Next reads Activate, and otherwise copies the
        /// unlock box. EnableControls switches its image between index 2 and index 0 to match.
        /// </summary>
        private void buttonUnlockCodePaste_Click(object sender, EventArgs e)
        {
            if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_ACTIVATE)
            {
                if (Clipboard.ContainsText())
                    textBoxUnlockCode.Text = Clipboard.GetText(TextDataFormat.UnicodeText);
            }
            else
            {
                if (!string.IsNullOrEmpty(textBoxUnlockCode.Text))
                    Clipboard.SetText(textBoxUnlockCode.Text);
            }
        }

        /// <summary>
        /// The box holds the grouped form from FormatInstallationID, so the dashes are copied too.
        /// </summary>
        private void buttonInstallIDCopy_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxInstallationID.Text))
                Clipboard.SetText(textBoxInstallationID.Text);
        }

        /// <summary>
        /// Purely visual timing: with the designer's 500 ms interval, Step 1 and Maximum 60, the
        /// bar fills in about 30 seconds and the timer then stops, whatever the licence call is
        /// doing.
        /// </summary>
        private void timerProgress_Tick(object sender, EventArgs e)
        {
            progressBar.PerformStep();
            if (progressBar.Value >= progressBar.Maximum)
                timerProgress.Enabled = false;
        }

        /// <summary>
        /// Also called directly from EnableControls, with this form as sender, to set Next's
        /// enabled state for the current code.
        /// </summary>
        private void textBoxActivationCode_TextChanged(object sender, EventArgs e)
        {
            if (textBoxActivationCode.Text.Length > 0)
            {
                // Clearing the text raises TextChanged again with an empty string, which skips the
                // checks and disables Next.
                if (!IsNumeric(textBoxActivationCode.Text))
                {
                    TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_ACTIVATION_CODE_NUMBERS_ONLY");
                    textBoxActivationCode.Text = "";
                }

                if (textBoxActivationCode.Text.Length > LicenseCodeLength)
                {
                    TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_UNLOCK_INVALID_NUMBER_OF_DIGITS");
                }
            }

            // Only exactly 18 characters enable Next. For example, 17 digits leave it disabled and
            // 18 digits enable it; a 15-digit code cannot be submitted from this box even though
            // ValidateActivationCode accepts it.
            buttonNext.Enabled = textBoxActivationCode.Text.Length == LicenseCodeLength;

        }

        /// <summary>
        /// Creates a fresh ToolProductActivation and copies its properties into the form's fields
        /// for the other methods to use.
        /// </summary>
        private void RefreshLicenceStatus()
        {
            string sprotID;

            try
            {
                ToolProductActivation prot = new ToolProductActivation();
                // Version and IDs are read before Audit_Licence, so if the audit throws, these
                // values are kept while the status falls back to "No License.".
                m_sVersion = prot.Version;
                m_sInstallationID = prot.InstallationID;
                m_sComputerID = prot.ComputerID;
                // The ID returned through the out parameter is not used here.
                prot.Audit_Licence(out sprotID);

                m_sLicenceStatus = prot.LicenceStatus;
                m_sLicenceMsg = prot.LicenceMsg;
                m_sPeriodType = prot.PeriodType;
                m_nLicencePeriod = prot.LicencePeriod;

                // Runs only when the audit succeeded, so m_bModuleFlags keeps its previous value,
                // false on first use, after an ApplicationException.
                m_bModuleFlags = CheckModuleFlags(prot);
            }
            catch (ApplicationException ex)
            {
                m_sLicenceStatus = "No License.";
                m_sLicenceMsg = ex.Message;
            }
        }

        /// <summary>
        /// Sets m_eScreenMode and the status text from the cached licence fields; it always
        /// overwrites the mode, so calling it resets the wizard to a method screen.
        /// </summary>
        private void SetupControls()
        {
            if (m_sLicenceStatus == "Activated")
            {
                m_eScreenMode = eActivationMode.amDeactivate;
                // Setting Text raises TextChanged, so the saved code is checked for digits and
                // Next is updated before EnableControls runs.
                textBoxActivationCode.Text = LoadLicence();
            }
            else
            {
                m_eScreenMode = eActivationMode.amActivate;
            }

            if (m_sLicenceStatus == "Activated")
            {
                progressBarTrial.Visible = false;
                if (m_bModuleFlags)
                {
                    if (string.IsNullOrEmpty(m_sPeriodType))
                    {
                        labelActivationStatus.Text = m_sLicenceMsg;
                    }
                    else if (m_sPeriodType == "Unlimited Use")
                    {
                        labelActivationStatus.Text = m_sLicenceMsg;
                    }
                    else
                    {
                        // Worked example: PeriodType "Days" with period 1 gives "Days left: 1
                        // day", period 3 gives "Days left: 3 days", and "Uses" with 5 gives "Uses
                        // left: 5" with no unit.
                        string info = m_sPeriodType + " left: " + m_nLicencePeriod.ToString();
                        if (m_sPeriodType != "Uses")
                        {
                            if (m_nLicencePeriod > 1)
                                info += " days";
                            else
                                info += " day";
                        }
                        labelActivationStatus.Text = info;
                    }
                }
                else
                    labelActivationStatus.Text = Resources.ActivationResources.StringActivation_INVALID_MODULE_FLAGS;

            }

            else
            {
                // These four branches differ only in the status text; together they cover every
                // status other than "Activated", because once the second test fails the message is
                // non-empty and the last test must match. Every such status therefore makes the
                // code box editable.
                if (m_sLicenceStatus.Contains("expired"))
                {
                    //invalid trial
                    labelActivationStatus.Text = m_sPeriodType + " period expired";
                    progressBarTrial.Visible = false;
                    textBoxActivationCode.ReadOnly = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_TRIAL_ACTIVATE_DESCRIPTION;
                }
                else if ((m_sLicenceStatus == "No License.") || string.IsNullOrEmpty(m_sLicenceMsg))
                {
                    //No License
                    labelActivationStatus.Text = "No License.";
                    progressBarTrial.Visible = false;
                    textBoxActivationCode.ReadOnly = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_TRIAL_ACTIVATE_DESCRIPTION;
                }

                else if (m_sLicenceMsg == "License was returned to the server.")
                {
                    labelActivationStatus.Text = "No License.";
                    progressBarTrial.Visible = false;
                    textBoxActivationCode.ReadOnly = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_TRIAL_ACTIVATE_DESCRIPTION;
                }
                else if (!string.IsNullOrEmpty(m_sLicenceMsg))
                {
                    labelActivationStatus.Text = m_sLicenceMsg;
                    progressBarTrial.Visible = false;
                    textBoxActivationCode.ReadOnly = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_TRIAL_ACTIVATE_DESCRIPTION;
                }

            }

        }

        /// <summary>
        /// Renders the current m_eScreenMode: each case sets captions and brings one panel to the
        /// front, and the shared block after the switch makes each text box and its paste or copy
        /// button follow its label's visibility.
        /// </summary>
        private void EnableControls()
        {
            switch (m_eScreenMode)
            {
                case eActivationMode.amActivate:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    buttonNext.Enabled = true;
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_NEXT;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CLOSE;
                    radioButtonInternet.Text = Resources.ActivationResources.StringActivation_RADIOBUTTON_ACTIVATE_INTERNET;
                    radioButtonOffline.Text = Resources.ActivationResources.StringActivation_RADIOBUTTON_ACTIVATE_OFFLINE;
                    labelUnlockCode.Text = Resources.ActivationResources.StringActivation_LABEL_UNLOCK;
                    buttonInfoClip.Text = Resources.ActivationResources.StringActivation_ACTIVATION_INFO;
                    buttonInfoClip.Visible = true;

                    // Index 2 is the paste image, matching the paste behaviour of
                    // buttonUnlockCodePaste on activation screens.
                    buttonUnlockCodePaste.ImageIndex = 2;
                    textBoxUnlockCode.Clear();

                    methodPanel.BringToFront();
                    break;

                case eActivationMode.amActivateInternet:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_ACTIVATE;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CANCEL;
                    // Re-evaluates the current code so Next becomes enabled only for an 18-digit
                    // code, after the method screen had force-enabled it.
                    textBoxActivationCode_TextChanged(this, System.EventArgs.Empty);
                    labelActivationCode.Visible = true;
                    labelUnlockCode.Visible = false;
                    labelInstallationID.Visible = false;
                    buttonInfoClip.Visible = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_ACTIVATE_INTERNET_DESCRIPTION;
                    activatePanel.BringToFront();
                    break;

                case eActivationMode.amActivating:
                case eActivationMode.amActivatingOffline:
                    // The "-ing" modes reach here from Back or Next;
                    // StartActivationProgressDisplay resets the bar, starts the timer and shows
                    // progressPanel.
                    StartActivationProgressDisplay(m_eScreenMode);
                    break;

                case eActivationMode.amActivateOffline:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_ACTIVATE;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CANCEL;
                    textBoxActivationCode_TextChanged(this, System.EventArgs.Empty);
                    labelActivationCode.Visible = true;
                    labelUnlockCode.Visible = true;
                    labelInstallationID.Visible = true;
                    buttonInfoClip.Text = Resources.ActivationResources.StringActivation_COPY_TO_CLIPBOARD;
                    buttonInfoClip.Visible = true;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_ACTIVATE_OFFLINE_DESCRIPTION;
                    activatePanel.BringToFront();
                    break;

                case eActivationMode.amDeactivate:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    buttonNext.Enabled = true;
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_DEACTIVATE;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CLOSE;
                    radioButtonInternet.Text = Resources.ActivationResources.StringActivation_RADIOBUTTON_DEACTIVATE_INTERNET;
                    radioButtonOffline.Text = Resources.ActivationResources.StringActivation_RADIOBUTTON_DEACTIVATE_OFFLINE;
                    labelUnlockCode.Text = Resources.ActivationResources.StringActivation_LABEL_DEACTIVATION_CERTIFICATE;
                    buttonInfoClip.Text = Resources.ActivationResources.StringActivation_ACTIVATION_INFO;
                    buttonInfoClip.Visible = true;

                    textBoxUnlockCode.Clear();
                    // The deactivation certificate is produced by the program, not typed, so the
                    // box is read-only here.
                    textBoxUnlockCode.ReadOnly = true;

                    methodPanel.BringToFront();
                    break;

                case eActivationMode.amDeactivateInternet:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    textBoxActivationCode_TextChanged(this, System.EventArgs.Empty);
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_DEACTIVATE;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CANCEL;
                    labelActivationCode.Visible = true;
                    labelUnlockCode.Visible = false;
                    labelInstallationID.Visible = false;
                    buttonInfoClip.Visible = false;
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_DEACTIVATE_INTERNET_DESCRIPTION;
                    buttonInfoClip.Text = Resources.ActivationResources.StringActivation_COPY_TO_CLIPBOARD;
                    activatePanel.BringToFront();
                    break;

                case eActivationMode.amDeactivating:
                    StartActivationProgressDisplay(m_eScreenMode);
                    break;

                case eActivationMode.amDeactivateOffline:
                    buttonBack.Visible = true;
                    buttonNext.Visible = true;
                    textBoxActivationCode_TextChanged(this, System.EventArgs.Empty);
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_DEACTIVATE;
                    buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_CANCEL;
                    labelActivationCode.Visible = true;
                    labelUnlockCode.Visible = true;
                    labelInstallationID.Visible = true;
                    // Shows the removal proof saved by an earlier offline deactivation, and index
                    // 0 turns the unlock button into a copy button for it.
                    textBoxUnlockCode.Text = LoadRemovalProof();
                    textBoxDescription.Clear();
                    textBoxDescription.Text = Resources.ActivationResources.StringActivation_DEACTIVATE_OFFLINE_DESCRIPTION;
                    buttonInfoClip.Text = Resources.ActivationResources.StringActivation_COPY_TO_CLIPBOARD;
                    buttonUnlockCodePaste.ImageIndex = 0;
                    activatePanel.BringToFront();
                    break;

                case eActivationMode.amActivationInfo:
                    // Back is hidden because buttonBack_Click has no case for the info mode; Next
                    // returns to the method screen.
                    buttonBack.Visible = false;
                    buttonNext.Visible = true;
                    buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_NEXT;
                    buttonInfoClip.Visible = false;
                    infoPanel.BringToFront();
                    break;

                default:
                    break;
            }

            // Label visibility is only set on entry screens, and the inputs follow it; on other
            // screens their panel is simply behind the front one.
            textBoxActivationCode.Visible = labelActivationCode.Visible;
            buttonActivationCodePaste.Visible = labelActivationCode.Visible;
            textBoxUnlockCode.Visible = labelUnlockCode.Visible;
            buttonUnlockCodePaste.Visible = labelUnlockCode.Visible;
            // Reformatted on every call, so the box always shows the grouped form of the cached
            // ID.
            textBoxInstallationID.Text = FormatInstallationID(m_sInstallationID);
            textBoxInstallationID.Visible = labelInstallationID.Visible;
            buttonInstallIDCopy.Visible = labelInstallationID.Visible;

            // The status label's tooltip always carries the full licence message, which may be
            // longer than the label shows.
            ultraToolTipManager1.GetUltraToolTip(labelActivationStatus).ToolTipText = m_sLicenceMsg;
        }

        /// <summary>
        /// Only a 12-digit string is grouped, for example "123456789012" becomes "1234-5678-9012";
        /// null, other lengths and non-digits come back unchanged.
        /// </summary>
        private string FormatInstallationID(string sID)
        {
            if (((sID != null) && (sID.Length == 12)) && IsNumeric(sID))
                return sID.Substring(0, 4) + "-" + sID.Substring(4, 4) + "-" + sID.Substring(8, 4);

            return (sID);
        }

        /// <summary>
        /// Null and empty return false, so callers treat an empty code as invalid; Char.IsDigit
        /// also accepts decimal digits from other Unicode scripts.
        /// </summary>
        private bool IsNumeric(string s)
        {
            if (s == null)
            { return (false); }
            if (s.Length == 0)
            { return (false); }

            foreach (char c in s)
            {
                if (!Char.IsDigit(c))
                { return (false); }
            }

            return (true);
        }

        /// <summary>
        /// Strips '-', '/' and spaces, so "1234-5678 9012" becomes "123456789012"; other characters
        /// stay and are left for IsNumeric to reject.
        /// </summary>
        private string RemoveDelimiters(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s);

            // Walking from the end means a removal shifts only characters already visited, so no
            // character is skipped.
            int i = sb.Length;

            while (i > 0)
            {
                i--;
                if ((sb[i] == '-') || (sb[i] == '/') || (sb[i] == ' '))
                {
                    sb.Remove(i, 1);
                }
            }

            return (sb.ToString());
        }

        private string FormatLicenceCode(string sCode)
        {
            if (IsNumeric(sCode))
            {
                switch (sCode.Length)
                {
                    case 15:
                        return (sCode.Substring(0, 5) + "-" + sCode.Substring(5, 5) + "-" + sCode.Substring(10, 5));
                    case LicenseCodeLength:
                        return (sCode.Substring(0, 6) + "-" + sCode.Substring(6, 6) + "-" + sCode.Substring(12, 6));
                }
            }

            return (sCode);
        }

        /// <summary>
        /// Returns "" when there is no application or no stored value, so callers never get null.
        /// </summary>
        private string LoadLicence()
        {
            if (application == null)
                return "";

            string sLicenceCode = (string)application.Settings.LoadValue("ActivationCode", typeof(string));
            if (sLicenceCode == null)
                sLicenceCode = "";

            return sLicenceCode;
        }

        private void SaveLicence(string sLicence)
        {
            if (application == null)
                return;

            // Settings.Save runs only when SaveValue reports success.
            if (application.Settings.SaveValue("ActivationCode", sLicence))
            {
                application.Settings.Save();
            }
        }

        private string LoadRemovalProof()
        {
            if (application == null)
                return "";

            // Unlike LoadLicence, this calls LoadValue without a type argument and casts the
            // result to string.
            string proofCode = (string)application.Settings.LoadValue("RemovalProofCode");
            if (proofCode == null)
                proofCode = "";

            return proofCode;
        }

        private void SaveRemovalProof(string sRemoval)
        {
            if (application == null)
                return;

            if (application.Settings.SaveValue("RemovalProofCode", sRemoval))
            {
                application.Settings.Save();
            }
        }

		/// <summary>
		/// Accepts any non-empty all-digit string with no length limit; an empty code gets the
		/// number-of-digits message and letters get the numbers-only message.
		/// </summary>
		private bool ValidateUnlockCode(string sUnlockCode)
		{
            bool bValid = false;

            if (string.IsNullOrEmpty(sUnlockCode))
            {
                TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_UNLOCK_INVALID_NUMBER_OF_DIGITS");
            }
            else if (!IsNumeric(sUnlockCode))
            {
                TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_UNLOCK_NUMBERS_ONLY");
            }
            else
            {
                bValid = true;
            }

            return bValid;
        }

        /// <summary>
        /// Accepts 15 or 18 digits. Length is checked first, so "12AB" reports the digit count
        /// rather than the non-digits. Callers pass RemoveDelimiters output, which is never null.
        /// </summary>
        private bool ValidateActivationCode(string sActivationCode)
        {
            bool bValid = false;

            if ((sActivationCode.Length != 15) && (sActivationCode.Length != LicenseCodeLength))
            {
                TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_ACTIVATION_CODE_INVALID_NUMBER_OF_DIGITS");
            }
            else if (!IsNumeric(sActivationCode))
            {
                TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_ACTIVATION_CODE_NUMBERS_ONLY");
            }
            else
            {
                bValid = true;
            }

            return bValid;
        }


        /// <summary>
        /// Sets the mode itself, so the activation and deactivation routines can call it directly
        /// and EnableControls can pass the current mode through.
        /// </summary>
        private void StartActivationProgressDisplay(eActivationMode newMode)
        {
            m_eScreenMode = newMode;

            if (newMode == eActivationMode.amActivating)
            {
                // Only amActivating gets the activating caption; every other mode passed in gets
                // the deactivating caption.
                labelProgress.Text = Resources.ActivationResources.StringActivation_ACTIVATING + Environment.NewLine + Resources.ActivationResources.StringActivation_PLEASE_WAIT;
            }
            else
            {
                labelProgress.Text = Resources.ActivationResources.StringActivation_DEACTIVATING + Environment.NewLine + Resources.ActivationResources.StringActivation_PLEASE_WAIT;
            }
            progressBar.Value = 0;

            // All three buttons are hidden while the synchronous licence call runs;
            // DisplayActivationProgressResult brings Next back.
            buttonBack.Visible = false;
            buttonNext.Visible = false;
            buttonInfoClip.Visible = false;
            timerProgress.Enabled = true;
            progressPanel.BringToFront();
            // Pumps pending messages so the progress panel paints before the following licence
            // call blocks the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// The first argument picks the activation or deactivation wording and rc picks success or
        /// failure; any non-empty sResult is added on a second line.
        /// </summary>
        private void DisplayActivationProgressResult(bool bActivate, bool rc, string sResult)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("");
            timerProgress.Enabled = false;
            // The bar is hidden on the result screen.
            progressBar.Visible = false;
            if (bActivate)
            {
                if (rc)
                    sb.Append(Resources.ActivationResources.StringActivation_ACTIVATION_SUCCESSFUL);
                else
                    sb.Append(Resources.ActivationResources.StringActivation_ACTIVATION_UNSUCCESSFUL);
            }
            else
            {
                if (rc)
                    sb.Append(Resources.ActivationResources.StringActivation_DEACTIVATION_SUCCESSFUL);
                else
                    sb.Append(Resources.ActivationResources.StringActivation_DEACTIVATION_UNSUCCESSFUL);
            }

            if (!string.IsNullOrEmpty(sResult))
            {
                sb.Append(Environment.NewLine);
                sb.Append(sResult);
            }

            labelProgress.Text = sb.ToString();
            // On success, Finish is shown and Back is hidden. On failure, Close and Back are
            // shown, and Back returns to the entry screen because the mode is still the "-ing"
            // value.
            if (rc)
                buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_FINISH;
            else
                buttonNext.Text = Resources.ActivationResources.StringActivation_BUTTON_CLOSE;
            buttonBack.Text = Resources.ActivationResources.StringActivation_BUTTON_BACK;
            buttonBack.Visible = !rc;
            buttonNext.Visible = true;
            progressPanel.BringToFront();
        }

        /// <summary>
        /// The offline path runs Install_Licence with the unlock certificate and the internet path
        /// runs Internet_Activate with the activation code. A failed validation shows its error and
        /// then reports failure with an empty message.
        /// </summary>
        private void ActivateLicence()
        {
            string sActivationCode;
            string sUnlockCode;
            bool bResult = false;
            string message = "";

            sActivationCode = RemoveDelimiters(textBoxActivationCode.Text);
            sUnlockCode = RemoveDelimiters(textBoxUnlockCode.Text);

            // A non-empty unlock certificate forces the offline path even from the internet
            // screen; the unlock box is cleared only when the activate method screen is shown.
            if (!string.IsNullOrEmpty(sUnlockCode) ||
                (m_eScreenMode == eActivationMode.amActivateOffline))
            {
                StartActivationProgressDisplay(eActivationMode.amActivatingOffline);
                if (ValidateUnlockCode(sUnlockCode))
                {
                    try
                    {
                        ToolProductActivation prot = new ToolProductActivation();
                        // Exceptions of any type become the message shown under the failure text.
                        bResult = prot.Install_Licence(sUnlockCode);
                    }
                    catch (Exception ex)
                    {
                        message = ex.Message;
                    }
                }
            }
            else
            {
                StartActivationProgressDisplay(eActivationMode.amActivating);
                if (ValidateActivationCode(sActivationCode))
                {
                    try
                    {
                        ToolProductActivation prot = new ToolProductActivation();
                        bResult = prot.Internet_Activate(sActivationCode);
                    }
                    catch (Exception ex)
                    {
                        message = ex.Message;
                    }
                }
            }

            // The activation code is saved only on success, on both paths; on the offline path it
            // is whatever the code box held.
            if (bResult)
                SaveLicence(sActivationCode);

            DisplayActivationProgressResult(true, bResult, message);
        }

        /// <summary>
        /// Offline deactivation asks for confirmation, then exports or removes the licence to
        /// obtain a removal proof. Internet deactivation checks the code's length and digits, asks
        /// for confirmation, then calls Return_Licence. Declining either confirmation returns to
        /// the deactivate method screen.
        /// </summary>
        private void DeactivateLicence()
        {
            string sActivationCode;
            bool bResult = false;
            string message = "";

            sActivationCode = RemoveDelimiters(textBoxActivationCode.Text);

            if (m_eScreenMode == eActivationMode.amDeactivateOffline)
            {
                // Deactivation goes ahead only when the user confirms it (MessageResult.Yes).
                // Any other result goes back to the deactivate method screen.
                if (TextManager.Current.ShowMessageConfirmation(Resources.ActivationResources.ResourceManager, "StringActivation_DEACTIVATE_ARE_YOU_SURE") == MessageResult.Yes)
                {
                    try
                    {
                        StartActivationProgressDisplay(eActivationMode.amDeactivatingOffline);
                        ToolProductActivation prot = new ToolProductActivation();
                        // GetActivationMethod returning 3 or 1 selects ExportLicence with the
                        // activation code; any other value uses Remove_Licence. Both pass the
                        // proof back in message.
                        if ((prot.GetActivationMethod() == 3) ||
                            (prot.GetActivationMethod() == 1))
                        {
                            bResult = prot.ExportLicence(sActivationCode, out message);
                        }
                        else
                        {
                            message = "";
                            bResult = prot.Remove_Licence(ref message);
                        }

                        if (bResult)
                        {
                            // The proof is shown and saved raw; the prefix added to message below
                            // only affects the result text.
                            textBoxUnlockCode.Text = message;
                            SaveRemovalProof(message);
                            SaveLicence(sActivationCode);

                            message = "Proof of removal code: " + message;
                            buttonInfoClip.Visible = true;
                            buttonInfoClip.Text = Resources.ActivationResources.StringActivation_LABEL_DEACTIVATION_CERTIFICATE;

                        }
                    }
                    catch (Exception ex)
                    {
                        message = ex.Message;
                    }

                    DisplayActivationProgressResult(false, bResult, message);
                }
                else
                {
                    m_eScreenMode = eActivationMode.amDeactivate;
                    EnableControls();
                }
            }
            else
            {
                // The progress screen is shown before the code is checked, so the length and digit
                // messages appear over the progress panel.
                StartActivationProgressDisplay(eActivationMode.amDeactivating);
                if (sActivationCode.Length == 15 ||
                    sActivationCode.Length == LicenseCodeLength)
                {
                    if (IsNumeric(sActivationCode))
                    {
                        if (TextManager.Current.ShowMessageConfirmation(Resources.ActivationResources.ResourceManager, "StringActivation_DEACTIVATE_ARE_YOU_SURE") == MessageResult.Yes)
                        {
                            try
                            {
                                ToolProductActivation prot = new ToolProductActivation();
                                bResult = prot.Return_Licence(sActivationCode);
                            }
                            catch (Exception ex)
                            {
                                message = ex.Message;
                            }

                            DisplayActivationProgressResult(false, bResult, message);
                        }
                        else
                        {
                            m_eScreenMode = eActivationMode.amDeactivate;
                            EnableControls();
                        }
                    }
                    else
                    {
                        TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_ACTIVATION_CODE_NUMBERS_ONLY");
                    }
                }
                else
                {
                    TextManager.Current.ShowMessageError(Resources.ActivationResources.ResourceManager, "StringActivation_ACTIVATION_CODE_INVALID_NUMBER_OF_DIGITS");
                }
            }

        }

        /// <summary>
        /// Buttons are disabled while the text is built and placed on the clipboard, then enabled
        /// again.
        /// </summary>
        private void CopyToClipBoard()
        {
            buttonNext.Enabled = false;
            buttonBack.Enabled = false;
            buttonInfoClip.Enabled = false;

            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
            sb.Append(Application.ProductName + " " + Application.ProductVersion);
            sb.AppendLine();

            sb.Append("Activation code: ");
            if (!string.IsNullOrEmpty(textBoxActivationCode.Text))
            { sb.Append(textBoxActivationCode.Text); }
            sb.AppendLine();

            sb.Append("InstallationID: " + m_sInstallationID);
            sb.AppendLine();

            if (!string.IsNullOrEmpty(textBoxUnlockCode.Text))
            {
                // The certificate label follows Next's caption: Activate means an activation
                // certificate, and anything else is labelled a deactivation certificate.
                if (buttonNext.Text == Resources.ActivationResources.StringActivation_BUTTON_ACTIVATE)
                {
                    sb.Append("Activation certificate: ");
                    sb.Append(textBoxUnlockCode.Text);
                    sb.AppendLine();
                }
                else
                {
                    sb.Append("Deactivation certificate: ");
                    sb.Append(textBoxUnlockCode.Text);
                    sb.AppendLine();
                }
            }

            try
            {
                // Any clipboard failure is ignored, and the buttons are still enabled again below.
                Clipboard.SetText(sb.ToString());
            }
            catch
            {
            }

            buttonNext.Enabled = true;
            buttonBack.Enabled = true;
            buttonInfoClip.Enabled = true;
        }

        /// <summary>
        /// The mode is set and EnableControls run first, so the info panel is in front before its
        /// text is filled.
        /// </summary>
        private void DisplayActivationInfo()
        {
            m_eScreenMode = eActivationMode.amActivationInfo;
            EnableControls();

            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
            sb.AppendLine(Resources.ActivationResources.StringActivation_ACTIVATION_INFO_TEXT);
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("LicenceMsg\t");
            sb.AppendLine(m_sLicenceMsg);
            sb.AppendLine();
            sb.Append("LicenceStatus\t");
            sb.AppendLine(m_sLicenceStatus);
            sb.Append("PeriodType\t");
            sb.AppendLine(m_sPeriodType);
            sb.Append("LicencePeriod\t");
            sb.AppendLine(m_nLicencePeriod.ToString());
            sb.Append("InstallationID\t");
            sb.AppendLine(m_sInstallationID);
            sb.Append("ComputerID\t");
            sb.AppendLine(m_sComputerID);
            sb.Append("Version\t\t");
            sb.AppendLine(m_sVersion);

            try
            {
                ToolProductActivation prot = new ToolProductActivation();
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("Module Flags\t");
                // Queries flags 1 to 40 and puts a space before every eighth, so the line shows
                // five groups of eight values, for example "00000000 00000000 ...". An exception
                // stops the loop and keeps the groups already added.
                for (int i = 0; i < 40; i++)
                {
                    int nMFlag = prot.Check_Flags(i + 1);

                    if (((i % 8) == 0) && (i > 0))
                        sb.Append(" ");
                    sb.Append(nMFlag.ToString());

                }
            }
            catch
            { }

            richTextBoxInfo.Text = sb.ToString();
        }

        /// <summary>
        /// Chooses the flag test by a case-insensitive match of application.ProductName against
        /// three product names; any other name, or any exception, gives false.
        /// </summary>
        private bool CheckModuleFlags(ToolProductActivation prot)
        {
            try
            {
                long lMFlag;
                if (String.Compare(application.ProductName, "Talnedor Designer", true) == 0)
                {
                    lMFlag = 0x0001;
                    // For the first product name, flag 0x0001 must return exactly 1.
                    return prot.Check_Flags(lMFlag) == 1;
                }
                else if (String.Compare(application.ProductName, "Talnedor Integrator", true) == 0)
                {
                    lMFlag = 0x0001;
                    // For the second product name, only a 0 from flag 0x0001 fails here; flag
                    // 0x0002 must then return 1.
                    if (prot.Check_Flags(lMFlag) == 0)
                        return false;

                    lMFlag = 0x0002;
                    return prot.Check_Flags(lMFlag) == 1;
                }
                else if (String.Compare(application.ProductName, "Talnedor Operator", true) == 0)
                {
                    lMFlag = 0x0028;
                    // For the third product name, either flag 0x0028 or flag 0x0014 returning 1 is
                    // enough.
                    if (prot.Check_Flags(lMFlag) == 1)
                        return true;

                    lMFlag = 0x0014;
                    return prot.Check_Flags(lMFlag) == 1;
                }

                return false;

            }
            catch
            {
                return false;
            }

        }
    }
}
