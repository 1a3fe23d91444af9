using FENRATRA.Talnedor.Git.DataModels;


namespace FENRATRA.Talnedor.Git {
  /// <summary>
  /// Command Abstraction and Mapping tool for Git
  /// </summary>
  public interface IGitOperations {
    /// <summary>
    /// return the git version for the implementation - ie cmdline or libgit2sharp
    /// </summary>
    /// <returns></returns>
    string GetVersion();

    /// <summary>
    /// Determines if the folder is a git repository - use .Git folder if the repository should have a .Git unusual for shared repositories
    /// optionally if the repository is marked invalid with a folder present the repository will try and reinitialise itself
    /// For consistency if the head is detached then it will create a detached HEAD branch called 
    /// </summary>
    /// <param name="folder"></param>
    /// <param name="tryReInit"></param>
    /// <param name="fixDetachedHead"></param>
    /// <returns>true if the folder has a valid repository, either pre-existing or after fixing detachedHEAD or re-initialising</returns>
    bool IsRepository(string folder, bool tryReInit = true, bool fixDetachedHead = true);

    /// <summary>
    /// initialises a new repository folder - if the folder already exist
    /// </summary>
    /// <param name="folder"></param>
    /// <returns></returns>
    bool InitialiseRepository(string folder);

    /// <summary>
    /// commit and add all files in the repository folder 
    /// This commit all option is offered as it is not used in commit level repositories and thus can be more
    /// consistent and quicker to manage.
    /// </summary>
    /// <param name="repoFolder"></param>
    /// <param name="message">The messages for the commit.
    /// this a multiline option - except the CmdLine does not support multiline, so it is removed
    /// - this should be checked by the command line interface</param>
    /// <param name="committer">By default gets the details from environmental variables</param>
    /// <param name="author">By default gets the details from environmental variables</param>
    void CommitAll(string repoFolder, string message, IVersionControlUser committer = null, IVersionControlUser author = null);

    /// <summary>
    /// Checkout a specific commit
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="commitId"></param>
    void CheckoutCommit(string repository, byte[] commitId);

    /// <summary>
    /// Checkout the head of a specific branch
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="branchName"></param>
    void CheckoutBranch(string repository, string branchName);

    /// <summary>
    /// Create a branch and checkout existing
    /// Creates the branch at the given commit
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="branchName"></param>
    /// <param name="commitId"></param>
    void CreateBranchAndCheckout(string repository, string branchName, byte[] commitId);

    /// <summary>
    /// create a branch at a commit in the repository
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="branchName"></param>
    /// <param name="commitId"></param>
    void CreateBranch(string repository, string branchName, byte[] commitId);

    /// <summary>
    /// returns a commit tree with all known commits in date order
    /// </summary>
    /// <param name="repository"></param>
    /// <returns></returns>
    CommitLog GetLog(string repository);

    /// <summary>
    /// compact file based database - could noticeably improve performance
    /// </summary>
    /// <param name="repository"></param>
    void GarbageCollect(string repository);
  }
}
