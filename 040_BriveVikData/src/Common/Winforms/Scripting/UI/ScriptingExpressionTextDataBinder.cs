/*
 * Connects an IScriptingExpression to a TextBox or ComboBox. Bind shows the stored expression as
 * text, and validation turns the text back into the stored expression and compiles it. Text
 * starting with '=' is an expression, translated between its stored form and a display form by
 * ScriptingTagParser using the data source's columns. Other text is a constant, converted with the
 * TypeConverter and stored in invariant form. Validation runs on the control's Validating event
 * and on explicit Validate calls, with errors reported through the optional ErrorProvider, and
 * Dispose unhooks the event and drops every reference.
 */
using Resources = BriveVik.Data.Common.Winforms.Properties.Resources;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.UI;
using BriveVik.Data.Common.Winforms.Properties;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public class ScriptingExpressionTextDataBinder : IDisposable
    {
        /// <summary>
        /// Public delegate field invoked after each Validating check with the same event args, so
        /// handlers can inspect or change Cancel.
        /// </summary>
        public EventHandler<CancelEventArgs>? AfterValidating;

        public ScriptingExpressionTextDataBinder(IScriptingExpression scriptingExpression, Control control, TypeConverter typeConverter, IScriptingContext context, IDataSource dataSource, ErrorProvider? errorProvider = null, Control? controlForErrorProvider = null)
        {
            this.ScriptingExpression = scriptingExpression;
            this.Control = control;
            this.ErrorProvider = errorProvider;
            this.ControlForErrorProvider = controlForErrorProvider;
            this.TypeConverter = typeConverter;
            this.Context = context;
            this.DataSource = dataSource;

            // Reading Text throws ArgumentException unless the control is a TextBox or ComboBox,
            // so a wrong control fails at construction.
            var x = Text;
        }
        public IScriptingExpression ScriptingExpression { get; private set; }
        public TypeConverter TypeConverter { get; private set; }
        public Control Control { get; private set; }
        public IScriptingContext Context { get; private set; }
        public IDataSource DataSource { get; private set; }
        public ErrorProvider? ErrorProvider { get; private set; }
        public Control? ControlForErrorProvider { get; private set; }
        protected string Text
        {
            get
            {
                if (Control is TextBox textBox)
                {
                    return textBox.Text;
                }
                else if (Control is ComboBox combobox)
                {
                    return combobox.Text;
                }
                else
                {
                    throw new ArgumentException("20231206: Control must be TextBox or ComboBox");
                }
            }
            set
            {
                // Other control types are ignored on write, since the constructor has already
                // rejected them.
                if (Control is TextBox textBox)
                {
                    textBox.Text = value;
                }
                else if (Control is ComboBox combobox)
                {
                    combobox.Text = value;
                }
            }
        }

        bool _FirstBind = true;

        public void Bind()
        {
            // The Validating handler is attached only once, so calling Bind again just reloads and
            // revalidates.
            if (_FirstBind)
            {
                Control.Validating += TextBox_Validating;
            }
            _FirstBind = false;

            string value = ScriptingExpression.Expression;
            Update(value, false);

            Validate();
        }

        /// <summary>
        /// Shows the expression in the control and returns the string to store. Text starting with
        /// '=' is shown in display form and returned unchanged. Other text is tried as a constant:
        /// with an int converter "42" stays "42", while "abc" fails to convert and becomes "=abc"
        /// when detectExpression is set, or is otherwise shown as typed. Null or empty input gives
        /// an empty string.
        /// </summary>
        public string? Update(string expression, bool detectExpression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                if (expression.Trim().StartsWith("="))
                {
                    Text = ScriptingTagParser.ToDisplayExpression(expression, DataSource.Columns.PropertyDescriptors());
                    return expression;
                }
                else
                {
                    string sValue = expression;
                    bool bIsExpression = true;

                    try
                    {
                        // Conversion failures are swallowed, and the text is then treated as an
                        // expression.
                        var v = TypeConverter.ConvertFromInvariantString(expression);
                        // A null or DBNull result also counts as not being a constant.
                        if ((v != null) && (v != DBNull.Value))
                        {
                            sValue = TypeConverter.ConvertToString(v);
                            bIsExpression = false;
                        }
                    }
                    catch { }
                    if (detectExpression & bIsExpression)
                    {
                        sValue = "=" + sValue;
                        Text = ScriptingTagParser.ToDisplayExpression(sValue, DataSource.Columns.PropertyDescriptors());
                    }
                    else
                    {
                        Text = sValue;
                    }
                    return sValue;
                }
            }
            else
            {
                Text = string.Empty;
                return string.Empty;
            }
        }

        bool _Valid;
        public bool Valid
        {
            // A hidden control always counts as valid.
            get { return !this.Control.Visible || _Valid; }
            protected set { _Valid = value; }
        }

        public bool Validate()
        {
            this.Valid = InternalValidate();
            return this.Valid;
        }

        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            Valid = InternalValidate();
            // A failed check cancels validation, so focus stays in the control. When an
            // ErrorProvider is set, Cancel is reset after AfterValidating has run, and the error
            // icon reports the problem instead.
            e.Cancel = !Valid;
            this.AfterValidating?.Invoke(this, e);
            if (e.Cancel && ErrorProvider != null)
            {
                e.Cancel = false;
            }
        }

        protected bool InternalValidate()
        {
            var sValue = Text.Trim();

            if (string.IsNullOrEmpty(sValue))
            {
                if (string.IsNullOrEmpty(this.ScriptingExpression.DefaultExpression))
                {
                    this.Update(this.ScriptingExpression.DefaultExpression, true);
                }
                else
                {
                    // With a default expression set, empty text is replaced by the default value's
                    // converted text and then validated like typed input.
                    var defaultValue = this.ScriptingExpression.GetDefaultValue();
                    var defaultString = TypeConverter.ConvertToString(defaultValue);
                    sValue = defaultString ?? string.Empty;
                    Text = sValue;
                }
            }

            var bTextChanged = false;
            if (sValue.StartsWith("="))
            {
                // Display names are mapped back to the stored expression form.
                this.ScriptingExpression.Expression = ScriptingTagParser.FromDisplayExpression(sValue, this.DataSource.Columns.PropertyDescriptors());
                bTextChanged = true;
            }
            else
            {
                try
                {
                    if (string.IsNullOrEmpty(sValue))
                    {
                        this.ScriptingExpression.Expression = this.ScriptingExpression.DefaultExpression;
                    }
                    else
                    {
                        // The text is parsed with the converter's culture-dependent
                        // ConvertFromString, and IConvertible results are stored in invariant
                        // culture, e.g. a German "1,5" for a double becomes "1.5".
                        var value = TypeConverter.ConvertFromString(sValue);
                        if (value is IConvertible convertible)
                        {
                            var s = convertible.ToString(CultureInfo.InvariantCulture);
                            this.ScriptingExpression.Expression = s;
                        }
                        else if (value is string s)
                        {
                            this.ScriptingExpression.Expression = s;
                        }
                        else
                        {
                            this.ScriptingExpression.Expression = value?.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A conversion error leaves the expression unchanged, skips compiling and
                    // reports the exception message.
                    this.ErrorProvider?.SetError(ControlForErrorProvider ?? Control, ex.Message);
                    return false;
                }
            }

            // Compiling against the context decides both the error shown and the result.
            var valid = this.ScriptingExpression.Compile(this.Context);

            if (valid)
            {
                this.ErrorProvider?.SetError(ControlForErrorProvider ?? Control, null);
                // Constants are reformatted from their stored invariant form into display text,
                // e.g. "1.5" back to "1,5"; if that fails, the trimmed input stays.
                if (!bTextChanged)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(this.ScriptingExpression.Expression))
                        {
                            Text = string.Empty;
                        }
                        else
                        {
                            var value = TypeConverter.ConvertFromInvariantString(this.ScriptingExpression.Expression);
                            Text = TypeConverter.ConvertToString(value);
                        }
                    }
                    catch
                    {
                        Text = sValue;
                    }
                }
            }
            else
            {
                // Shows the compile error's message, or a generic text when there is none, on the
                // error target.
                this.ErrorProvider?.SetError(ControlForErrorProvider ?? Control, this.ScriptingExpression.CompileError?.Message ?? Resources.ErrUnknown);
            }
            return valid;
        }

        public void Dispose()
        {
            // Unhooks the Validating handler before dropping references; the binder is unusable
            // afterwards.
            if (Control != null)
            {
                Control.Validating -= TextBox_Validating;
            }
            this.Control = null;
            ScriptingExpression = null;
            TypeConverter = null;
            Context = null;
            this.DataSource = null;
            ErrorProvider = null;
            ControlForErrorProvider = null;
        }
    }
}
