/*
 * Describes a control class to the project by reading its attributes through reflection: its type
 * and display names, whether it can be templated, whether it appears in the toolbox, and its two
 * icons. The icons are fetched from the resource manager using the names the Sym3Control attribute
 * carries. A type without that attribute keeps unset names and no icons.
 */
using System;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Interfaces;


namespace FENRATRA.Talnedor.Controls
{
	public class TypeControl : TypeBase, ITypeControl
	{
		public TypeControl(IBaseProject project, Type type) : base(project)
		{
			componentClassType = type;

			// Either lookup may return null, and each block below runs only when its attribute is
			// present.
			var control = ToolSym3ReflectionSupport.GetSym3ControlAttribute(type);
			var templatable = ReflectionSupport.GetSym3TemplatableAttribute(type);
			if (control != null)
			{
				componentTypeName = control.TypeName;
				componentDisplayName = control.DisplayName;
				// The editable Name starts out as the display name.
				Name = componentDisplayName;
			}
			if (templatable != null)
			{
				IsTemplatable = templatable.Templatable;
			}
			// Toolbox availability is read regardless of whether the other attributes are present.
			isToolboxAvailable = ToolSym3ReflectionSupport.IsSym3ToolboxAvailable(type);
			// The attribute's image strings are resource keys; a key the resource manager does not
			// know leaves the icon null.
			if (control?.Image16 != null) image16 = Properties.Resources.ResourceManager.GetObject(control.Image16);
			if (control?.Image32 != null) image32 = Properties.Resources.ResourceManager.GetObject(control.Image32);
		}

		public override string ToString()
		{
			// Returns the display name, so the type shows that name wherever it is turned into
			// text.
			return ComponentDisplayName;
		}

		#region Icons
		private object image16;
		public override object Image16 => image16;

		private object image32;
		public override object Image32 => image32;
		#endregion

	}
}
