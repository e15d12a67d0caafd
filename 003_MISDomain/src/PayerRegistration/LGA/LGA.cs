/*
 * Records an LGA with its typed code, typed name and a plain integer StateId. The full constructor
 * sets these, and the parameterless one leaves them unset.
 */
namespace MIS.Domain.PayerRegistration.LGA
{
    public class LGA : Abstractions.Entity<LgaId>
    {
        public LgaCode LgaCode { get; private set; }
        public LgaName LgaName { get; private set; }
        public int StateId { get; private set; }

        public LGA(LgaId id, LgaCode lgaCode, LgaName lgaName, int stateId) : base(id)
        {
            LgaCode = lgaCode;
            LgaName = lgaName;
            StateId = stateId;
        }

        public LGA(){}
    }
}
