/*
 * Runs readAction while the reader's ServiceProvider is replaced by a ServiceProviderOverwrite.
 * The wrapper is built from the old provider, the component and a check on its disposal. The
 * finally block puts the old provider back even when reading throws, and a null readAction simply
 * skips reading.
 */
using System;



using gm= BriveVik.Geometry;
using ltd= BriveVik.Drawing;
using lwc= BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Internal {
	public static class SerializationHelper {

		public static void ConnectOwnServices( LTXmlReaderHelper ltReader, WindowlessComponent wc, Action<LTXmlReaderHelper> readAction ) {

			ltReader.ServiceProvider= new ServiceProviderOverwrite( ltReader.ServiceProvider, wc, () => wc.IsDisposed );
			try {
				readAction?.Invoke( ltReader );
			} finally {
				ltReader.ServiceProvider= ((ServiceProviderOverwrite)ltReader.ServiceProvider).ParentServiceProvider;
			}
		}
	}
}
