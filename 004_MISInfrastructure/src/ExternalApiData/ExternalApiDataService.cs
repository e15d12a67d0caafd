/*
 * Imports tax payer, tax agent, collection, budget and related records by delegating to injected
 * services and repositories. The Fetch methods read payer or agent DTOs through ApiService. The
 * matching Update methods then commit the unit of work. The ExternalDB methods and the budget
 * method each forward one call to a service. CacheAllDataAsync runs a chosen set of save steps,
 * selected by a bit-flag setting. A static semaphore lets only one such run proceed at a time
 * across every instance.
 */
using MIS.Application.Abstractions.ExternalApiData;
using MIS.Application.Collections;
using MIS.Application.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Application.RevenueAndBudget;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Collections.Collection;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxReturns;
using MIS.Domain.WithholdingReturn;
using MIS.Infrastructure.Helpers;
using MIS.Infrastructure.Services;
using Microsoft.Extensions.Options;

namespace MIS.Infrastructure.ExternalApiData
{
    internal class ExternalApiDataService : IExternalApiDataService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IPayerService _payerService;
        private readonly IAgencyRepository _agencyRepository;
        private readonly ApiService _apiService;
        private readonly ICollectionService _collectionService;
        private readonly IRevenueAndBudgetService _revenueAndBudgetService;
        private readonly ICollectionReportRepository _collectionReportRepository;
        private readonly IWithholdingReturnRepository _withholdingReturnRepository;
        private readonly IAssessmentRepository _assessmentRepository;
        private readonly ITaxReturnRepository _taxReturnRepository;
        private readonly ITaxCertificateRepository _taxCertificateRepository;
        private readonly string _payerEndpoint = "http://services.revenue.example/PayerRegistrationService/api/reg/payers/DTSS";
        private readonly string _agentEndpoint = "http://services.revenue.example/PayerRegistrationService/api/reg/agents/DTSS";
        private readonly IOptions<AppSettings> _appSettings;

        public ExternalApiDataService(
            IUnitOfWork unitOfWork, IAgencyRepository agencyRepository,
            ApiService apiService, IPayerService payerService,
            ICollectionReportRepository collectionReportRepository,
            ICollectionService collectionService,
            IRevenueAndBudgetService revenueAndBudgetService,
            IWithholdingReturnRepository withholdingReturnRepository,
            IAssessmentRepository assessmentRepository,
            ITaxReturnRepository taxReturnRepository,
            ITaxCertificateRepository taxCertificateRepository,
            IOptions<AppSettings> appSettings)
        {
            _appSettings = appSettings;
            _unitOfWork = unitOfWork;
            _agencyRepository = agencyRepository;
            _apiService = apiService;
            _payerService = payerService;
            _collectionService = collectionService;
            _revenueAndBudgetService = revenueAndBudgetService;
            _collectionReportRepository = collectionReportRepository;
            _withholdingReturnRepository = withholdingReturnRepository;
            _assessmentRepository = assessmentRepository;
            _taxReturnRepository = taxReturnRepository;
            _taxCertificateRepository = taxCertificateRepository;
        }

        /// <summary>
        /// The fetch runs first; if it throws, the update step never runs and nothing is committed.
        /// </summary>
        public async Task ProcessTaxAgentDataAsync()
        {
            var data = await FetchTaxAgentDataFromMicroservicesAsync();
            await UpdateTaxAgentDatabaseAsync(data);
        }

        public async Task ProcessTaxPayerDataAsync()
        {
            var data = await FetchTaxPayerDataFromMicroservicesAsync();
            await UpdateTaxPayerDatabaseAsync(data);
        }

        /// <summary>
        /// CancellationToken.None is passed, so a caller cannot cancel this import.
        /// </summary>
        public async Task ProcessTaxAgentFromExternalDBDataAsync()
        {
            await _payerService.SaveTaxAgentRegsAsync(CancellationToken.None);
        }

        public async Task ProcessTaxPayerFromExternalDBDataAsync()
        {
            await _payerService.SaveTaxPayerRegsAsync(CancellationToken.None);
        }

        public async Task SetupTaxOfficeMonthlyBudgetAsync()
        {
            await _revenueAndBudgetService.SetupRevenueOfficeBudget();
        }
        

        public async Task ProcessCollectionReportFromExternalDBDataAsync()
        {
            await _collectionService.SaveCollectionReportsAsync(CancellationToken.None);
        }

        /// <summary>
        /// A null response raises an Exception inside the try block, so it is caught by the general
        /// handler below, logged as "Unexpected error" and rethrown. An HttpRequestException is
        /// logged and wrapped in a new Exception that keeps it as the inner exception.
        /// </summary>
        public async Task<IEnumerable<TaxPayerDto>> FetchTaxPayerDataFromMicroservicesAsync()
        {
            try
            {
                var response = await _apiService.GetResponseAsync<PayerDataResponse<TaxPayerDto>>("PayerRegistration", $"payers/DTSS");
                if (response == null) throw new Exception("No data returned from microservice.");

                return response.Data;
            }
            catch (HttpRequestException ex)
            {
                Console.Error.WriteLine("Request error: " + ex.Message);
                throw new Exception("Error occurred while fetching data from microservice.", ex);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Unexpected error: " + ex.Message);
                // Uses a bare throw, so the original exception and its stack trace reach the
                // caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Commits whatever changes are pending on the unit of work; the body never reads the DTOs
        /// passed in.
        /// </summary>
        public async Task UpdateTaxPayerDatabaseAsync(IEnumerable<TaxPayerDto> taxPayerDtos)
        {
            await _unitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// Follows the same pattern as the payer fetch, but uses the "agents/DTSS" path and
        /// TaxAgentDataDto items.
        /// </summary>
        public async Task<IEnumerable<TaxAgentDataDto>> FetchTaxAgentDataFromMicroservicesAsync()
        {
            try
            {
                var response = await _apiService.GetResponseAsync<PayerDataResponse<TaxAgentDataDto>>("PayerRegistration", $"agents/DTSS");
                if (response == null) throw new Exception("No data returned from microservice.");

                return response.Data;
            }
            catch (HttpRequestException ex)
            {
                Console.Error.WriteLine("Request error: " + ex.Message);
                throw new Exception("Error occurred while fetching data from microservice.", ex);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Unexpected error: " + ex.Message);
                throw;
            }
        }

        public async Task UpdateTaxAgentDatabaseAsync(IEnumerable<TaxAgentDataDto> taxAgentDataDtos)
        {
            await _unitOfWork.SaveChangesAsync();
        }

        /// <summary>
        /// The semaphore is static, with an initial and maximum count of 1, so all instances of
        /// this service share one lock.
        /// </summary>
        private static readonly SemaphoreSlim _cacheLock = new(1, 1);
        private static bool _isCacheRunning = false;

        /// <summary>
        /// Bit 0 (value 1) has no member, so a setting of 1 selects no steps. For example, 6 is 2|4
        /// and runs the payer registrations and collection reports, while 254 runs all seven steps.
        /// </summary>
        [Flags]
        public enum ServiceFlags
        {
            None = 0,
            SaveTaxPayerRegs = 1 << 1,         // 2
            SaveCollectionReports = 1 << 2,    // 4
            SaveTaxAgentRegs = 1 << 3,         // 8
            SaveAssessments = 1 << 4,          // 16
            SaveWithholdingRecords = 1 << 5,   // 32
            SaveCertificates = 1 << 6,         // 64
            SaveTaxReturns = 1 << 7            // 128
        }

        public async Task CacheAllDataAsync(CancellationToken cancellationToken)
        {
            // Wait(0) tries to take the lock without waiting; if another run holds it, this call
            // returns at once and is skipped rather than queued.
            if (!_cacheLock.Wait(0)) return;

            try
            {
                if (_isCacheRunning) return;

                _isCacheRunning = true;

                // The integer setting is cast straight to the enum. Bits without a named member
                // have no effect, because only the seven named flags are tested below.
                int executionFlag = _appSettings.Value.CacheExecutionFlag;
                var flags = (ServiceFlags)executionFlag;

                // Steps run one after another in this fixed order; an exception stops all later
                // steps and propagates after the finally block.
                if (flags.HasFlag(ServiceFlags.SaveTaxPayerRegs))
                    await _payerService.SaveTaxPayerRegsAsync(cancellationToken);

                // Collection reports here go through the repository, not through the collection
                // service used by ProcessCollectionReportFromExternalDBDataAsync.
                if (flags.HasFlag(ServiceFlags.SaveCollectionReports))
                    await _collectionReportRepository.SaveCollectionReportsAsync(cancellationToken);

                if (flags.HasFlag(ServiceFlags.SaveTaxAgentRegs))
                    await _payerService.SaveTaxAgentRegsAsync(cancellationToken);

                if (flags.HasFlag(ServiceFlags.SaveAssessments))
                    await _assessmentRepository.SaveAssessmentsAsync(cancellationToken);

                if (flags.HasFlag(ServiceFlags.SaveWithholdingRecords))
                    await _withholdingReturnRepository.SaveWithHoldinRecordsAsync(cancellationToken);

                if (flags.HasFlag(ServiceFlags.SaveCertificates))
                    await _taxCertificateRepository.SaveCertificatesAsync(cancellationToken);

                if (flags.HasFlag(ServiceFlags.SaveTaxReturns))
                    await _taxReturnRepository.SaveTaxReturnsAsync(cancellationToken);
            }
            finally
            {
                // Both resets happen in finally, so a failed step still clears the flag and frees
                // the lock for the next call.
                _isCacheRunning = false;
                _cacheLock.Release();
            }
        }



    }


}
