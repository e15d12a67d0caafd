// Namespaces that TaxCertificateRepository, PayerService, MetricsRepository and WithholdingReturnRepository.RowMapping
// import but hold no type they use: declared here so that the imports resolve.
namespace MIS.Domain.Modules.Identity.Entities { }
namespace MIS.Application.Performance { }
namespace MIS.Application.Receivables { }
namespace MIS.Application.Reports { }
namespace MIS.Domain.CacheDBStrategy.TaxCertificate.DTO { }
namespace MIS.Domain.Exceptions { }
namespace MIS.Domain.Exceptions.Errors { }
namespace MIS.Domain.Filters { }
namespace MIS.Domain.Payer.Enum { }
namespace MIS.Domain.TaxCertificates.DTO { }
namespace MIS.Domain.TaxCertificates.RevenueCode { }
namespace MIS.Infrastructure.Data.Dapper { }
namespace MIS.Infrastructure.Helpers.Tables { }
namespace MIS.Application.PayerRegistration.Dto { }
namespace MIS.Domain.KPI { }
namespace MIS.Domain.DTO { }
namespace MIS.Domain.DTOs { }
namespace MIS.Application.Collection { }
namespace MIS.Domain.Common.Interfaces { }
namespace MIS.Domain.Common.Enum { }
namespace MIS.Application.Common.Extentions { }
namespace MIS.Application.DTOs.DSR.Request { }
namespace MIS.Application.Abstractions.ExternalServices.Identity { }
namespace MIS.Domain.Info { }
namespace MIS.Domain.User { }
namespace MIS.Domain.WithholdingReturnSourceSystem { }
