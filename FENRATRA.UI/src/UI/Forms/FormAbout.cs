/*
 * Displays a borderless about box whose labels come from the calling assembly's attributes and
 * from the application object, then reports a license state beneath them. After the form is shown,
 * and again after the activation dialog closes, CheckV10Authorization asks the licensing wrapper
 * singleton to audit the license and, for three known product names, to check one module flag. The
 * result is a two-string notice: label text and tooltip text. CheckAuthorization is a longer path
 * that loads a native library at run time, calls its exports through delegates, and maps their
 * numeric codes to the same notice shape, using CheckModuleFlags for per-product module checks.
 * Clicking the background panel, any label or the close button closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using FENRATRA.SAF;

namespace FENRATRA.UI.Forms
{
	/// <summary>
	/// Borderless about box. The license label is filled only once the form is on screen, so the
	/// native checks never delay the window from appearing.
	/// </summary>
	public class FormAbout : System.Windows.Forms.Form
	{
		private Infragistics.Win.Misc.UltraLabel labelCompanyName;
        private System.Reflection.Assembly m_callingAssembly;
		private Infragistics.Win.Misc.UltraLabel labelCopyright;
		private Infragistics.Win.Misc.UltraLabel labelVersion;
		private Infragistics.Win.Misc.UltraLabel labelProductName;
        /// <summary>
        /// Signature used to call the library's CheckFlags export. The module number is passed by
        /// reference and the int result is compared with 1 or 0 by CheckModuleFlags.
        /// </summary>
        public delegate int DelegCheckFlags(ref long parmModuleNumber);
        /// <summary>
        /// Signature for the CheckLicense export. CheckAuthorization passes a random number in and
        /// afterwards reads the same variable as a license-type code.
        /// </summary>
        private delegate int DelegCheckLicense(ref long parmRandomNumber);
        /// <summary>
        /// Signature for the ValidateDLL export. All three arguments are passed by reference as
        /// 64-bit values.
        /// </summary>
        private delegate int DelegValidateDLL(ref long parmCustomerNumber, ref long parmProductNumber, ref long parmValue);
        /// <summary>
        /// The Win32 loader functions let the library be loaded by name at run time. If it is
        /// missing, this is reported as a notice instead of failing when the form loads.
        /// </summary>
        [DllImport("kernel32")]
        private static extern IntPtr LoadLibrary(string lpLibFileName);
        [DllImport("kernel32")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr hLibModule);
        /// <summary>
        /// Supplies the product and company names shown on the form. Its product name also selects
        /// which module checks apply in both authorization paths.
        /// </summary>
        private IApplication application;

        /// <summary>
        /// Status codes that CheckAuthorization compares against the adjusted result of
        /// CheckLicense. Success is CPROT_PRODUCT_AUTHORIZED (10000), and failures are negative,
        /// with gaps in the numbering kept exactly as declared.
        /// </summary>
        const int CPROT_OK = 0;
        const int CPROT_PRODUCT_AUTHORIZED = 10000;
        const int CPROT_MISSING_PARM = -1;
        const int CPROT_BAD_PARM = -2;
        const int CPROT_BAD_UNLOCK_CODE = -3;
        const int CPROT_PRODUCT_NOT_AUTHORIZED = -4;
        const int CPROT_DEMO_EXPIRED = -5;
        const int CPROT_EVAL_USES_EXPIRED = -6;
        const int CPROT_LEASE_EXPIRED = -7;
        const int CPROT_USES_EXHAUSED = -8;

        const int CPROT_OPEN_DRIVE_FAILURE = -9;
        const int CPROT_CANNOT_FIND_HARD_DRIVE = -10;
        const int CPROT_SERVICE_INSTALL_FAILED = -11;
        const int CPROT_SERVICE_FAILURE = -12;
        const int CPROT_HARDDRIVE_READ_FAILURE = -13;
        const int CPROT_HARDDRIVE_WRITE_FAILURE = -14;
        const int CPROT_NO_ROOM_FOR_ENTRY = -15;
        const int CPROT_FIND_ENTRY_FAILURE = -16;
        const int CPROT_INTERNET_DLL_NOT_PRESENT = -17;
        const int CPROT_CANNOT_LOAD_INTERNET_DLL = -18;
        const int CPROT_ERROR_GETTING_UNLOCKING_CODE = -19;
        const int CPROT_INVALID_LICENSE_NUMBER = -20;
        const int CPROT_INVALID_INSTALLATION_ID = -21;
        const int CPROT_WRONG_LICENSE_NUMBER = -22;
        const int CPROT_LICENSE_NUMBER_ALREADY_USED = -23;
        const int CPROT_CANNOT_ACCESS_WEB_SITE = -24;
        const int CPROT_CONCURRENT_USERS_EXCEEDED = -25;
        const int CPROT_UNABLE_TO_READ_FROM_MEDIA = -26;
        const int CPROT_UNABLE_TO_WRITE_TO_MEDIA = -27;
        const int CPROT_INVALID_MEDIA_DATA = -28;
        const int CPROT_LICENSE_ALREADY_INSTALLED = -29;
        const int CPROT_UNKNOWN_ERROR = -30;
        const int CPROT_INAPPROPRIATE_FUNCTION_CALL = -31;
        const int CPROT_LICENSE_ALREADY_RETURNED = -32;
        const int CPROT_DLL_NOT_CUSTOMIZED = -33;
        const int CPROT_UNDEFINED_LICENSE_CONDITION = -34;
        const int CPROT_SUBTRACTION_AMOUNT_GREATER_THAN_USES = -35;
        const int CPROT_USER_IS_CHANGING_DATE = -36;
        const int CPROT_NO_DRIVE_PRESENT = -37;
        const int CPROT_NOT_INITIALIZED = -38;
        const int CPROT_DLLNT_MISSING = -39;
        const int CPROT_DLL9X_MISSING = -40;
        const int CPROT_ASTDLL_MISSING = -53;
        const int CPROT_ASTDLL_VERSION_NOT_CURRENT = -54;
        const int CPROT_WRITE_DOES_NOT_VERIFY = -55;
        const int CPROT_UNABLE_VERIFY_WRITE = -56;
        const int CPROT_FUNCTION_NOT_ALLOWED = -59;
        const int CPROT_SERVICE_MISSING = -63;
        const int CPROT_ERROR_GETTING_DISK_SPECIFICATRIONS = -64;
        const int CPROT_SERVICE_VERSION_NOT_CURRENT = -65;
        const int CPROT_CANNOT_CONNECT_TO_INTERNET = -68;
        const int CPROT_VMWARE_ENVIRONMENT = -71;
        const int CPROT_VPC_ENVIRONMENT = -72;
        const int CPROT_LICENSE_READ_FAILURE = -80;
        const int CPROT_LICENSE_WRITE_FAILURE = -81;

        /// <summary>
        /// License-type codes. They are compared against lRandomNumber after CheckLicense returns,
        /// never against the status value, so their overlap with the status constants (both groups
        /// contain 0) causes no ambiguity.
        /// </summary>
        const int CPROT_NEVER_AUTHORIZED = 0;
        const int CPROT_NOT_AUTHORIZED = 1;
        const int CPROT_UNLIMITED_USAGE = 2;
        const int CPROT_LEASE_PERIOD_LIMITED = 3;
        const int CPROT_AUTHORIZED_USES_LIMITED = 4;
        const int CPROT_DEMO_DAYS_LIMITED = 5;
        const int CPROT_DEMO_USES_LIMITED = 6;
        const int CPROT_DEMO_USES_DAYS_LIMITED = 7;
        const int CPROT_LIMITED_NETWORK_LICENSES = 8;
        const int CPROT_DEMO_DAYS_EXPIRED = 9;
        const int CPROT_DEMO_USES_EXPIRED = 10;
        const int CPROT_LEASE_PERIOD_EXPIRED = 11;
        const int CPROT_AUTHORIZED_USES_EXPIRED = 12;
        const int CPROT_LEASE_USES_LIMITED = 13;

        const string CPROT_RETURN_TRUE = "SUCCESS";
        const string CPROT_RETURN_FALSE = "FAIL";

        /// <summary>
        /// Label text used whenever the result is not licensed. The tooltip then carries the
        /// specific reason.
        /// </summary>
        const string cNoLicence = "Not Licensed";
        #region Auto Generated
        /// <summary>
        /// Container that owns the toolbar and tooltip managers, so Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private System.Windows.Forms.Panel FormAbout_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormAbout_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormAbout_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormAbout_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormAbout_Toolbars_Dock_Area_Bottom;
        private Infragistics.Win.Misc.UltraLabel labelLicense;
        private System.Windows.Forms.Panel panel1;
		#endregion

		/// <summary>
		/// The order matters. The assembly must be stored before the title is built from
		/// AssemblyTitle, and InitializeComponent must run before the label Text properties are
		/// assigned, because it creates the labels.
		/// </summary>
		public FormAbout(System.Reflection.Assembly asm, IApplication application)
		{
            this.application = application;
            this.m_callingAssembly = asm;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Builds the window text from a format pattern and the assembly title. For example, a
            // title of "App" gives "About App".
            this.Text = (ToolString.Format("About {0}", new object[] { this.AssemblyTitle }));
			this.labelProductName.Text = (application.ProductName);
			this.labelVersion.Text = (ToolString.Format("Version {0}", new object[] { this.AssemblyVersion }));
			this.labelCopyright.Text = (this.AssemblyCopyright);
			this.labelCompanyName.Text = (application.CompanyName);
		}

		/// <summary>
		/// The form has no border or title bar, so a click anywhere on the fill panel is one of the
		/// ways to dismiss it.
		/// </summary>
		private void FormAbout_Fill_Panel_Click(object sender, System.EventArgs e)
		{
			Close();
        }
        /// <summary>
        /// Runs the license check once the form is visible. The first string becomes the label text
        /// and the second becomes the label's tooltip, which is empty on several evaluation paths.
        /// </summary>
        private void FormAbout_Shown(object sender, System.EventArgs e)
        {
            bool isLicensed = false;
            string[] licenseNotice = null;
            licenseNotice = this.CheckV10Authorization(out isLicensed);
            this.labelLicense.Text = licenseNotice[0];
            this.ultraToolTipManager1.GetUltraToolTip(this.labelLicense).ToolTipText = licenseNotice[1];
        }
        #region Assembly Attribute Accessors
        /// <summary>
        /// Returns the title attribute when it exists and is non-empty. Otherwise it falls back to
        /// the assembly file name without its extension, so the window title is never left blank by
        /// this accessor.
        /// </summary>
        public string AssemblyTitle
		{
			get
			{
				// Passing false for inherit means only attributes declared on the assembly itself
				// are read.
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if(attributes.Length > 0)
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if(!string.IsNullOrEmpty(titleAttribute.Title))
					{
						return titleAttribute.Title;
					}
				}
                // CodeBase is a URI, but the last path segment is still split off. For example,
                // ".../bin/App.exe" yields "App".
                return System.IO.Path.GetFileNameWithoutExtension(this.m_callingAssembly.CodeBase);
			}
		}

		/// <summary>
		/// Version.ToString gives all four parts, so build and revision are shown even when they
		/// are zero.
		/// </summary>
		public string AssemblyVersion
		{
			get
			{
				return this.m_callingAssembly.GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Like the accessors below, this returns an empty string rather than null when the
		/// attribute is absent. Only the first attribute found is used.
		/// </summary>
		public string AssemblyConfiguration
		{
			get
			{
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyConfigurationAttribute)attributes[0]).Configuration;
			}
		}

		public string AssemblyProduct
		{
			get
			{
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		public string AssemblyCopyright
		{
			get
			{
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		public string AssemblyCompany
		{
			get
			{
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}


		/// <summary>
		/// Reads the COM Guid attribute value as written on the assembly, or an empty string when
		/// none is declared.
		/// </summary>
		public string AssemblyGUID
		{
			get
			{
				object[] attributes = this.m_callingAssembly.GetCustomAttributes(typeof(GuidAttribute), false);
				if(attributes.Length == 0)
				{
					return "";
				}
				return ((GuidAttribute)attributes[0]).Value;
			}
		}
        #endregion

        /// <summary>
        /// Builds the notice the form shows. First the wrapper audits the license and returns a
        /// message. If that succeeds and the product name matches one of three names
        /// (case-insensitive), a single module flag must also pass, otherwise the result is forced
        /// to unlicensed with a "&lt;name&gt; Not Licensed" message. The label gets the message
        /// when licensed, or the fixed "Not Licensed" text when not, and the tooltip always gets
        /// the message.
        /// </summary>
        private string[] CheckV10Authorization(out bool isLicensed)
        {
            string message;
            string [] licenseNotice = new string[2];
            // Uses the shared wrapper instance, so repeated calls (on Shown and after activation)
            // go through the same object.
            Bcsl46Wrapper fenratraLib = Bcsl46Wrapper.Instance;
            bool bLicensed = fenratraLib.Audit_License(out message);
            if (bLicensed)
            {
                // string.Compare with ignoreCase true returns 0 for a case-insensitive match.
                // Product names that match none of the three checks keep the audit result
                // unchanged.
                if (string.Compare(this.application.ProductName, "Talnedor Integrator", true) == 0)
                {
                    // Each product name is checked against its own module number: 1, 0 or 4 in
                    // these three blocks.
                    long lModuleNumber = 1;
                    if (!fenratraLib.Check_Flags(lModuleNumber))
                    {
                        bLicensed = false;
                        message = this.application.ProductName + " Not Licensed";
                    }
                }
                if (string.Compare(this.application.ProductName, "Talnedor Designer", true) == 0)
                {
                    long lModuleNumber = 0;
                    if (!fenratraLib.Check_Flags(lModuleNumber))
                    {
                        bLicensed = false;
                        message = this.application.ProductName + " Not Licensed";

                    }
                }
                if (string.Compare(this.application.ProductName, "Talnedor Operator", true) == 0)
                {
                    long lModuleNumber = 4;
                    if (!fenratraLib.Check_Flags(lModuleNumber))
                    {
                        bLicensed = false;
                        message = this.application.ProductName + " Not Licensed";
                    }
                }
            }

            // When unlicensed, the label shows the fixed text while the specific reason stays in
            // the tooltip via licenseNotice[1].
            if (bLicensed)
            {
                licenseNotice[0] = message;
            }
            else
            {
                licenseNotice[0] = cNoLicence;
            }
            licenseNotice[1] = message;
            isLicensed = bLicensed;
            return licenseNotice;
        }
        /// <summary>
        /// Older check that drives the native library directly. It validates the library with
        /// ValidateDLL, asks CheckLicense for a status plus a license type, removes a
        /// random-derived offset from the status, then walks a chain of cases. Each case sets the
        /// label text, the tooltip text, the activate button caption and possibly isLicensed before
        /// returning. Each failure path leaves isLicensed false.
        /// </summary>
        private string[] CheckAuthorization(out bool isLicensed)
        {
            long lRandomNumber = 0;
            int liValidPassword;
            int liLicenseStatus;
            string[] licenseNotice = new string[2];

            // Starts as false, so only the branches that explicitly set it report a license.
            isLicensed = false;

            // These fixed values are sent to the library and feed the offset calculation below.
            // With both customer and product numbers nonzero, the validation block always runs.
            long lCustomerNumber = 2341;
            long lProductNumber = 63591;
            long lValue = 146;
            long lModuleNumber = 575;

            // Modulus for the offset. (lRandomNumber × lModuleNumber) % delta lies in 0..259, so
            // the expected offset lies between lValue and lValue + 259.
            long delta = 260;

            // If license security code included, generate a random number because we are calling a function that is time sensitive and requires valid times between consecutive calls
            if (lValue != 0)
            {
                // Next(1, 500) yields 1..499. Example: with 3, the offset is 146 + (3×575 % 260) =
                // 146 + (1725 % 260) = 146 + 165 = 311.
                lRandomNumber = new Random((int)DateTime.Now.Ticks).Next(1, 500);
                liValidPassword = (int)(lValue + ((lRandomNumber * lModuleNumber) % delta));
            }
            else
            {
                lRandomNumber = 50;
                liValidPassword = 0;
            }

            // If all license variables are included, validate the DLL's authenticity prior to any other checks or license status
            if (lCustomerNumber != 0 && lProductNumber != 0)
            {
                // If license security code included, generate a random number because we are calling a function that is time sensitive and requires valid times between consecutive calls
                if (lValue != 0)
                {
                    // With the fixed nonzero numbers above, this block recomputes the random
                    // number and offset just before ValidateDLL, replacing the values set a few
                    // lines earlier.
                    lRandomNumber = new Random((int)DateTime.Now.Ticks).Next(1, 500);
                    liValidPassword = (int)(lValue + ((lRandomNumber * lModuleNumber) % delta));
                }
                else
                {
                    lRandomNumber = 50;
                    liValidPassword = 0;
                }

                #region V3.0 License Engine Code
                // Loaded by file name through the normal DLL search. A zero handle means it could
                // not be loaded, and the method returns before any export is touched.
                IntPtr dllHandle = LoadLibrary("bcsl36.dll");
                if (dllHandle == IntPtr.Zero)
                {
                    licenseNotice[0] = cNoLicence;
                    licenseNotice[1] = "Authorization component not found";
                    return licenseNotice;
                }
                try
                {
                    // GetProcAddress returns zero when the export is absent, and
                    // GetDelegateForFunctionPointer then throws. That exception lands in the
                    // general catch below, which turns its message into the tooltip.
                    liLicenseStatus = ((DelegValidateDLL)(Marshal.GetDelegateForFunctionPointer(GetProcAddress(dllHandle, "ValidateDLL"), typeof(DelegValidateDLL))))(ref lCustomerNumber, ref lProductNumber, ref lRandomNumber);
                }
                catch (DllNotFoundException)
                {
                    // Each early return frees the handle first, so the library's reference count
                    // is balanced on every path out of this block.
                    FreeLibrary(dllHandle);
                    activateButton.Text = "Activate";
                    licenseNotice[0] = cNoLicence;
                    licenseNotice[1] = "Authorization component not found";
                    return licenseNotice;
                }
                catch(Exception ex)
                {
                    FreeLibrary(dllHandle);
                    activateButton.Text = "Activate";
                    licenseNotice[0] = cNoLicence;
                    licenseNotice[1] = ex.Message;
                    return licenseNotice;
                }
                FreeLibrary(dllHandle);
                // The library's answer must equal the offset plus exactly 1. For example, a raw
                // result of 312 with an offset of 311 leaves 1 and passes, while any other
                // remainder is reported as "Invalid DLL".
                liLicenseStatus -= liValidPassword;
                if (liLicenseStatus != 1)
                {
                    activateButton.Text = "Activate";
                    licenseNotice[0] = cNoLicence;
                    licenseNotice[1] = "Invalid DLL";
                    return licenseNotice;
                }
                #endregion
            }
            #region License Checking Code

            // If license security code included, generate a random number because we are calling a function that is time sensitive and requires valid times between consecutive calls
            if (lValue != 0)
            {
                // Next(50, 500) yields 50..499 here, unlike the 1..499 range used before
                // ValidateDLL.
                lRandomNumber = new Random((int)DateTime.Now.Ticks).Next(50, 500);
                liValidPassword = (int)(lValue + ((lRandomNumber * lModuleNumber) % delta));
            }
            else
            {
                lRandomNumber = 50;
                liValidPassword = 0;
            }
            // The library is loaded again on its own for CheckLicense, with its own handle and its
            // own FreeLibrary calls.
            IntPtr modulehandle = LoadLibrary("bcsl36.dll");
            if (modulehandle == IntPtr.Zero)
            {
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Authorization component not found";
                return licenseNotice;
            }
            try
            {
                // lRandomNumber goes in by reference. After this call the code reads it as one of
                // the license-type constants (0..13), so the export writes the license type back
                // through that argument.
                liLicenseStatus = ((DelegCheckLicense)(Marshal.GetDelegateForFunctionPointer(GetProcAddress(modulehandle, "CheckLicense"), typeof(DelegCheckLicense))))(ref lRandomNumber);
            }
            catch (DllNotFoundException)
            {
                FreeLibrary(modulehandle);
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Authorization component not found";
                return licenseNotice;
            }
            catch (Exception ex)
            {
                FreeLibrary(modulehandle);
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = ex.Message;
                return licenseNotice;
            }
            // Removes the offset to recover the plain status. Example: a raw 10311 minus an offset
            // of 311 gives 10000, which is CPROT_PRODUCT_AUTHORIZED.
            if (liValidPassword != 0)
            {
                liLicenseStatus -= liValidPassword;
            }
            FreeLibrary(modulehandle);
            // These two missing-library statuses are tested before any success case, so their
            // specific tooltips take precedence.
            if (liLicenseStatus == CPROT_DLLNT_MISSING)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "DLL NT Missing";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_DLL9X_MISSING)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "DLL 9X Missing";
                return licenseNotice;
            }

            // For an authorized status, the license type selects the tooltip text, and the module
            // flags must still pass. If they fail, control falls through to the later cases and
            // finally reaches the "Module flags not valid" result.
            if (liLicenseStatus == (CPROT_PRODUCT_AUTHORIZED))
            {
                // These two types share one block. The inner if statements pick the tooltip, and
                // both set the button caption to "Deactivate".
                if (lRandomNumber == CPROT_UNLIMITED_USAGE || lRandomNumber == CPROT_LEASE_USES_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        activateButton.Text = "Deactivate";
                        licenseNotice[0] = "License Activated";
                        if (lRandomNumber == CPROT_UNLIMITED_USAGE)
                        {
                            licenseNotice[1] = "Product Authorized. Unlimited usage";
                        }
                        if (lRandomNumber == CPROT_LEASE_USES_LIMITED)
                        {
                            licenseNotice[1] = "Product Authorized. Lease. Uses limited";
                        }
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            if (liLicenseStatus == CPROT_PRODUCT_AUTHORIZED)
            {
                if (lRandomNumber == CPROT_LEASE_PERIOD_LIMITED || lRandomNumber == CPROT_AUTHORIZED_USES_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        activateButton.Text = "Deactivate";
                        licenseNotice[0] = "License Activated";
                        if (lRandomNumber == CPROT_LEASE_PERIOD_LIMITED)
                        {
                            licenseNotice[1] = "Product Authorized. Lease period limited";
                        }
                        if (lRandomNumber == CPROT_AUTHORIZED_USES_LIMITED)
                        {
                            licenseNotice[1] = "Product Authorized. Uses limited";
                        }
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            if (liLicenseStatus == CPROT_PRODUCT_AUTHORIZED)
            {
                if (lRandomNumber == CPROT_LIMITED_NETWORK_LICENSES)
                {
                    if (this.CheckModuleFlags())
                    {
                        activateButton.Text = "Deactivate";
                        licenseNotice[0] = "License Activated";
                        licenseNotice[1] = "Product Authorized. Limited network licenses";
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            // For evaluation types, a status from 0 to 100 is taken as a remaining count, one less
            // than the number displayed. Example: a status of 4 becomes 5 and shows "5 days left",
            // while a status of 0 becomes 1 and shows the last-day text.
            if (liLicenseStatus >= 0 && liLicenseStatus <= 100)
            {
                if (lRandomNumber == CPROT_DEMO_DAYS_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        liLicenseStatus = liLicenseStatus + 1;
                        if (liLicenseStatus == 1)
                        {
                            licenseNotice[0] = "Last day of Evaluation license";
                        }
                        else
                        {
                            licenseNotice[0] = "Evaluation license. " + liLicenseStatus.ToString() + " days left";
                        }
                        activateButton.Text = "Activate";
                        licenseNotice[1] = "";
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            // Same counting as the days case, but the text reports evaluations left rather than
            // days.
            if (liLicenseStatus >= 0 && liLicenseStatus <= 100)
            {
                if (lRandomNumber == CPROT_DEMO_USES_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        liLicenseStatus = liLicenseStatus + 1;
                        if (liLicenseStatus == 1)
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Last Evaluation of license";
                        }
                        else
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Evaluation License. " + liLicenseStatus.ToString() + " evaluations left";
                        }
                        licenseNotice[1] = "";
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            // This combined uses-and-days type is reported in days, with the same +1 adjustment.
            if (liLicenseStatus >= 0 && liLicenseStatus <= 100)
            {
                if (lRandomNumber == CPROT_DEMO_USES_DAYS_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        liLicenseStatus = liLicenseStatus + 1;
                        if (liLicenseStatus == 1)
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Last day of Evaluation license";
                        }
                        else
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Evaluation license. " + liLicenseStatus.ToString() + " days left";
                        }
                        licenseNotice[1] = "";
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            // A negative status with the combined evaluation type and valid module flags reports
            // the period as over, with either negative value. isLicensed is not set here, so it
            // stays false.
            if (liLicenseStatus < 0)
            {
                if (lRandomNumber == CPROT_DEMO_USES_DAYS_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {
                        if (liLicenseStatus == (CPROT_LEASE_EXPIRED))
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Evaluation licence period over";
                        }
                        else
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Evaluation licence period over";
                        }
                        licenseNotice[1] = "";
                        return licenseNotice;
                    }
                }
            }
            // Lease types use a narrower window, 0 to 48. Example: a status of 6 becomes 7 and
            // shows "7 days left", while a status of 0 shows the last-day text. An authorized
            // status of 10000 never enters here.
            if (liLicenseStatus >= 0 && liLicenseStatus <= 48)
            {
                if (lRandomNumber == CPROT_LEASE_PERIOD_LIMITED || lRandomNumber == CPROT_LEASE_USES_LIMITED)
                {
                    if (this.CheckModuleFlags())
                    {

                        liLicenseStatus = liLicenseStatus + 1;
                        if (liLicenseStatus == 1)
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Last day of your lease period";
                        }
                        else
                        {
                            activateButton.Text = "Activate";
                            licenseNotice[0] = "Lease Licence. " + liLicenseStatus.ToString() + " days left";
                        }
                        licenseNotice[1] = "";
                        isLicensed = true;
                        return licenseNotice;
                    }
                }
            }
            // Each of these expired or not-authorized cases needs both a matching status and a
            // matching license type. Otherwise the check falls through to the generic status
            // checks below.
            if (liLicenseStatus == CPROT_PRODUCT_NOT_AUTHORIZED && lRandomNumber == CPROT_NOT_AUTHORIZED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Not Authorized";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_DEMO_EXPIRED && lRandomNumber == CPROT_DEMO_DAYS_EXPIRED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Demo Days Expired";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_EVAL_USES_EXPIRED && lRandomNumber == CPROT_DEMO_USES_EXPIRED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Demo Uses Expired";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_LEASE_EXPIRED && lRandomNumber == CPROT_LEASE_PERIOD_EXPIRED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Lease Period Expired";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_USES_EXHAUSED && lRandomNumber == CPROT_AUTHORIZED_USES_EXPIRED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Authorized Uses Expired";
                return licenseNotice;
            }
            // From here on, each check maps a single negative status to its own tooltip text,
            // whatever the license type, each with the fixed not-licensed label.
            if (liLicenseStatus == CPROT_SERVICE_INSTALL_FAILED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Service Install Failed";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_SERVICE_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Service Failure";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_HARDDRIVE_READ_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Hard drive read failure";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_HARDDRIVE_WRITE_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Hard drive write failure";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_NO_ROOM_FOR_ENTRY)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "No room for entry";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_FIND_ENTRY_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Find entry failure";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_CONCURRENT_USERS_EXCEEDED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Concurrent users exceeded";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_UNABLE_TO_READ_FROM_MEDIA)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Unable to read from media";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_UNABLE_TO_WRITE_TO_MEDIA)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Unable to write to media";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_DLL_NOT_CUSTOMIZED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "DLL not customized";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_UNDEFINED_LICENSE_CONDITION)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Undefined license condition";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_USER_IS_CHANGING_DATE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "User is changing date";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_DLLNT_MISSING)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "DLL NT Missing";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_ASTDLL_MISSING)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "AST DLL Missing";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_ASTDLL_VERSION_NOT_CURRENT)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "AST DLL Version not current";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_WRITE_DOES_NOT_VERIFY)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Write does not verify";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_UNABLE_VERIFY_WRITE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Unable to verify write";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_SERVICE_MISSING)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "AST Service missing";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_ERROR_GETTING_DISK_SPECIFICATRIONS)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Error getting disk specifications";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_SERVICE_VERSION_NOT_CURRENT)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Service version not current";
                return licenseNotice;
            }

            // The library can report virtual-machine environments as a status of their own, and
            // these are shown as not licensed like any other failure.
            if (liLicenseStatus == CPROT_VMWARE_ENVIRONMENT)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "VMWare Environnment";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_VPC_ENVIRONMENT)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "VPC Environment";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_LICENSE_READ_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "License read failure";
                return licenseNotice;
            }
            if (liLicenseStatus == CPROT_LICENSE_WRITE_FAILURE)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "License write failure";
                return licenseNotice;
            }

            // Catches every status not matched above, including unlisted negative codes and
            // in-range values whose license type matched no earlier case.
            if (liLicenseStatus != CPROT_PRODUCT_AUTHORIZED)
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Product is NOT Authorized";
                return licenseNotice;
            }
            // Reached only with an authorized status whose type matched no branch above, or whose
            // earlier module-flag test failed.
            if (!CheckModuleFlags())
            {
                activateButton.Text = "Activate";
                licenseNotice[0] = cNoLicence;
                licenseNotice[1] = "Module flags not valid";
                return licenseNotice;
            }

            #endregion

            // Final fallback for an authorized status with passing flags but a license type that
            // none of the branches above handled. It is still shown as not licensed, with an empty
            // tooltip.
            activateButton.Text = "Activate";
            licenseNotice[0] = cNoLicence;
            licenseNotice[1] = "";
            return licenseNotice;
        }
        /// <summary>
        /// Returns true only when the library loads and the module numbers for the current product
        /// name report 1. An unknown product name, a load failure or any exception all give false.
        /// The handle is released in finally on every path after a successful load.
        /// </summary>
        private bool CheckModuleFlags()
        {
            long lModuleNumber;
            int liFlagStatus;

            IntPtr dllHandle = LoadLibrary("bcsl36.dll");
            if (dllHandle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                // A missing export makes this throw, and the bare catch below turns that into
                // false.
                DelegCheckFlags checkFlags = (DelegCheckFlags)(Marshal.GetDelegateForFunctionPointer(GetProcAddress(dllHandle, "CheckFlags"), typeof(DelegCheckFlags)));
                if (string.Compare(this.application.ProductName, "Talnedor Designer", true) == 0)
                {
                    // For this name, a single module must report exactly 1.
                    lModuleNumber = 1;
                    return checkFlags(ref lModuleNumber) == 1;
                }
                else if (string.Compare(this.application.ProductName, "Talnedor Integrator", true) == 0)
                {
                    lModuleNumber = 1;
                    // For this name, module 1 must be nonzero and module 2 must then be exactly 1.
                    // Both calls are needed, and a 0 from the first call stops before the second.
                    if (checkFlags(ref lModuleNumber) == 0)
                    {
                        return false;
                    }
                    lModuleNumber = 2;
                    return (checkFlags(ref lModuleNumber) == 1);
                }
                else if (string.Compare(this.application.ProductName, "Talnedor Operator", true) == 0)
                {
                    // For this name, either module 40 or module 20 reporting 1 is enough. Module
                    // 20 is asked only when 40 does not return 1.
                    lModuleNumber = 40;
                    liFlagStatus = checkFlags(ref lModuleNumber);
                    if (liFlagStatus == 1)
                    {
                        return true;
                    }
                    lModuleNumber = 20;
                    return (checkFlags(ref lModuleNumber) == 1);
                }
                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                FreeLibrary(dllHandle);
            }
        }

        #region Placeholders for events on label objects
        /// <summary>
        /// Because every label also closes the form, clicking anywhere on the visible text
        /// dismisses the about box.
        /// </summary>
        private void labelProductName_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void labelVersion_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void labelCopyright_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void labelCompanyName_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void label1_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Provides the license label's tooltip. FormAbout_Shown and activateButton_Click write the
        /// second notice string into it.
        /// </summary>
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private Infragistics.Win.Misc.UltraLabel label1;
        /// <summary>
        /// Starts hidden in InitializeComponent. Its caption is switched between "Activate" and
        /// "Deactivate" by CheckAuthorization, and clicking it opens the activation dialog.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton activateButton;
        /// <summary>
        /// Starts hidden in InitializeComponent. A click closes the form.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton buttonClose;
		
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the control tree: one panel fills the form with a stretched background image and
        /// holds the labels, buttons and a thin white divider, and toolbar dock areas sit on the
        /// four edges. The form has no border, icon or taskbar entry and opens centred on screen.
        /// It also wires each label and panel click to Close and the Shown event to the license
        /// check.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FormAbout_Fill_Panel = new System.Windows.Forms.Panel();
            this.activateButton = new Infragistics.Win.Misc.UltraButton();
            this.buttonClose = new Infragistics.Win.Misc.UltraButton();
            this.label1 = new Infragistics.Win.Misc.UltraLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelLicense = new Infragistics.Win.Misc.UltraLabel();
            this.labelCompanyName = new Infragistics.Win.Misc.UltraLabel();
            this.labelCopyright = new Infragistics.Win.Misc.UltraLabel();
            this.labelVersion = new Infragistics.Win.Misc.UltraLabel();
            this.labelProductName = new Infragistics.Win.Misc.UltraLabel();
            this._FormAbout_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._FormAbout_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormAbout_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormAbout_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.FormAbout_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // FormAbout_Fill_Panel
            // 
            this.FormAbout_Fill_Panel.BackgroundImage = global::FENRATRA.Resources.SharedResources.Talnedor_About;
            this.FormAbout_Fill_Panel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.FormAbout_Fill_Panel.Controls.Add(this.activateButton);
            this.FormAbout_Fill_Panel.Controls.Add(this.buttonClose);
            this.FormAbout_Fill_Panel.Controls.Add(this.label1);
            this.FormAbout_Fill_Panel.Controls.Add(this.panel1);
            this.FormAbout_Fill_Panel.Controls.Add(this.labelLicense);
            this.FormAbout_Fill_Panel.Controls.Add(this.labelCompanyName);
            this.FormAbout_Fill_Panel.Controls.Add(this.labelCopyright);
            this.FormAbout_Fill_Panel.Controls.Add(this.labelVersion);
            this.FormAbout_Fill_Panel.Controls.Add(this.labelProductName);
            this.FormAbout_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormAbout_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FormAbout_Fill_Panel.Location = new System.Drawing.Point(0, 0);
            this.FormAbout_Fill_Panel.Name = "FormAbout_Fill_Panel";
            this.FormAbout_Fill_Panel.Size = new System.Drawing.Size(424, 279);
            this.FormAbout_Fill_Panel.TabIndex = 0;
            this.FormAbout_Fill_Panel.Click += new System.EventHandler(this.FormAbout_Fill_Panel_Click);
            // 
            // activateButton
            // 
            this.activateButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.activateButton.Location = new System.Drawing.Point(96, 239);
            this.activateButton.Name = "activateButton";
            this.activateButton.ShowFocusRect = false;
            this.activateButton.ShowOutline = false;
            this.activateButton.Size = new System.Drawing.Size(75, 23);
            this.activateButton.TabIndex = 6;
            this.activateButton.Text = "Activate";
            this.activateButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.activateButton.Visible = false;
            this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.buttonClose.Location = new System.Drawing.Point(15, 239);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.ShowFocusRect = false;
            this.buttonClose.ShowOutline = false;
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "OK";
            this.buttonClose.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonClose.Visible = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColorInternal = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(27, 174);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 15);
            this.label1.TabIndex = 4;
            this.label1.Text = "All Rights Reserved";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(31, 130);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(98, 2);
            this.panel1.TabIndex = 2;
            // 
            // labelLicense
            // 
            this.labelLicense.AutoSize = true;
            this.labelLicense.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelLicense.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLicense.ForeColor = System.Drawing.Color.White;
            this.labelLicense.Location = new System.Drawing.Point(27, 193);
            this.labelLicense.Name = "labelLicense";
            this.labelLicense.Size = new System.Drawing.Size(52, 15);
            this.labelLicense.TabIndex = 1;
            this.labelLicense.Text = "License";
            this.labelLicense.Click += new System.EventHandler(this.labelLicense_Click);
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.AutoSize = true;
            this.labelCompanyName.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelCompanyName.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCompanyName.ForeColor = System.Drawing.Color.White;
            this.labelCompanyName.Location = new System.Drawing.Point(27, 155);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new System.Drawing.Size(95, 15);
            this.labelCompanyName.TabIndex = 1;
            this.labelCompanyName.Text = "Sym 3 Limited";
            this.labelCompanyName.Click += new System.EventHandler(this.labelCompanyName_Click);
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelCopyright.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCopyright.ForeColor = System.Drawing.Color.White;
            this.labelCopyright.Location = new System.Drawing.Point(27, 140);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(66, 15);
            this.labelCopyright.TabIndex = 1;
            this.labelCopyright.Text = "Copyright";
            this.labelCopyright.Click += new System.EventHandler(this.labelCopyright_Click);
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelVersion.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = System.Drawing.Color.White;
            this.labelVersion.Location = new System.Drawing.Point(31, 82);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(63, 21);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "Version";
            this.labelVersion.Click += new System.EventHandler(this.labelVersion_Click);
            // 
            // labelProductName
            // 
            this.labelProductName.AutoSize = true;
            this.labelProductName.BackColorInternal = System.Drawing.Color.Transparent;
            this.labelProductName.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProductName.ForeColor = System.Drawing.Color.White;
            this.labelProductName.Location = new System.Drawing.Point(26, 50);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(224, 37);
            this.labelProductName.TabIndex = 0;
            this.labelProductName.Text = "Talnedor Operator";
            this.labelProductName.Click += new System.EventHandler(this.labelProductName_Click);
            // 
            // _FormAbout_Toolbars_Dock_Area_Left
            // 
            this._FormAbout_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormAbout_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._FormAbout_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._FormAbout_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormAbout_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
            this._FormAbout_Toolbars_Dock_Area_Left.Name = "_FormAbout_Toolbars_Dock_Area_Left";
            this._FormAbout_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 279);
            this._FormAbout_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            // 
            // _FormAbout_Toolbars_Dock_Area_Right
            // 
            this._FormAbout_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormAbout_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._FormAbout_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._FormAbout_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormAbout_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(424, 0);
            this._FormAbout_Toolbars_Dock_Area_Right.Name = "_FormAbout_Toolbars_Dock_Area_Right";
            this._FormAbout_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 279);
            this._FormAbout_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormAbout_Toolbars_Dock_Area_Top
            // 
            this._FormAbout_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormAbout_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._FormAbout_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._FormAbout_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormAbout_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._FormAbout_Toolbars_Dock_Area_Top.Name = "_FormAbout_Toolbars_Dock_Area_Top";
            this._FormAbout_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(424, 0);
            this._FormAbout_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormAbout_Toolbars_Dock_Area_Bottom
            // 
            this._FormAbout_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormAbout_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._FormAbout_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._FormAbout_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormAbout_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 279);
            this._FormAbout_Toolbars_Dock_Area_Bottom.Name = "_FormAbout_Toolbars_Dock_Area_Bottom";
            this._FormAbout_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(424, 0);
            this._FormAbout_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(424, 279);
            this.Controls.Add(this.FormAbout_Fill_Panel);
            this.Controls.Add(this._FormAbout_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormAbout_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormAbout_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormAbout_Toolbars_Dock_Area_Bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormAbout";
            this.Shown += new System.EventHandler(this.FormAbout_Shown);
            this.FormAbout_Fill_Panel.ResumeLayout(false);
            this.FormAbout_Fill_Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);

        }

        private void labelLicense_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closes the form the same way the label and panel clicks do.
        /// </summary>
        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ShowDialog blocks until the activation dialog closes. Only then is the license checked
        /// again, so the label and tooltip reflect any activation made in that dialog.
        /// </summary>
        private void activateButton_Click(object sender, System.EventArgs e)
        {
            FormActivation activationForm = new FormActivation(this.application);
            activationForm.ShowDialog();

            bool isLicensed = false;
            string[] licenseNotice = null;
            licenseNotice = this.CheckV10Authorization(out isLicensed);
            this.labelLicense.Text = licenseNotice[0];
            this.ultraToolTipManager1.GetUltraToolTip(this.labelLicense).ToolTipText = licenseNotice[1];
        }
        #endregion
    }
}
