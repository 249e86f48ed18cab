using System;
using System.Threading;
using System.Text;

namespace BriveVik.OGRWrapper
{
	/// <summary>
	/// Combines the quite complex functionality of the dataset both in pure ogr and in some cases
    /// in the use of the ogr library. It is created (not opened) using the open-static method of
    /// this class. It is recommended to use using() to make sure the class is correctly disposed
    /// even in cases of exception. When the DataSet is cloesed, all operations for every layer are
    /// finished. Layers created using the CreateLayer Method of the shapefile are automatically
    /// attached to the dataset.
	/// </summary>	
	public partial class Dataset : IDisposable
    {
        /// <summary>
        /// Reads the dataset pointer stored at the start of the native state. GetState throws if
        /// the dataset is disposed, and KeepAlive keeps this object reachable until the pointer has
        /// been read.
        /// </summary>
        protected internal unsafe GDALDataset* GetOGRDataset()
        {
            GDALDataset* pResult = *(GDALDataset**)GetState();
            GC.KeepAlive(this);
            return pResult;
        }
        private readonly DatasetNativeStateHandle m_nativeState;


		/// <summary>
		/// Disposal is rejected unless _Dispose is running (m_disposing above zero). That exception
		/// lets Close reach the native state during teardown.
		/// </summary>
		protected internal unsafe CDatasetNativeState* GetState()
		{
			if (m_bDisposed && (m_disposing == 0))
				throw new ObjectDisposedException("Dataset");
            
			// A released handle is rejected even when m_bDisposed is still false, for example
			// after a direct call to Close.
			if (m_nativeState.IsInvalid)
				throw new ObjectDisposedException("Das Layer wurde bereits geschlossen.");

            CDatasetNativeState* pResult = m_nativeState.ToNativeStatePointer();
            GC.KeepAlive(this);
            return pResult;
		}


		/// <summary>
		/// Counts teardown calls in progress. While it is above zero, GetState and CheckUnmanaged
		/// accept an object already marked disposed.
		/// </summary>
		private UInt32 m_disposing = 0;


		/// <summary>
		/// Prüft, ob es aufgelöst ist, d.h. die Resourcen geöeffnet sind.
		/// </summary>
		private Boolean m_bDisposed = false;

		/// <summary>
		/// flag, to control that Dataset resources are freed,
		/// when associated shapefile is a temporary copy
		/// </summary>
		private Boolean m_bIsTempCopy = false;

		/// <summary>
		/// Das Memory Pressure zur Unterstützung des Garbage Collectors.
		/// </summary>
		private UInt32 m_memoryPressure = 0;


		/// <summary>
		/// The flag is set before Close so that a re-entrant call skips this block. The counter
		/// covers Close's own access to the state. The flag is set again at the end, so an object
		/// whose handle was already invalid still counts as disposed.
		/// </summary>
		private void _Dispose()
		{
			if (!m_nativeState.IsInvalid && !m_bDisposed)
			{
				m_bDisposed = true;

				try
				{
					m_disposing++;
					this.Close();
				}
				finally
				{
					m_disposing--;
				} // finally

			}

			m_bDisposed = true;
        }
        private unsafe Encoding InternalDetectEncoding(sbyte* pstrFilename)
        {
            Encoding pResult = this.InternalDetectEncoding(pstrFilename, this.GetOGRDataset());
            GC.KeepAlive(this);
            return pResult;
        }

		/// <summary>
		/// Precondition for any native work: the caller is the creating thread, the object is not
		/// disposed outside teardown, and the dataset pointer is not null. The thread test comes
		/// first because the native library must only be used from the creating thread.
		/// </summary>
		internal unsafe void CheckUnmanaged()
		{
			if (m_nCreatedOnThread != Thread.CurrentThread.ManagedThreadId)
			{
				throw new InvalidOperationException("Dataset was created on another thread. This is not allowed.");
			}

			if (m_bDisposed && (m_disposing == 0))
				throw new ObjectDisposedException("Dataset");

			// GetState would throw ObjectDisposedException for an invalid handle. Testing
			// IsInvalid first turns that case into InvalidOperationException.
			if (m_nativeState.IsInvalid || (*(GDALDataset**)GetState() == null))
				throw new InvalidOperationException("Dataset not open");
		}


        // 2006-08-25 nach ISO verändert !!
        /// <summary>
		/// Returns the feature handling mode of the dataset. FeatureHandling.CloneFeature returns a copy
		/// that needn't to be disposed.
		/// </summary>
		protected internal FeatureHandling FeatureHandling
        {
            // Runs the full thread and open-state check, so reading this value from another thread
            // throws.
            get
            {
                this.CheckUnmanaged();
                return m_featureHandling;
            }
        }


		/// <summary>
		/// Sets or gets a default spatialreference for new layers created for this dataset,
		/// if no spatialreference is manually specified when creating a layer.
		/// </summary>
		public string DefaultSpatialReference
		{
			get
			{
				return m_defaultSpatialReference;
			}
		}


        /// <summary>
        /// Runs once, before any Dataset member is first used; the four Module1 setup calls run in
        /// exactly this order.
        /// </summary>
        static Dataset()
        {
            Module1.amv();
            Module1.bei();
            Module1.amw();
            Module1.amx();
        }


        /// <summary>
        /// Liefert eine Flag, die anzeigt, ob der Datensatz bereits freigegeben wurde.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_bDisposed;
            }
        }

        /// <summary>
        /// Schließt den Datensatz.
        /// </summary>
        public void Close()
        {
            // Releases the native handle, after which GetState throws. If Close runs on a thread
            // other than the creator, that thread's native thread-local storage is also cleared.
            this.m_nativeState.Dispose();

            if (this.m_nCreatedOnThread != Thread.CurrentThread.ManagedThreadId)
            {
                MemoryManagement.ClearThreadLocalMemory();
            }
        }

        /// <summary>
        /// Erstellt einen Layer ohne Namen.
        /// </summary>
        /// <param name="n">der Index</param>
        /// <returns>der erstellte Layer</returns>
        public Layer CreateLayer(int n)
        {
            // Passes a null spatial reference, so the rules of the full overload decide which
            // reference is used.
            return this.CreateLayer(n, null);
        }

        /// <summary>
        /// Erstellt einen Layer.
        /// </summary>
        /// <param name="layername">der Name des neuen Layer</param>
        /// <returns>der erstellte Layer</returns>
        public Layer CreateLayer(string layername)
        {
            return this.CreateLayer(layername, null);
        }

        /// <summary>
        /// Erstellt einen Layer.
        /// </summary>
        /// <param name="layername">der Name des neuen Layer</param>
        /// <param name="spatialReference">das Koordinatensystem, oder null</param>
        /// <returns>der erstellte Layer</returns>
        public unsafe Layer CreateLayer(string layername, string spatialReference)
        {
            this.CheckUnmanaged();

            Layer pResult = new Layer();

            // An explicit reference always wins. A null or empty one falls back to the dataset
            // default, except in metadata-only mode, where it is passed on as given.
            if (String.IsNullOrEmpty(spatialReference) && !m_bMetadataOnly)
            {
                spatialReference = this.m_defaultSpatialReference;
            }
            // Module1.bem is called with the dataset pointer both before and after the layer
            // opens. Each time the pointer is read afresh through GetState, which also throws if
            // the dataset was disposed in between.
            GDALDataset* pDataset = *(GDALDataset**)this.GetState();
            GC.KeepAlive(this);
            Module1.bem(pDataset);
            pResult.Open(this, layername, spatialReference);
            GDALDataset* pDataset2 = *(GDALDataset**)this.GetState();
            GC.KeepAlive(this);
            Module1.bem(pDataset2);

            GC.KeepAlive(this);

            return pResult;
        }

        /// <summary>
        /// Gibt den ursprünglichen Dateinamen an.
        /// </summary>
        public string Filename
        {
            get
            {
                return m_filename;
            }
        }

        /// <summary>
        /// Gibt den Namen der Resourcendatei an.
        /// </summary>
        public string TempFilename
        {
            get
            {
                return m_tmpFilename;
            }
        }


        /// <summary>
        /// Gets a flag that determins wether this data-source is opened and data is available.
        /// </summary>
        public unsafe bool IsOpen
        {
            get
            {
                int nIsOpen;
                // The IsInvalid test short-circuits, so GetState is never reached with a zero
                // handle.
                if (!this.m_nativeState.IsInvalid && *(GDALDataset**)this.GetState() != null)
                {
                    nIsOpen = 1;
                }
                else
                {
                    nIsOpen = 0;
                }
                GC.KeepAlive(this);
                return (byte)nIsOpen != 0;
            }
        }

        /// <summary>
        /// Gets a flag that indicates whether only metadata is loaded for this dataset.
        /// </summary>
        public bool MetadataOnly
        {
            get
            {
                return m_bMetadataOnly;
            }
        }

        /// <summary>
        /// Gibt an, ob der Datensatz eine temporäre Kopie ist.
        /// </summary>
        public bool IsTemporaryCopy
        {
            get
            {
                return m_bIsTempCopy;
            }
        }

        /// <summary>
        /// Liefert den genutzten Encoding.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return m_encoding;
            }
            set
            {
                m_encoding = value;
            }
        }

        /// <summary>
        /// Gets or sets a User-defined data.
        /// </summary>
        public object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }
        
		// 2006-08-25 alle Imgences zwischen den Regionen sind ISO-Anpassungen
        #region Ogr specific stuff


        private readonly ThreadLocal<Int32> m_featureEnumerationReentrancyCnt;


		/// <summary>
		/// Speichert, von welchem Thread der Datensatz erstellt wurde.
		///
		/// Der Datensatz muss von diesem Thread angesprochen werden, da ogr nicht thread-sicher ist.
		/// </summary>
		private Int32      m_nCreatedOnThread;


		/// <summary>
		/// Indicates, that everything but Metadata will be neglected.
		/// </summary>
		private bool       m_bMetadataOnly;


		/// <summary>
		/// Der Encoding.
		/// </summary>
		private Encoding   m_encoding;


		#endregion


        /// <summary>
        /// Der Dateiname.
        /// </summary>
        protected internal string            m_filename;


		/// <summary>
		/// Der Resourcendateiname.
		/// </summary>
		protected internal string            m_tmpFilename;


		/// <summary>
		/// Wie die Features behandelt werden sollen ??.
		/// </summary>
		protected internal FeatureHandling   m_featureHandling;


		/// <summary>
		/// Used by CreateLayer only when no reference is given and the dataset is not
		/// metadata-only.
		/// </summary>
		protected internal string            m_defaultSpatialReference;


        /// <summary>
        /// Benutzerdaten.
        /// </summary>
        protected internal object            m_tag;


		/// <summary>
		/// Removes resources from memory like the encryption-key that won't be needed in background any more.
		/// </summary>
		public void FreeTemporaryResources()
        {

        }


        /// <summary>
        /// Resourcen werden hier freigegeben.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // On an explicit dispose, the nested finally blocks make sure the reentrancy counter
            // and the native handle are both released, even if closing throws. With disposing
            // false, only _Dispose runs.
            if ( disposing )
            {
                try{
                        this._Dispose();
                    } finally{
                        try{
                            this.m_featureEnumerationReentrancyCnt.Dispose();
                        } finally{
                            // Disposing the handle again after Close has already done so is
                            // allowed; SafeHandle ignores repeated Dispose calls.
                            this.m_nativeState.Dispose();
                        }
                    }
            }
            else
            {
                this._Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
