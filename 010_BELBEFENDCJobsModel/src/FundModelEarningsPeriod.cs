/*
 * One period's nullable earnings amount, with the period number held as a byte.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class FundModelEarningsPeriod
    {
        public decimal? Earnings { get; set; }

        public byte Period { get; set; }
    }
}
