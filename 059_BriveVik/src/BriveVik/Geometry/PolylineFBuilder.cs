/*
 * Joins line segments into polylines through a native concatenation object held by pointer,
 * alongside a second native pointer to a vector of concatenation objects. Segments are added
 * first, Concatenate runs the native join at most once, and ForcePolygons reads or writes a native
 * flag. Every native access first passes CheckUnmanaged, which throws ObjectDisposedException if
 * either pointer is null.
 */
using BriveVik.Drawing;

using System;
using System.Runtime.ExceptionServices;

namespace BriveVik.Geometry
{
        /// <summary>
        /// Plain data holder pairing an inserted line index with a concatenation direction.
        /// </summary>
        public class PolylineFBuilderConcatenationInfo
        {
          public uint InsertedLineIndex;
          public ConcatenationDirection Direction;

        public PolylineFBuilderConcatenationInfo()
        {
        }
        }

          public partial class PolylineFBuilder : IDisposable
          {
            private unsafe CPolylineConcatenation* m_pPolylineConcatenation;
            private unsafe StdInterop.ConcatObjectVector* m_pConcatObjects;
            private bool m_bConcatenated;

            public PolylineFBuilder(int capacity)
            {
                Init(capacity);
            }
          /// <summary>
          /// Without an argument the builder is initialized with a capacity of 25000.
          /// </summary>
          public PolylineFBuilder()
          {
            Init(25000);
          }
          public void Add(LineF line)
          {
            // Forwards the line's start and end point to the two-point Add.
            Add(line.Start, line.End);
            global::System.GC.KeepAlive(this);
          }
          public unsafe void Concatenate()
          {
            CheckUnmanaged();
            // A second call throws InvalidOperationException, so one builder concatenates only
            // once.
            if (this.m_bConcatenated)
            {
              throw (new InvalidOperationException("Concatenate wurde bereits aufgerufen."));
            }
            NativeMethods.ConcatenatePolylines(this.m_pPolylineConcatenation);
            this.m_bConcatenated = true;
          }
          public unsafe bool ForcePolygons
          {
            get
            {
              this.CheckUnmanaged();
              bool result0_ = NativeMethods.GetForcePolygons(this.m_pPolylineConcatenation);
              global::System.GC.KeepAlive(this);
              return result0_;
            }
            set
            {
              this.CheckUnmanaged();
              NativeMethods.SetForcePolygons(this.m_pPolylineConcatenation, value);
              global::System.GC.KeepAlive(this);
            }
          }
          protected unsafe void CheckUnmanaged()
          {
            if ((this.m_pPolylineConcatenation == null))
            {
              throw (new ObjectDisposedException("PolylineFBuilder", "Versuch, auf ein gelöschtes m_pPolylineConcatenation zuzugreifen"));
            }
            if ((this.m_pConcatObjects == null))
            {
              throw (new ObjectDisposedException("PolylineFBuilder", "Versuch, auf ein gelöschtes m_pConcatObjects zuzugreifen"));
            }
          }

          [HandleProcessCorruptedStateExceptions]
          protected virtual void Dispose(bool disposing)
          {
            // Destroy runs regardless of disposing; Dispose then suppresses finalization.
            Destroy();
          }
          public void Dispose()
          {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
          }
        }
}
