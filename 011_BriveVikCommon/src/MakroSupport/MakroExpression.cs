/*
 * Splits a macro string into the parts found between curly braces and hands them to an evaluator
 * that holds named contexts. MakroExpression parses whenever its Expression is set, and
 * MakroEvaluator.Compile walks the resulting parts and passes itself to each part's Compile. All
 * four classes derive from MarshalByRefObject, so instances can be used across application domains
 * through proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.MakroSupport
{
    public class MakroPart : MarshalByRefObject
    {
        /// <summary>
        /// Text of one brace-delimited part; MakroExpression sets only this, never Context.
        /// </summary>
        public string ExpressionPart { get; set; }
        public object Context { get; set; }

        // needs to run in its own app domain so that memory
        // can be freed easily.
        public void Compile(MakroEvaluator eval)
        {
        }
    }

    public class MakroContext : MarshalByRefObject
    {
        public MakroContext(string name, object context)
        {
            this.Name = name;
            this.Context = context;
        }

        public string Name { get; protected set; }
        public object Context { get; protected set; }
        /// <summary>
        /// Contexts compare equal by Name alone, which lets SetContext find an entry by name;
        /// GetHashCode throws on a null Name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is MakroContext) return this.Name == ((MakroContext)obj).Name;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
    }

    public class MakroEvaluator : MarshalByRefObject
    {
        public MakroEvaluator()
        {
            Context = new List<MakroContext>();
        }

        protected List<MakroContext> Context { get; private set; }
        public void SetContext(MakroContext context)
        {
            // Replaces a context with the same Name in place, keeping its position, or appends it,
            // so contexts added this way never share a name.
            int iIdx = Context.IndexOf(context);
            if (iIdx >= 0) Context[iIdx] = context;
            else Context.Add(context);
        }

        protected void CompileMakroPart(MakroPart part)
        {
            part.Compile(this);
        }

        public void Compile(MakroExpression expression)
        {
            // Brackets is a deferred Select, so each enumeration, including this one, creates
            // fresh MakroPart objects.
            foreach (var bracket in expression.Brackets)
            {
                CompileMakroPart(bracket);
            }
        }
    }

    public class MakroExpression : MarshalByRefObject
    {
        string _Expression;

        public MakroExpression(string expression)
        {
            this.Expression = expression;
        }

        public IEnumerable<MakroPart> Brackets { get; private set; }
        public string Expression
        {
            get { return _Expression; }
            // Protected, so only the constructor or a subclass re-parses; null or empty gives an
            // empty part list.
            protected set
            {
                _Expression = value;

                if (string.IsNullOrEmpty(value))
                {
                    Brackets = new List<MakroPart>();
                    return;
                }

                var bp = new BracketParser('{', '}');
                // The projection runs lazily and is repeated on every later enumeration of
                // Brackets.
                Brackets = bp.FindBrackedStrings(value, true).Select((s) => new MakroPart { ExpressionPart = s });
            }
        }
    }
}
