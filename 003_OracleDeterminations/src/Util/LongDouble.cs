/*
 * Wraps a decimal so that chains of multiply, divide, add and subtract run in decimal arithmetic;
 * doubles are converted only on construction and in DoubleValue. Each operation returns a new
 * instance and leaves both operands unchanged.
 */
namespace Oracle.Determinations.Util
{
    /// <summary>
    /// 
    /// Implements a Portable higher-precision floating point number.
    /// Uses decimal class to carry out floating point math.
    /// 
    /// </summary>
    public class LongDouble
    {
        decimal val;

        public LongDouble(double val)
        {
            // The explicit double-to-decimal conversion throws OverflowException for NaN,
            // infinities and values beyond decimal's range.
            this.val = (decimal)val;
        }

        LongDouble(decimal val)
        {
            this.val = val;
        }

        public double DoubleValue()
        {
            return (double)this.val;
        }

        public LongDouble Multiply(LongDouble second)
        {
            return new LongDouble(this.val * second.val);
        }

        public LongDouble Divide(LongDouble second)
        {
            // A zero divisor throws DivideByZeroException.
            return new LongDouble(this.val / second.val);
        }

        public LongDouble Add(LongDouble second)
        {
            return new LongDouble(this.val + second.val);
        }

        public LongDouble Subtract(LongDouble second)
        {
            return new LongDouble(this.val - second.val);
        }
    }
}
