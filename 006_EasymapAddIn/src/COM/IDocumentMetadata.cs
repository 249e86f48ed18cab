/*
 * Exposes document properties: descriptive strings such as title, author and keywords that can be
 * edited, and read-only save, creation, version and revision details.
 */
using System;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDocumentMetadata 
	{
		string Name{get;set;}
		string Caption{get;set;}
		string Title{get;set;}
		string Author{get;set;}
		string Subject{get;set;}
		string Keywords{get;set;}
		string Category{get;set;}
		string Status{get;set;}
		string Comments{get;set;}
		/// <summary>
		/// This field and the ones after it have no setters and can only be read here.
		/// </summary>
		string LastSavedBy{get;}
		DateTime LastSavedDate{get;}
		string	CreatedBy{get;}
		DateTime CreateDate{get;}
		string Version{get;}
		int Revision{get;}
	}
}
