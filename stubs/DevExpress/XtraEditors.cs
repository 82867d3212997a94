// Stand-in for the DevExpress WinForms editors (not served by any registry here): only the types and
// members that the finance module uses, built on plain WinForms controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Far }

    public enum FormatType { None, Numeric }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }
        public bool BeepOnError { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of a TextEdit; EndInit applies them to the editor.</summary>
    public class RepositoryItemTextEdit : ISupportInitialize
    {
        private readonly TextEdit owner;

        public RepositoryItemTextEdit(TextEdit owner)
        {
            this.owner = owner;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public MaskProperties Mask { get; } = new MaskProperties();
        public bool ReadOnly { get; set; }
        public int MaxLength { get; set; }
        public string NullText { get; set; } = "";
        public bool ValidateOnEnterKey { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Settings reach the TextEdit only here, so one changed after EndInit has no effect in
        /// this stub, whereas DevExpress applies a changed Properties value to its editor at once.
        /// </summary>
        public void EndInit()
        {
            owner.ReadOnly = ReadOnly;
            if (MaxLength > 0)
                owner.MaxLength = MaxLength;
            AppearanceObject look = ReadOnly ? AppearanceReadOnly : Appearance;
            if (Appearance.Options.UseBackColor)
                owner.BackColor = Appearance.BackColor;
            if (look.Options.UseBackColor)
                owner.BackColor = look.BackColor;
            if (look.Options.UseFont)
                owner.Font = look.Font;
            if (Appearance.Options.UseTextOptions && Appearance.TextOptions.HAlignment == HorzAlignment.Far)
                owner.TextAlign = HorizontalAlignment.Right;
            owner.EditValue = owner.EditValue;
        }
    }

    /// <summary>Settings of a RadioGroup; EndInit lays out one radio button per item.</summary>
    public class RepositoryItemRadioGroup : ISupportInitialize
    {
        private readonly RadioGroup owner;

        public RepositoryItemRadioGroup(RadioGroup owner)
        {
            this.owner = owner;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }
        public List<RadioGroupItem> Items { get; } = new List<RadioGroupItem>();

        public void BeginInit()
        {
        }

        /// <summary>
        /// Radio buttons are likewise built only here, so items added after EndInit are not shown
        /// in this stub; a DevExpress RadioGroup shows its Items whenever they change.
        /// </summary>
        public void EndInit()
        {
            if (Appearance.Options.UseBackColor)
                owner.BackColor = Appearance.BackColor;
            owner.BorderStyle = BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            owner.Controls.Clear();
            for (int i = 0; i < Items.Count; i++)
            {
                int index = i;
                RadioButton button = new RadioButton { Text = Items[i].Description, AutoSize = true };
                button.CheckedChanged += (s, e) => { if (button.Checked) owner.SelectedIndex = index; };
                owner.Controls.Add(button);
            }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        /// <summary>Scales the client area, which Mono would otherwise shrink by the caption's height.</summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            Size client = ClientSize;
            base.ScaleControl(factor, specified);
            ClientSize = new Size((int)Math.Round(client.Width * factor.Width), (int)Math.Round(client.Height * factor.Height));
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButton : Button
    {
    }

    public class LabelControl : Label
    {
    }

    /// <summary>
    /// A text box whose bindable EditValue is shown as its text, or NullText while it is empty;
    /// what the user types becomes the EditValue. With a RegEx mask, a value that does not match
    /// it as a whole is refused when the user leaves the editor.
    /// </summary>
    public class TextEdit : TextBox
    {
        private object editValue;
        private bool showing;

        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemTextEdit Properties { get; }

        [Bindable(true)]
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                string text = Convert.ToString(value);
                showing = true;
                // In this stub NullText becomes the box's actual Text, so reading Text gives it
                // back; DevExpress only paints NullText and leaves Text empty.
                Text = text == "" ? Properties.NullText : text;
                showing = false;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cancels validation, keeping the focus here, while the value does not match the RegEx mask. The
        /// mask is read as a .NET regular expression, in which DevExpress's "++" is one "+".
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            MaskProperties mask = Properties.Mask;
            string value = Convert.ToString(EditValue);
            // This stub lets every keystroke through and checks the whole value only on leaving; a
            // DevExpress RegEx mask refuses, as they are typed, characters that cannot lead to a
            // match.
            if (mask.MaskType == MaskType.RegEx && value != "" && !Regex.IsMatch(value, "\\A(?:" + mask.EditMask.Replace("++", "+") + ")\\z"))
            {
                e.Cancel = true;
                if (mask.BeepOnError)
                    SystemSounds.Beep.Play();
                return;
            }
            base.OnValidating(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!showing)
            {
                editValue = Text;
                EditValueChanged?.Invoke(this, e);
            }
        }
    }

    /// <summary>A row of radio buttons, one per item, raising SelectedIndexChanged.</summary>
    public class RadioGroup : FlowLayoutPanel
    {
        private int selectedIndex = -1;

        public RadioGroup()
        {
            Properties = new RepositoryItemRadioGroup(this);
        }

        public event EventHandler SelectedIndexChanged;

        public RepositoryItemRadioGroup Properties { get; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                for (int i = 0; i < Controls.Count; i++)
                    ((RadioButton)Controls[i]).Checked = i == value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
