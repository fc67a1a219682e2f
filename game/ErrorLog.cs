using UnityEngine;

public class ErrorLog  {
	//Strings that the console produces(These are the things you see in the log when an error occurs)
	public string logString;
	//The platform specific stack trace geneated at the end of it...
	public string stackTrace;
	//Hash of the log string, stack trace and version number
	public readonly int hashCode;

	public ErrorLog(string ls, string st)
	{
		logString = ls;
		stackTrace = st;
		// The version goes into the hash but not into Equals, so the same error from two versions
		// hashes apart and is counted separately.
		string erLog = logString + stackTrace + UIVersionText.VersionNum;
		this.hashCode = erLog.GetHashCode();
	}
	public override int GetHashCode ()
	{
		return this.hashCode;
	}
	/// <summary>
	/// Equality compares message and trace only; null fields throw here.
	/// </summary>
	public override bool Equals(object obj)
	{
		ErrorLog er = obj as ErrorLog;
		if (er == null) return false;		
		else return this.logString.Equals(er.logString) && this.stackTrace.Equals(er.stackTrace);			
	}
}
