using Xunit;
namespace FENRATRA.Tests.Git { public class Placeholder { [Fact] public void Builds() { } } }
