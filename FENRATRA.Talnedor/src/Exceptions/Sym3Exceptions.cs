/*
 * Two exception types over Sym3Exception that only pass a message on, so callers can catch
 * conversion and not-applicable failures apart.
 */
namespace FENRATRA.Talnedor.Exceptions
{
    public class Sym3ConversionException : Sym3Exception
    {
        public Sym3ConversionException(string message)
            : base(message)
        {

        }
    }

    public class Sym3NotApplicableException : Sym3Exception
    {
        public Sym3NotApplicableException(string message)
            : base(message)
        {

        }
    }
}
