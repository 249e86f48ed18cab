/*
 * Turns a template text with brace-delimited tags into a string by evaluating each tag as its own
 * scripting expression and substituting the results. Setting Expression parses the tags; Eval
 * either takes a context directly or gets one from a host through Bind, which caches it and
 * forwards its Invalidated event until UnBind hands it back to the host. With UseEscapeToken a
 * backslash escapes braces and backslashes: tag values are escaped before substitution and all
 * escapes are removed at the end, so value text comes out literally. Static helpers rewrite tags
 * between name form and caption form using column descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using BriveVik.Common.MakroSupport;
using BriveVik.Data.Common.Linq;

namespace BriveVik.Data.Common.Scripting
{

    public class ScriptingManager : IDisposable
    {
        protected List<ScriptingTag> _Tags;
        protected string _Expression;

        /// <summary>
        /// Context obtained from _CurrentScriptingHost and reused by every later Bind until UnBind.
        /// </summary>
        protected IScriptingContext _CurrentScriptingContext;
        protected IScriptingContextProvider _CurrentScriptingHost;


        public ScriptingManager()
        {
            Parser = new ScriptingTagParser();
            _Tags = new List<ScriptingTag>();
            this.ErrorText = Dynamic_Resources.ScriptingExpressionError;
        }

        public ScriptingTagParser Parser { get; set; }

        public IEnumerable<ScriptingTag> Tags { get { return _Tags; } }

        public string ErrorText { get; set; }

        /// <summary>
        /// When true, Bind with a different host releases the cached context and binds a new one;
        /// when false the first bound context is reused for any host.
        /// </summary>
        public bool CheckLastContextValidity { get; set; }

        public string Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                if (_Expression == value) { return; }
                // Must run before the field is assigned, because ParseExpression unbinds with
                // clearExpression, which sets _Expression to null. Parsing happens before old
                // state is dropped, so a parser exception leaves the previous tags intact.
                ParseExpression(value);

                _Expression = value;
            }
        }

        protected virtual void ParseExpression(string expression)
        {
            var items = Parser.Parse(expression);
            UnBind(true);

            _Tags.AddRange(items);

        }

        private void CheckCurrentScriptingContextValid(IScriptingContextProvider host)
        {

            if (!CheckLastContextValidity) { return; }

            if (host == _CurrentScriptingHost) { return; }

            if (_CurrentScriptingContext == null) { return; }

            UnBind(false);
        }

        public event EventHandler<EventArgs> Invalidated;

        /// <summary>
        /// Returns the cached context when still valid; otherwise asks the host for one and
        /// subscribes to its Invalidated event. A host that returns null is an error.
        /// </summary>
        protected virtual IScriptingContext Bind(IScriptingContextProvider host)
        {

            CheckCurrentScriptingContextValid(host);

            if (_CurrentScriptingContext != null) { return _CurrentScriptingContext; }

            _CurrentScriptingHost = host;
            var context = _CurrentScriptingHost.BindScriptingContext();

            if (context == null)
            {
                throw new InvalidOperationException("201801231030: No ScriptingManager binding context");
            }

            context.Invalidated += context_Invalidated;
            _CurrentScriptingContext = context;

            return context;
        }

        protected virtual void UnBind(bool clearExpression)
        {
            // Fields are cleared before the host is called, so the manager holds no reference to
            // the context whatever the host does.
            var context = _CurrentScriptingContext;
            var host = _CurrentScriptingHost;

            _CurrentScriptingHost = null;
            _CurrentScriptingContext = null;

            if (context != null)
            {
                context.Invalidated -= context_Invalidated;

                if (host != null)
                {
                    host.UnbindScriptingContext(context);
                }
            }


            // True when the expression changes or on Dispose: drops the text and disposes the
            // tags; false only releases the context.
            if (clearExpression)
            {
                _Expression = null;
                ClearTags();
            }

        }

        public string Eval(IScriptingContextProvider host)
        {
            var scriptingContext = Bind(host);

            return Eval(scriptingContext);
        }


        /// <summary>
        /// Without tags the text is returned as is, minus escape backslashes. With tags each one is
        /// evaluated and its TagText replaced throughout, e.g. a tag "{x}" evaluating to 5 turns "a
        /// {x}" into "a 5".
        /// </summary>
        public string Eval(IScriptingContext scriptingContext)
        {

            var expr = _Expression;

            if (_Tags.Count == 0)
            {
                if (this.Parser.UseEscapeToken)
                {
                    return RemoveEscapedBrakets(expr);
                }

                return expr;
            }

            var evalTags = EvalTags(scriptingContext);

            StringBuilder result = new StringBuilder(expr);
            foreach (var tagValue in evalTags)
            {
                // The value's string form comes from StaticCStr; a null string removes the tag
                // text, since StringBuilder.Replace treats a null replacement as empty.
                var value = BaseScriptingContext.StaticCStr(tagValue.Value);
                if (this.Parser.UseEscapeToken && value != null)
                {
                    // Escaped so the final RemoveEscapedBrakets restores the value unchanged, e.g.
                    // "a{b" becomes "a\{b" and then "a{b" again, instead of having its own
                    // backslashes consumed.
                    value = EscapeBrakets(value);
                }
                // Replace affects every occurrence, so repeated identical tags are all filled with
                // the first one's value.
                result = result.Replace(tagValue.Key.TagText, value);
            }

            if (this.Parser.UseEscapeToken)
            {
                return RemoveEscapedBrakets(result.ToString());
            }

            return result.ToString();

        }
        /// <summary>
        /// Matches a backslash followed by a backslash or a brace, the three escapes EscapeBrakets
        /// produces.
        /// </summary>
        static Regex EscapeRegex = new Regex(@"\\[\\{}]", RegexOptions.Compiled);

        private static string EscapeBrakets(string text)
        {
            // Backslashes are doubled first; doing it after the braces would double the
            // backslashes just added.
            return text.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}");
        }

        public static string RemoveEscapedBrakets(string text)
        {
            if (string.IsNullOrEmpty(text)) { return text; }

            // Each escape pair collapses to its second character: "\\" to "\", "\{" to "{" and
            // "\}" to "}".
            var result = EscapeRegex.Replace(text, (m) =>
            {
                switch (m.Value)
                {
                    case @"\\": return "\\";
                    case @"\{": return "{";
                    case @"\}": return "}";

                    default:
                        return m.Value;
                }
            });

            return result;
        }

        public KeyValuePair<ScriptingTag, object>[] EvalTags(IScriptingContextProvider host)
        {
            var scriptingContext = Bind(host);

            return EvalTags(scriptingContext);
        }

        public KeyValuePair<ScriptingTag, object>[] EvalTags(IScriptingContext scriptingContext)
        {

            // Result order follows _Tags, which is parse order.
            KeyValuePair<ScriptingTag, object>[] values = new KeyValuePair<ScriptingTag, object>[_Tags.Count];

            int i = 0;
            foreach (ScriptingTag tag in _Tags)
            {
                values[i] = new KeyValuePair<ScriptingTag, object>(tag, EvalTag(scriptingContext, tag));
                i += 1;
            }

            return values;
        }

        protected virtual object EvalTag(IScriptingContext scriptingContext, ScriptingTag tag)
        {
            var result = tag.Eval(scriptingContext);
            // An error reported on the context replaces the value with its message between '#'
            // marks, so failures show up inside the text instead of throwing.
            if (scriptingContext.CurrentException != null)
            {
                result = string.Format("#{0}#", scriptingContext.CurrentException.Message);
            }

            return result;
        }



        /// <summary>
        /// Relays the bound context's invalidation as the manager's own event, with this manager as
        /// sender.
        /// </summary>
        private void context_Invalidated(object sender, EventArgs e)
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }



        protected virtual void ClearTags()
        {
            // Copies first so the list is already empty while each tag is disposed.
            ScriptingTag[] a = _Tags.ToArray();
            this._Tags.Clear();

            foreach (ScriptingTag se in a)
            {
                se.Dispose();
            }
        }

        public virtual void Dispose()
        {
            UnBind(true);

            // Removes all subscribers so the disposed manager holds no handlers.
            Invalidated = null;
        }

    }


    /// <summary>
    /// One parsed tag; its Expression is the trimmed text inside the braces.
    /// </summary>
    public class ScriptingTag : ScriptingExpression<object>, IDisposable
    {
        /// <summary>
        /// Full tag including braces, used as the search text in ScriptingManager.Eval.
        /// </summary>
        public string TagText { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }
    }


    public class ScriptingTagParser
    {
        public ScriptingTagParser()
        {
            UseEscapeToken = true;
        }

        /// <summary>
        /// Overridable factory so subclasses can return their own tag type.
        /// </summary>
        protected virtual ScriptingTag CreateScriptingTag()
        {
            return new ScriptingTag();
        }

        public bool UseEscapeToken { get; set; }

        /// <summary>
        /// Each bracketed section found by the BracketParser becomes a tag; with UseEscapeToken a
        /// backslash is set as its escape token. Null or empty input gives no tags.
        /// </summary>
        public virtual IEnumerable<ScriptingTag> Parse(string expression)
        {
            var result = new List<ScriptingTag>();

            if (string.IsNullOrEmpty(expression)) { return result; }

            var parser = new BracketParser('{', '}');

            if (UseEscapeToken)
            {
                parser.EscapeToken = '\\';
            }

            var tags = parser.FindBrackedStrings(expression);


            int iTag = 0;
            for (int i = 0; i < tags.Count; i++)
            {
                var tag1 = tags[i];

                ScriptingTag tag = CreateScriptingTag();

                {
                    tag.TagText = tag1.TextWithBrackets;
                    tag.Expression = tag1.Text;
                    tag.StartIndex = tag1.Start;
                    tag.EndIndex = tag1.End;

                    result.Add(tag);

                    iTag += 1;
                }

            }

            return result;
        }


        /// <summary>
        /// Rewrites each tag into caption-only form, matching a column first by Name and then by
        /// DisplayName ignoring case; a matched tag takes the column's current name and caption.
        /// Unmatched tags are still rewritten with their own caption. Without columns the text is
        /// returned unchanged.
        /// </summary>
        public static string ToDisplayExpression(string expression, IEnumerable<PropertyDescriptor> columns)
        {
            if ((columns == null) || (columns.Count() <= 0)) { return expression; }

            string result = expression;

            var tags = Tag.ParseTags(expression);
            foreach (Tag tag in tags)
            {
                var c = columns.Where(c1 => c1.Name == tag.Name).FirstOrDefault();
                if (c == null)
                {
                    c = columns.Where(c1 => string.Equals(c1.DisplayName, tag.Caption, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                }

                if (c != null)
                {
                    tag.Caption = c.DisplayName;
                    tag.Name = c.Name;
                }

                result = result.Replace(tag.TagText, tag.ToStringCaptionOnly());
            }

            return result;
        }

        public static string ToDisplayExpression(string expression)
        {
            string result = expression;

            var tags = Tag.ParseTags(expression);
            foreach (Tag tag in tags)
            {

                result = result.Replace(tag.TagText, tag.ToStringCaptionOnly());
            }

            return result;
        }

        /// <summary>
        /// Inverse of ToDisplayExpression: tags are matched only by DisplayName, ignoring case, and
        /// rewritten with ToString so they carry the column name again; unmatched tags stay as
        /// typed.
        /// </summary>
        public static string FromDisplayExpression(string displayExpression, IEnumerable<PropertyDescriptor> columns)
        {
            if ((columns == null) || (columns.Count() <= 0)) { return displayExpression; }

            string result = displayExpression;

            var tags = Tag.ParseTags(displayExpression);
            foreach (Tag tag in tags)
            {

                var c = columns.Where(c1 => string.Equals(c1.DisplayName, tag.Caption, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                if (c != null)
                {
                    tag.Name = c.Name;
                    tag.Caption = c.DisplayName;

                    result = result.Replace(tag.TagText, tag.ToString());
                }
            }

            return result;
        }
    }

}
