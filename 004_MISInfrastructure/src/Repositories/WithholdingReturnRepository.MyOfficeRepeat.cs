/*
 * Adds a private nested type to the repository's partial class, visible only inside that class.
 */
using MIS.Domain.WithholdingReturn;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository : IWithholdingReturnRepository
    {
        private class MyOffice
        {
            /// <summary>
            /// Does nothing, so instances carry no state.
            /// </summary>
            public MyOffice()
            {
            }
        }
    }
}
