using System.Resources;

namespace FENRATRA.Resources
{
	/// <summary>
	/// Texts of the activation form and of the messages it shows (read through ResourceManager by
	/// their names).
	/// </summary>
	public static class ActivationResources
	{
		private static ResourceManager resourceManager;

		public static ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(ActivationResources))); }
		}

		public static string StringActivation_BUTTON_ACTIVATE { get { return "Activate"; } }
		public static string StringActivation_BUTTON_DEACTIVATE { get { return "Deactivate"; } }
		public static string StringActivation_BUTTON_BACK { get { return "< Back"; } }
		public static string StringActivation_BUTTON_NEXT { get { return "Next >"; } }
		public static string StringActivation_BUTTON_CLOSE { get { return "Close"; } }
		public static string StringActivation_BUTTON_CANCEL { get { return "Cancel"; } }
		public static string StringActivation_BUTTON_FINISH { get { return "Finish"; } }
		public static string StringActivation_RADIOBUTTON_ACTIVATE_INTERNET { get { return "Activate over the Internet"; } }
		public static string StringActivation_RADIOBUTTON_ACTIVATE_OFFLINE { get { return "Activate offline with an unlock code"; } }
		public static string StringActivation_RADIOBUTTON_DEACTIVATE_INTERNET { get { return "Deactivate over the Internet"; } }
		public static string StringActivation_RADIOBUTTON_DEACTIVATE_OFFLINE { get { return "Deactivate offline"; } }
		public static string StringActivation_LABEL_UNLOCK { get { return "Unlock code:"; } }
		public static string StringActivation_LABEL_DEACTIVATION_CERTIFICATE { get { return "Deactivation certificate"; } }
		public static string StringActivation_ACTIVATION_INFO { get { return "Activation info"; } }
		public static string StringActivation_ACTIVATION_INFO_TEXT { get { return "Licence information of this installation:"; } }
		public static string StringActivation_COPY_TO_CLIPBOARD { get { return "Copy to clipboard"; } }
		public static string StringActivation_ACTIVATE_INTERNET_DESCRIPTION { get { return "Enter the activation code you received and press Activate. The computer has to be connected to the Internet."; } }
		public static string StringActivation_ACTIVATE_OFFLINE_DESCRIPTION { get { return "Send the activation code and the installation ID to your supplier, then enter the unlock code you receive and press Activate."; } }
		public static string StringActivation_DEACTIVATE_INTERNET_DESCRIPTION { get { return "Press Deactivate to return the licence of this computer over the Internet."; } }
		public static string StringActivation_DEACTIVATE_OFFLINE_DESCRIPTION { get { return "Press Deactivate, then send the proof of removal code to your supplier."; } }
		public static string StringActivation_TRIAL_ACTIVATE_DESCRIPTION { get { return "This product is not activated. Choose how to activate it and press Next."; } }
		public static string StringActivation_ACTIVATING { get { return "Activating..."; } }
		public static string StringActivation_DEACTIVATING { get { return "Deactivating..."; } }
		public static string StringActivation_PLEASE_WAIT { get { return "Please wait."; } }
		public static string StringActivation_ACTIVATION_SUCCESSFUL { get { return "Activation successful."; } }
		public static string StringActivation_ACTIVATION_UNSUCCESSFUL { get { return "Activation unsuccessful."; } }
		public static string StringActivation_DEACTIVATION_SUCCESSFUL { get { return "Deactivation successful."; } }
		public static string StringActivation_DEACTIVATION_UNSUCCESSFUL { get { return "Deactivation unsuccessful."; } }
		public static string StringActivation_INVALID_MODULE_FLAGS { get { return "The licence does not cover this product."; } }

		public static string StringActivation_ACTIVATION_CODE_NUMBERS_ONLY { get { return "The activation code holds digits only."; } }
		public static string StringActivation_ACTIVATION_CODE_INVALID_NUMBER_OF_DIGITS { get { return "The activation code has 15 or 18 digits."; } }
		public static string StringActivation_UNLOCK_NUMBERS_ONLY { get { return "The unlock code holds digits only."; } }
		public static string StringActivation_UNLOCK_INVALID_NUMBER_OF_DIGITS { get { return "The unlock code has the wrong number of digits."; } }
		public static string StringActivation_DEACTIVATE_ARE_YOU_SURE { get { return "Do you really want to deactivate the licence of this computer?"; } }
	}
}
