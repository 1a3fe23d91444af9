using System;

namespace FENRATRA.Talnedor.Git
{
  /// <summary>
  /// A Singleton which will initialise an implementation of the IGitOperation interface allowing management of
  /// Git repositories at global or individual model level - this will by default try to use the command line implementation
  /// unless the environment variable TALNEDOR_GIT_EXE is set to something that fails to work. If this happens then a fallback is
  /// to attempt to use the LibGit2Sharp version of Git in a unmanaged memory function.
  /// 
  /// The objective of this centralized management is to be able centrally adjust the used libraries to solve the problem at host
  /// level by amending the fallbacks and addy additional IGitOperation interfaces at any time.
  /// Platforms meeting the requirements of LibGit2Sharp may have to implement an alternative process path in the future.
  /// ie: .Net Standard / MacOS / iPad / Android
  /// 
  /// 
  /// </summary>
  public sealed class GitService {
    /// <summary>
    /// Lazy makes construction thread safe and runs the git probe only once per process.
    /// </summary>
    static readonly Lazy<GitService> lazyService =
      new Lazy<GitService>(()=>new GitService());

    string _gitExe;
    bool _gitInstalled;
    IGitOperations _gitImplementation;

    /// <summary>
    /// The path comes only from the machine-level variable and defaults to git.exe on the PATH.
    /// </summary>
    GitService() {
      // read the global setting - this should be set whenever installing on a host
      _gitExe = Environment.GetEnvironmentVariable("TALNEDOR_GIT_EXE", EnvironmentVariableTarget.Machine);
      if (_gitExe.IsNullOrEmpty()) {
        _gitExe = "git.exe";
      }

      var gitCmdline = new GitCmdLineImplementation(_gitExe);
      // A non-empty version string is the only proof used that the executable runs; otherwise the
      // library implementation is chosen.
      var ver = gitCmdline.GetVersion();
      _gitInstalled = !string.IsNullOrEmpty(ver);
      if (_gitInstalled) {
        _gitImplementation = new GitCmdLineImplementation(_gitExe);
        return;
      }

      // try and use the git library version
      _gitImplementation = new GitLibraryImplementation();
    }

    /// <summary>
    /// Every caller shares this one implementation, including its LastCommand state on the command
    /// line version.
    /// </summary>
    public static IGitOperations Instance { get => lazyService.Value._gitImplementation; }
  }
}
