/*
 * Holds the outcome of one git command line run: the arguments, working folder, exit code,
 * captured output and any exception raised.
 */
using System;

namespace FENRATRA.Talnedor.Git.DataModels
{
  public class GitCmdResponse
  {
    public string GitCommand { get; set; }
    public string WorkingFolder { get; set; }
    public int ExitCode { get; set; }
    public string StandardOut { get; set; }
    public string StandardError { get; set; }
    public Exception Exception { get; set; }

    public GitCmdResponse(string cmdStr, string workingFolder, int exitCode, string stdOut, string stdErr, Exception ex = null)
    {
      GitCommand = cmdStr;
      WorkingFolder = workingFolder;
      ExitCode = exitCode;
      StandardError = stdErr;
      StandardOut = stdOut;
      Exception = ex;
    }

    /// <summary>
    /// Leaves the strings null and ExitCode at zero until the caller sets the properties.
    /// </summary>
    public GitCmdResponse()
    {
      Exception = null;
    }
  }
}
