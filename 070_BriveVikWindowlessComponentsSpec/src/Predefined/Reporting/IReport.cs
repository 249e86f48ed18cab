/*
 * Report component that is XML-serializable and disposable, with a master container, an iteration
 * controller and a validity check.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IReport: ILTComponent, IXmlSerializable, IDisposable
	{
		WindowlessContainer Master { get; }
		IIterationController IterationController { get; }

		bool IsValid();
	}
}
