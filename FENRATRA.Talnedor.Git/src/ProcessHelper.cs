using FENRATRA.Talnedor.Git.DataModels;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


namespace FENRATRA.Talnedor.Git
{
  internal static class ProcessHelper
  {
    internal static GitCmdResponse Execute(string exe,
                                           string args,
                                           string workingDirectory,
                                           Dictionary<string,string> environment = null,
                                           int timeout = 10000) {

      Process process = new Process();
      StringBuilder outputStringBuilder = new StringBuilder();
      StringBuilder errorStringBuilder = new StringBuilder();
      try {
        // option 1: run a system command
        process.StartInfo.FileName = exe;
        process.StartInfo.WorkingDirectory = workingDirectory;
        process.StartInfo.Arguments = args;

        // 2) capture stderr and stdout
        process.StartInfo.RedirectStandardError = true;
        process.StartInfo.RedirectStandardOutput = true;

        // 3) set the window to be run silent
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = false;

        process.EnableRaisingEvents = false;
        // Data is null at end of stream, so AppendLine adds one more empty line to each buffer.
        process.OutputDataReceived += (sender, eventArgs) => {
          outputStringBuilder.AppendLine(eventArgs.Data);
        };
        process.ErrorDataReceived += (sender, eventArgs) => {
          errorStringBuilder.AppendLine(eventArgs.Data);
        };

        // add environment as required
        if (environment != null && environment.Any()) {
          foreach (var kvp in environment) {
            // Values are set on top of the inherited environment, replacing only these keys.
            process.StartInfo.Environment[kvp.Key] = kvp.Value;
          }
        }

        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        // 4) wait at most for default timout 10 seconds before timing out the process
        if (!process.WaitForExit(timeout)) {
          process.Kill();
          throw new TimeoutException("ERROR: Process time out");
        }

        // WaitForExit(timeout) returns before the redirected output has been read; the untimed
        // WaitForExit() after it waits for both streams to end, so no output is lost.
        process.WaitForExit();
        process.CancelOutputRead();
        process.CancelErrorRead();

        // return results
        return new GitCmdResponse {
          GitCommand = args,
          WorkingFolder = workingDirectory,
          ExitCode = process.ExitCode,
          StandardOut = outputStringBuilder.ToString(),
          StandardError = errorStringBuilder.ToString()
        };
      }
      catch (Exception ex) {
        // return the error to the caller
        return new GitCmdResponse {
          GitCommand = args,
          WorkingFolder = workingDirectory,
          ExitCode = -1,
          StandardOut = outputStringBuilder.ToString(),
          StandardError = errorStringBuilder.ToString(),
          Exception = ex
        };

      }
      finally {
        process.Close();
      }
    }

    /// <summary>
    /// quote a value as a single command line argument
    /// </summary>
    internal static string QuoteArgument(string value) {
      if (value == null)
        value = string.Empty;
      // Backslashes before a quote are doubled and the quote escaped, following Windows argument
      // parsing; for example a"b becomes "a\"b".
      var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
      // Trailing backslashes are doubled so they do not escape the closing quote, for example
      // c:\dir\ becomes "c:\dir\\".
      escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
      return "\"" + escaped + "\"";
    }


    internal static CommitLog GetCommitLogFromFullerOutput(string stdoutlog) {

      var commitLog = new CommitLog();
      var logLines = stdoutlog.ToLines();

      for (int l = 0; l < logLines.Length; l++) {
        // 47 is "commit " (7) plus a 40-digit SHA.
        if (logLines[l].StartsWith("commit ") && logLines[l].Length >= 47) {
          // find the end using the next commit line - or the end of the logLines whichever is the first
          int j = 1;
          // The scan stops at the next commit header, so j counts the lines belonging to this
          // commit.
          while (l + j < logLines.Length && !(logLines[l + j].StartsWith("commit ") && logLines[l].Length >= 47)) {
            j++;
          }
          // construct a commitItem using the reminaing entries
          var commit = GetCommitFromLog(logLines.Skip(l).Take(j).ToArray());
          commitLog.Commits.Add(commit);

          // Skips the lines already consumed; the loop's own increment moves to the next header.
          l += j - 1;
        }
      }
      // including the head commit once the log and parents are sorted - cheaper and quicker to use git rev-parse HEAD

      return commitLog;
    }

    static CommitItem GetCommitFromLog(string[] loglines) {
      var commit = new CommitItem();

      var commitStr = loglines.FirstOrDefault(l => l.StartsWith("commit "));
      if (commitStr.IsNullOrEmpty()) {
        // not a commit ignore it
        return null;
      }

      // extract the commit as a byte array
      var id = new GitId(commitStr.Substring(7, 40).ToByteArray());
      commit.Id = id;

      var author = loglines.FirstOrDefault(l => l.StartsWith("Author:"));
      if (!author.IsNullOrEmpty()) {
        commit.Author = GetUserFromLog(author);

        var authorDate = loglines.FirstOrDefault(l => l.StartsWith("AuthorDate:"));
        if (!authorDate.IsNullOrEmpty()) {
          commit.Author.When = GetDateFromLog(authorDate);
        }
      }

      var committer = loglines.FirstOrDefault(l => l.StartsWith("Commit:"));
      if (!committer.IsNullOrEmpty()) {
        commit.Committer = GetUserFromLog(committer);

        var commitDate = loglines.FirstOrDefault(l => l.StartsWith("CommitDate:"));
        if (!commitDate.IsNullOrEmpty()) {
          commit.Committer.When = GetDateFromLog(commitDate);
        }
      }

      // message
      var messages = new List<string>();
      foreach (var msgline in loglines) {
        // Message lines are the ones indented by git log; trimming drops that indent along with
        // any deliberate leading spaces.
        if (msgline.StartsWith(" ") && msgline.Trim().Length > 0)
          messages.Add(msgline.Trim());
      }
      if (messages.Any()) {
        commit.MessageShort = messages[0];
        commit.Message = string.Join(Environment.NewLine, messages);
      }

      return commit;
    }

    internal static void GetCommitParents(string stdoutlog,ref CommitLog log) {
      // bulk processing to log in this form
      // 3d66e0aa4f1eeb3eab8685ec76e327aa2bc4e94a,69cc0c72b37e3ab183ebede4a0d0ff037579f218 e7d810a9740fe89e9f35dc9a8c1cd4bbdb7001d9
      var logLines = stdoutlog.ToLines();
      foreach (string line in logLines) {
        string[] lineItems = line.Split(',');
        if (lineItems.Length >= 2) {
          if (!lineItems[1].IsNullOrEmpty()) {
            // Parents are space separated; a root commit has an empty field and is skipped.
            var parentStrs = lineItems[1].Split(' ');

            var commit = log.Commits.FirstOrDefault(c => c.Id.Sha.Equals(lineItems[0], StringComparison.InvariantCultureIgnoreCase));
            if (commit != null) {
              foreach (var parentStr in parentStrs) {
                commit.Parents.Add(new GitId(parentStr.ToByteArray()));
              }
            }
          }
        }
      }

    }



    static GitUser GetUserFromLog(string logline) {
      GitUser user = null;
      // turn this stirng commit into an object
      if (logline.StartsWith("Author:") || logline.StartsWith("Commit:")) {
        user = new GitUser();
        // 7 is the length of both "Author:" and "Commit:"; the email is taken from between the
        // first < and the last >.
        var userSubString = logline.Substring(7).Trim();
        var idxBracket = userSubString.IndexOf('<');
        if (idxBracket >= 0) {
          var endBracket = userSubString.LastIndexOf('>');
          if (endBracket <= 0)
            endBracket = userSubString.Length;
          user.EMail = userSubString.Substring(idxBracket + 1, endBracket - idxBracket - 1);
          userSubString = userSubString.Substring(0, idxBracket).Trim();
        }
        user.Name = userSubString;
      }

      return user;
    }

    static DateTimeOffset GetDateFromLog(string logstring) {
      // example: "Tue May 21 09:03:00 2024 +1000"
      if (logstring.StartsWith("AuthorDate:") || logstring.StartsWith("CommitDate:")) {
        var dtstr = logstring.Substring(11).Trim();
        // The pattern matches git's default date, for example "Tue May 21 09:03:00 2024 +1000";
        // the invariant culture is used, so English day and month names are expected.
        return DateTimeOffset.ParseExact(dtstr, "ddd MMM d HH:mm:ss yyyy zzz", CultureInfo.InvariantCulture);
      }
      else
        return DateTimeOffset.MinValue;
    }


  }
}
