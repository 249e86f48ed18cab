/*
 * Exception type that forwards an optional message and inner exception to Exception.
 */
using System;
using System.Security.Cryptography;

namespace BriveVik.Easymap.App
{
  public class CommandLineParamException:Exception
	{ public CommandLineParamException() {}
	  public CommandLineParamException(string message,Exception innerException):
		base(message,innerException) {}
	  public CommandLineParamException(string message):base(message) {}
	}
}
