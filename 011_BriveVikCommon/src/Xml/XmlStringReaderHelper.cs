/*
 * Parses an XML string through one reader helper per PrepareRead and EndRead pair. PrepareRead
 * builds the reader and, with the default RequiredReaderState, calls ReadElements at once. With
 * BeforeReadWriteElements that call is deferred to EndRead, so the caller can use the helper
 * first. EndRead disposes the readers and clears the state, so the instance can be used again.
 */
using System;
using System.IO;
using System.Xml;


namespace BriveVik.Common.Xml
{
	public class XmlStringReaderHelper
	{
		public XmlStringReaderHelper() {}

		public XmlStringReaderHelper(ReaderWriterStates requiredReaderState)
		{
			RequiredReaderState = requiredReaderState;
		}

		StringReader Reader { get; set; }

		EvtaRix TextReader { get; set; }

		LTXmlReaderHelper LTXmlReaderHelper { get; set; }

		public ReaderWriterStates RequiredReaderState { get; set; }

		public LTXmlReaderHelper PrepareRead(string s)
		{
			// A second PrepareRead without an EndRead in between throws.
			if (TextReader != null || Reader != null)
			{
				throw new InvalidOperationException("Mehrfaches PrepareWrite");
			}

			Reader = new StringReader(s);
			TextReader = new EvtaRix(Reader);
			TextReader.WhitespaceHandling = WhitespaceHandling.None;

			LTXmlReaderHelper = new LTXmlReaderHelper(TextReader);

			if (RequiredReaderState == default(ReaderWriterStates))
			{
				LTXmlReaderHelper.ReadElements();
			}

			return LTXmlReaderHelper;
		}

		public void EndRead()
		{
			if (TextReader == null || Reader == null || LTXmlReaderHelper == null)
			{
				throw new InvalidOperationException("EndRead ohne PrepareRead");
			}

			if (RequiredReaderState == ReaderWriterStates.BeforeReadWriteElements)
			{
				LTXmlReaderHelper.ReadElements();
			}

			LTXmlReaderHelper = null;
			TextReader.Dispose();
			TextReader = null;
			Reader.Dispose();
			Reader = null;
		}
	}
}
