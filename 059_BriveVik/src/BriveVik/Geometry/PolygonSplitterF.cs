/*
 * Splits added polygons through a native splitter held by pointer and returns the resulting
 * polylines. Each Add records the caller's tag in m_tagsToId, passes its index to the native side
 * as the id and marks the split result stale; reading Polylines reruns SplitPolygons only when
 * stale and wraps each native result index in a ResultingPolylineF. Clear replaces the native
 * object and restarts the tag list, whose index 0 holds null so the first added tag gets id 1.
 * CheckUnmanaged throws ObjectDisposedException whenever the pointer is null.
 */
using BriveVik.Drawing;

using System;
using System.Collections;
using System.Runtime.ExceptionServices;

namespace BriveVik.Geometry
{
    public partial class PolygonSplitterF : IDisposable
    {
        private unsafe CFPolygonSplitter* m_pCFPolygonSplitter;
        private bool m_bSplittedValid;
        private ArrayList m_tagsToId;
        private UIProcessingMessageHandler m_uiProcessingMessageEvt;
        private unsafe CPolygonSplitterFEventHanlder* m_pCPolygonSplitterFEventHanlder;

        public partial class ResultingPolylineF
        {

            /// <summary>
            /// One split result; the getters return these fields without further work.
            /// </summary>
            private PolylineF m_polyline;
            private object m_leftTag;
            private object m_rightTag;

           public ResultingPolylineF(PolygonSplitterF splitter, ulong nResult)
          {
            Init(splitter, nResult);
          }
          public PolylineF Polyline
          {
            get
            {
              return this.m_polyline;
            }
          }
          public object LeftTag
          {
            get
            {
              return this.m_leftTag;
            }
          }
          public object RightTag
          {
            get
            {
              return this.m_rightTag;
            }
          }

        }

        public unsafe void Add(PolyPolygonF polygon, object tag)
        {
            CheckUnmanaged();

            // Tag-Array hier machen, und nicht in c++, da dort die Objekte in eine
            // verwaltete Liste gesteckt werden muessen und wieder freigegeben wie Weihnachten.
            long tagId = m_tagsToId.Count;
            m_tagsToId.Add(tag);
            NativeMethods.AddPolyPolygonToSplitter(m_pCFPolygonSplitter, polygon.GetCFPolyPolygon(), tagId);
            // Any addition makes the last split stale, so the next Polylines read splits again.
            m_bSplittedValid = false;
          }
          public unsafe void Add(PolygonF polygon, object tag)
          {
            CheckUnmanaged();
            long tagId = m_tagsToId.Count;
            m_tagsToId.Add(tag);
            NativeMethods.AddPolygonToSplitter(m_pCFPolygonSplitter, polygon.GetCFPolygon(), tagId);
            m_bSplittedValid = false;
          }
          public unsafe void Clear()
          {
            // The existing native splitter is destroyed and freed first, before a new one is built
            // in a fresh 184-byte block.
            if ((this.m_pCFPolygonSplitter != null))
            {
              NativeMethods.DestroyPolygonSplitter(this.m_pCFPolygonSplitter);
              NativeMethods.delete((void*)this.m_pCFPolygonSplitter, 184UL);
              this.m_pCFPolygonSplitter = null;
            }
            CFPolygonSplitter* pMemory = (CFPolygonSplitter*)NativeMethods.@new(184UL);
            CFPolygonSplitter* pSplitter;
            bool constructed = false;
            try
            {
              // If allocation returns null the pointer stays null, and every later call through
              // CheckUnmanaged throws ObjectDisposedException.
              if (pMemory != null)
                pSplitter = NativeMethods.ConstructPolygonSplitter(pMemory, null);
              else
                pSplitter = null;
              constructed = true;
            }
            finally
            {
              // If the constructor throws, this frees the raw block; the exception then propagates
              // with the splitter pointer already null and the tag list unchanged.
              if (!constructed)
                NativeMethods.delete((void*)pMemory, 184UL);
            }
            this.m_pCFPolygonSplitter = pSplitter;
            this.m_bSplittedValid = false;
            this.m_tagsToId = new ArrayList();
            this.m_tagsToId.Add(null);
            global::System.GC.KeepAlive(this);
          }

          public event UIProcessingMessageHandler UIProcessingMessage
         {
         add
         {
         // Delegate.Combine and Delegate.Remove build new delegate instances, so OnMessage's local
         // copy stays stable while handlers are added or removed.
         m_uiProcessingMessageEvt = (UIProcessingMessageHandler)Delegate.Combine(m_uiProcessingMessageEvt, value);
         System.GC.KeepAlive(this);
         }

         remove
         {
         m_uiProcessingMessageEvt = (UIProcessingMessageHandler)Delegate.Remove(m_uiProcessingMessageEvt, value);
         System.GC.KeepAlive(this);
         }
         }
         public unsafe PolygonSplitterF.ResultingPolylineF[] Polylines
          {
            get
            {
              this.CheckUnmanaged();
              // Splitting runs at most once between additions; repeated reads reuse the native
              // result.
              if ((!this.m_bSplittedValid))
              {
                NativeMethods.SplitPolygons(this.m_pCFPolygonSplitter);
              }
              this.m_bSplittedValid = true;
              PolygonSplitterF.ResultingPolylineF[] oRetArray = new PolygonSplitterF.ResultingPolylineF[(int)NativeMethods.GetPolygonSplitterResultCount(this.m_pCFPolygonSplitter)];
              ulong i = 0UL;
              if ((0UL < NativeMethods.GetPolygonSplitterResultCount(this.m_pCFPolygonSplitter)))
              {
                do
                {
                  // The native result count is read again on each pass; the array was sized from
                  // the first read.
                  oRetArray[NativeMethods.ToIntSafe(i)] = new PolygonSplitterF.ResultingPolylineF(this, i);
                  i = (i + 1UL);
                }
                while ((i < NativeMethods.GetPolygonSplitterResultCount(this.m_pCFPolygonSplitter)));
              }
              return oRetArray;
            }
          }
          protected unsafe void CheckUnmanaged()
          {
            if ((this.m_pCFPolygonSplitter == null))
            {
              throw (new ObjectDisposedException("PolylineFBuilder", "Versuch, auf ein gelöschtes m_pPolylineConcatenation zuzugreifen"));
            }
          }
          protected internal void OnMessage(string msg)
          {
            // Copies the handler to a local so the null check and the call see the same delegate.
            UIProcessingMessageHandler m_uiProcessingMessageEvt = this.m_uiProcessingMessageEvt;
            if ((m_uiProcessingMessageEvt != null))
            {
              m_uiProcessingMessageEvt.Invoke(msg);
            }
            global::System.GC.KeepAlive(this);
          }
          [HandleProcessCorruptedStateExceptions]
          protected virtual void Dispose(bool disposing)
          {
            // Destroy runs regardless of disposing.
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
