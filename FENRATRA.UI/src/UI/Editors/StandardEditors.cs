/*
 * Static factory for Infragistics embeddable editors for text, colour, font, date, boolean,
 * identifier and tag lists, object collections, enums and flag enums. Most list editors fill a
 * CustomDefaultOwnerWithDropDown whose ValueList maps stored values to display text, and wrap it
 * in an EditorWithCombo. The flag editor instead pairs a text editor with a drop-down checkbox
 * ListView. Before the drop-down opens, it checks the rows matching the current value; after it
 * closes, it joins the checked rows back into a value and ends edit mode; a mouse down in the text
 * box toggles it. GetEnumDescription supplies the display text for both enum editors.
 */
namespace FENRATRA.UI.Editors
{
  using System;
  using System.Collections;
  using System.Windows.Forms;
  using Infragistics.Win;
  using Infragistics.Win.UltraWinEditors;
  using Infragistics.Win.UltraWinTree;
  using FENRATRA.Resources;
  using FENRATRA.UI.Controls;
  using FENRATRA.BaseIntegration.Core;

  public sealed class StandardEditors
  {
    /// <summary>
    /// The class holds only static factories and cannot be instantiated from outside.
    /// </summary>
    private StandardEditors()
    {
    }

    public static EmbeddableEditorBase EditorText()
    {
      EditorWithText editor = new EditorWithText();
      // AcceptsTab is set so the Tab key is kept as input in this editor.
      editor.AcceptsTab = true;
      return editor;
    }

    public static EmbeddableEditorBase EditorColor()
    {
      return new ColorPickerEditor();
    }

    public static EmbeddableEditorBase EditorFont()
    {
      return new FontNameEditor();
    }

    public static EmbeddableEditorBase EditorDateTime()
    {
      return new DateTimeEditor();
    }

    public static EmbeddableEditorBase EditorStringCollection(ICollection collection)
    {
      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      // DropDownList limits the value to entries of the list, so free text cannot be typed.
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      foreach (string s in collection)
      {
        // The entry matching SharedResources.StringNone stores String.Empty as its value while
        // still showing that text; other strings store themselves. Every element must be a string,
        // or the foreach cast throws InvalidCastException.
        if (s == SharedResources.StringNone)
        {
          defaultOwner.ValueList.ValueListItems.Add(String.Empty, s);
        }
        else
        {
          defaultOwner.ValueList.ValueListItems.Add(s, s);
        }
      }

      return new EditorWithCombo(defaultOwner);
    }

    [Obsolete("0.8.1 - Use EditorCollection(ICollection collection, string nullItemText)")]
    public static EmbeddableEditorBase EditorCollection(ICollection collection)
    {
      // A null collection yields no editor, so callers must handle a null result.
      if (collection == null)
      {
        return null;
      }

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      // The first entry has a null data value, so choosing it clears the property; if Add returns
      // null, no editor is built.
      if (defaultOwner.ValueList.ValueListItems.Add(null, SharedResources.StringNone) == null)
      {
        return null;
      }

      // Null elements are skipped, each other element is shown by its Name and stored as the
      // object itself, and elements that are not IBaseObject throw InvalidCastException.
      foreach (IBaseObject obj in collection)
      {
        if (obj != null)
        {
          defaultOwner.ValueList.ValueListItems.Add(obj, obj.Name);
        }
      }

      // Sorting is applied after all entries are added, so the null entry is sorted together with
      // the named objects.
      defaultOwner.ValueList.SortStyle = ValueListSortStyle.Ascending;

      return new EditorWithCombo(defaultOwner);
    }

    /// <summary>
    /// Same as the obsolete overload, except that the null entry shows nullItemText instead of the
    /// fixed none string.
    /// </summary>
    public static EmbeddableEditorBase EditorCollection(ICollection collection, string nullItemText)
    {
      if (collection == null)
      {
        return null;
      }

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      if (defaultOwner.ValueList.ValueListItems.Add(null, nullItemText) == null)
      {
        return null;
      }

      foreach (IBaseObject obj in collection)
      {
        if (obj != null)
        {
          defaultOwner.ValueList.ValueListItems.Add(obj, obj.Name);
        }
      }

      defaultOwner.ValueList.SortStyle = ValueListSortStyle.Ascending;

      return new EditorWithCombo(defaultOwner);
    }

    public static EmbeddableEditorBase EditorBoolean(bool readOnly)
    {
      // A read-only boolean gets a plain text editor, so no true/false list is offered.
      if (readOnly)
      {
        return EditorText();
      }

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      // Real booleans are stored as data values, with the shared true and false strings as display
      // text.
      defaultOwner.ValueList.ValueListItems.Add(true, SharedResources.StringTrue);
      defaultOwner.ValueList.ValueListItems.Add(false, SharedResources.StringFalse);
      return new EditorWithCombo(defaultOwner);
    }

    public static EmbeddableEditorBase EditorListBox()
    {
      return null;
    }

    public static EmbeddableEditorBase EditorIdentifier(ICollection collection)
    {
      if (collection == null)
      {
        return null;
      }

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      // Unlike EditorStringCollection, the none entry here has a null data value, and strings are
      // added unchanged, even one equal to the none text.
      defaultOwner.ValueList.ValueListItems.Add(null, SharedResources.StringNone);
      foreach (string s in collection)
      {
        defaultOwner.ValueList.ValueListItems.Add(s, s);
      }

      return new EditorWithCombo(defaultOwner);
    }

    public static EmbeddableEditorBase EditorEnum(object value)
    {
      if (value == null)
      {
        return null;
      }

      // Only the value's type is used; its current value does not change the list.
      Type type = value.GetType();

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      defaultOwner.DropDownStyle = DropDownStyle.DropDownList;
      // Every enum member becomes an entry labelled by its DescriptionAttribute, or by its name
      // when it has none.
      foreach (object o in Enum.GetValues(type))
      {
        string description = GetEnumDescription((Enum)o);
        defaultOwner.ValueList.ValueListItems.Add(o, description);
      }

      return new EditorWithCombo(defaultOwner);
    }

    public static EmbeddableEditorBase EditorEnumFlag(object value)
    {
      if (value == null)
      {
        return null;
      }

      // This ListView becomes the drop-down content: one headerless column in Details view, with
      // one checkbox row per flag.
      ListView lst = new ListView();
      lst.View = View.Details;
      lst.CheckBoxes = true;
      lst.HeaderStyle = ColumnHeaderStyle.None;
      lst.Columns.Add(new ColumnHeader());

      // An enum value lists its members except the zero member, with the enum value as the row
      // Tag; (int)o unboxes, so the enum's underlying type must be int. Any other value must be an
      // Enumeration, whose Values are listed with the string as Tag, skipping "None".
      if (ToolString.ToLower(value.GetType().BaseType.Name) == "enum")
      {
        foreach (object o in Enum.GetValues(value.GetType()))
        {
          string description = GetEnumDescription((Enum)o);
          if ((int)o != 0) lst.Items.Add(new ListViewItem(description) { Tag = o });
        }
      }
      else
      {
        foreach (string description in (value as Enumeration).Values)
        {
          if (description == "None") continue;
          lst.Items.Add(new ListViewItem(description) { Tag = description });
        }
      }

      // Sizes the single column to the longest description.
      lst.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);

      DropDownEditorButton editorButton = new DropDownEditorButton();
      // These handlers are static and shared by every flag editor; each one reaches its own
      // ListView through the button passed in the event.
      editorButton.AfterCloseUp += new EditorButtonEventHandler(editorButton_AfterCloseUp);
      editorButton.BeforeDropDown += new BeforeEditorButtonDropDownEventHandler(editorButton_BeforeDropDown);
      editorButton.Control = lst;
      editorButton.Visible = true;

      EditorWithText text = new EditorWithText();
      text.ButtonsRight.Add(editorButton);
      // The text box keeps its editor in Tag so the static mouse handler can reach the drop-down
      // button.
      text.TextBox.MouseDown += new MouseEventHandler(TextBox_MouseDown);
      text.TextBox.Tag = text;
      return text;
    }

    public static EmbeddableEditorBase EditorTags(ICollection collection)
    {
      if (collection == null)
      {
        return null;
      }

      CustomDefaultOwnerWithDropDown defaultOwner = new CustomDefaultOwnerWithDropDown();
      // Unlike the other combos, DropDown style with auto-complete accepts typed tags that are not
      // in the list; the first entry stores null and shows the default text.
      defaultOwner.AutoComplete = true;
      defaultOwner.SuppressEnterLeaveInvalidation(null);
      defaultOwner.DropDownStyle = DropDownStyle.DropDown;
      defaultOwner.ValueList.ValueListItems.Add(null, SharedResources.StringDefault);
      foreach (string s in collection)
      {
        defaultOwner.ValueList.ValueListItems.Add(s, s);
      }

      return new EditorWithCombo(defaultOwner);
    }

    private static void TextBox_MouseDown(object sender, MouseEventArgs e)
    {
      // Only the first right-side button is toggled, which in EditorEnumFlag is the drop-down
      // holding the ListView.
      EditorWithText editor = (sender as EmbeddableTextBoxWithUIPermissions).Tag as EditorWithText;

      if (editor == null || editor.ButtonsRight.Count == 0)
      {
        return;
      }

      DropDownEditorButton editorButton = editor.ButtonsRight.GetItem(0) as DropDownEditorButton;
      if (editorButton.IsDroppedDown)
      {
        editorButton.CloseUp();
      }
      else
      {
        editorButton.DropDown();
      }
    }

    private static void editorButton_BeforeDropDown(object sender, BeforeEditorButtonDropDownEventArgs e)
    {
      // The drop-down list takes the width of the tree cell it opens from.
      UltraTreeNodeCellUIElement context = e.Context as UltraTreeNodeCellUIElement;
      DropDownEditorButton dropButton = e.Button as DropDownEditorButton;
      ListView lst = dropButton.Control as ListView;

      lst.Width = context.Rect.Width;

      // With no valid value, the checks are not recomputed.
      if (!dropButton.Editor.IsValid || dropButton.Editor.Value == null) return;

      Type valueType = dropButton.Editor.Value.GetType();
      // Turns the current value into names: a string is split as it is, and an enum is formatted
      // with "g", which for combined flags gives names joined by ", ". For example, Read | Write
      // becomes "Read, Write", which splits into "Read" and " Write".
      string[] values = (valueType == typeof(string) ? dropButton.Editor.Value as string : Enum.Format(dropButton.Editor.Value.GetType(), dropButton.Editor.Value, "g")).Split(',');

      for (int r = 0; r < lst.Items.Count; r++)
      {
        ListViewItem item = lst.Items[r];
        item.Checked = false;
        foreach (string s in values)
        {
          string value = "";
          if (valueType == typeof(string))
          {
            value = item.Tag as string;
          }
          else
          {
            // Each row's Tag is formatted the same way, so both sides are compared as flag names.
            value = Enum.Format(item.Tag.GetType(), item.Tag, "g");
          }

          // Trim removes the space left after each comma, so " Write" matches "Write".
          if (s.Trim() == value)
          {
            // Every item is cleared first, so only flags in the current value end up checked.
            item.Checked = true;
          }
        }
      }
    }

    private static void editorButton_AfterCloseUp(object sender, EditorButtonEventArgs e)
    {
      DropDownEditorButton dropButton = e.Button as DropDownEditorButton;
      ListView lst = dropButton.Control as ListView;

      // An empty list returns before the value changes or edit mode ends.
      if (lst.Items.Count == 0) return;

      // The first row's Tag type decides how the value is built: string for Enumeration rows, or
      // the enum type otherwise.
      Type valueType = lst.Items[0].Tag.GetType();

      string s = "";
      // Joins checked rows in list order with ", ", e.g. rows A and C checked gives "A, C", which
      // Enum.Parse reads back as the combined flags.
      for (int r = 0; r < lst.CheckedItems.Count; r++)
      {
        if (r > 0) s += ", ";

        ListViewItem item = lst.CheckedItems[r];
        if (item.Checked)
        {
          if (valueType == typeof(string))
          {
            s += item.Tag as string;
          }
          else
          {
            s += Enum.Format(item.Tag.GetType(), item.Tag, "g");
          }
        }
      }

      // With no checked rows the value becomes "None": as text for string values, or parsed
      // case-insensitively for enums, which requires the enum to define a member named None.
      if (s.Length > 0)
      {
        if (valueType == typeof(string))
        {
          dropButton.Editor.Value = s;
        }
        else
        {
          dropButton.Editor.Value = Enum.Parse(valueType, s);
        }
      }
      else
      {
        if (valueType == typeof(string))
        {
          dropButton.Editor.Value = "None";
        }
        else
        {
          dropButton.Editor.Value = Enum.Parse(valueType, "None", true);
        }
      }

        // Leaves edit mode at once so the value just written is applied.
        dropButton.Editor.ExitEditMode(true, true);
    }

    public static string GetEnumDescription(Enum value)
    {
      // Finds the member's field by its ToString() name and uses the first DescriptionAttribute,
      // or the name when there is none. value must be a single defined member, because a combined
      // or undefined value has no such field and GetField returns null.
      var descCol = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
      System.ComponentModel.DescriptionAttribute[] desc = (System.ComponentModel.DescriptionAttribute[])descCol;
      if (desc.Length == 0)
      {
        return value.ToString();
      }

      return desc[0].Description;
    }
  }
}
