using System;

namespace NewMath.Algebra
{
    public class PrimeFactorization
    {
        public struct Factor
        {
            public double Base;
            public double Power;
        }

        public static bool IsPrime(long number)
        {
            bool isPrime;
            var found = false;
            // Numbers below 2 (1, 0 and negatives) are not prime.
            if (number < 2)
            {
                isPrime = false;
            }
            // The only even number treated as prime is 2.
            else if ((number & 1) == 0)
            {
                isPrime = number == 2;
            }
            else
            {
                var sqrt = (int)Math.Sqrt(number);
                // Trial division by odd divisors from 3 up to the square root; the loop stops at
                // the first exact divisor.
                for (double t = 3; (t <= sqrt) && !found; t += 2)
                {
                    if (number % (long)t == 0)
                        found = true;
                }
                isPrime = !found;
            }
            return isPrime;
        }
        public static Factor[] Factorize(int number)
        {
            // Index of the last entry used; the first factor found goes to index 0.
            int lastIndex = -1;
            int f = 0;
            int divisor = 2;
            double q = 0;
            Factor[] lst = new Factor[32];
            double counted = 0;
            f = number;
            // Divides out the smallest divisors until the remainder is prime or 1. The divisor runs
            // 2, 3, 5, 7, 9 and so on; odd composite divisors never divide, because their prime
            // factors are already gone.
            while (f > 1 && !IsPrime(f))
            {
                q = ((double)f / divisor);
                if (q == (int)q)
                {
                    // Repeats of the same divisor raise its power instead of adding a new entry.
                    if (divisor == counted)
                        lst[lastIndex].Power += 1;
                    else
                    {
                        counted = divisor;
                        lastIndex++;
                        lst[lastIndex].Base = divisor;
                        lst[lastIndex].Power = 1;
                    }
                    f /= divisor;
                }
                else
                {
                    divisor = divisor != 2 ? divisor + 2 : 3;
                }
            }
            if (f > 1)
            {
                // For 18: 2 is divided out, then 3 leaves f = 3, which equals the last base, so 3
                // gets power 2.
                if (f == counted)
                    lst[lastIndex].Power += 1;
                else
                {
                    lastIndex++;
                    lst[lastIndex].Base = f;
                    lst[lastIndex].Power = 1;
                }
            }
            // Trims the array down to the entries that were used.
            Array.Resize(ref lst, lastIndex + 1);
            return lst;
        }
    }
}
