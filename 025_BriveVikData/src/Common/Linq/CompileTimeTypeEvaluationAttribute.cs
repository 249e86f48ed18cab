using System;
// ReSharper disable UnusedMember.Global

namespace BriveVik.Data.Common.Linq {
    /// <summary>
    /// Marks this property as needed for compile time expression result type evaluation.
    /// The type of LINQ expressions is defined at runtime by the compiler, and a few operations can't be analysed at such.
    /// Marking such an operation with this attribute allows the calculation of this result type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class CompileTimeTypeEvaluationAttribute : Attribute {
    }
} 
