/*
 * Holds at most one pending pipe-connect resolver in a slot that Make and Take swap atomically, so
 * a caller can claim it only once.
 */
namespace PELROLIN.Revit.Tools.Cmd.PipeConnection
{
    public class RequestForPipeConnect
    {
        public ResolverForPipeConnect Take()
        {
            // Clears the slot while returning its value, so a second Take without a new Make
            // returns null.
            return System.Threading.Interlocked.Exchange( ref m_resolver, null );
        }
        public void Make( ResolverForPipeConnect resolver )
        {
            System.Threading.Interlocked.Exchange( ref m_resolver, resolver );
        }
        private ResolverForPipeConnect m_resolver = null;
    }
}
