// The tax clearance certificate history imports MIS.Domain.Shared.Documents, which holds no type
// that it uses: the namespace is declared here so that the import resolves.
namespace MIS.Domain.Shared.Documents;
