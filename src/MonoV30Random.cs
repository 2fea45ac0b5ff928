/*
 * Produces a repeatable stream of pseudo-random numbers from a 56-slot integer table, seeded from
 * the clock or a given int. The constructor fills and stirs the table from the seed; Sample then
 * steps two cursors through slots 1 to 55, stores their difference back and scales it to a double,
 * and every Next method and NextBytes derives its value from Sample.
 */
using System;
using Keplerth;

public class MonoV30Random
{
    public MonoV30Random()
        : this(System.Environment.TickCount)
    {
    }

    const int MBIG = int.MaxValue;
    const int MSEED = 161803398;
    int[] SeedArray = new int[56];
    int inext;
    int inextp;

    public MonoV30Random(int Seed)
    {
        // Math.Abs throws for int.MinValue, so that seed goes through MBIG instead.
        if (Seed == int.MinValue)
        {
            Seed = MSEED - Math.Abs(MBIG);
        }
        else
        {
            Seed = MSEED - Math.Abs(Seed);
        }
        SeedArray[55] = Seed;
        int num2 = 1;
        for (int i = 1; i < 55; i++)
        {
            // Stepping by 21 modulo 55 visits each of slots 1 to 54 exactly once, spreading
            // consecutive values across the table.
            int index = (21 * i) % 55;
            SeedArray[index] = num2;
            num2 = Seed - num2;
            if (num2 < 0)
            {
                num2 += MBIG;
            }
            Seed = SeedArray[index];
        }
        // Four mixing passes subtract from each slot the slot 31 ahead, wrapping within 1..55, and
        // add MBIG back whenever the result turns negative.
        for (int j = 1; j < 5; j++)
        {
            for (int k = 1; k < 56; k++)
            {
                SeedArray[k] -= SeedArray[1 + ((k + 30) % 55)];
                if (SeedArray[k] < 0)
                {
                    SeedArray[k] += MBIG;
                }
            }
        }
        inext = 0;
        inextp = 31;
    }

    protected virtual double Sample()
    {
        int num;
        if (++inext >= 56)
        {
            inext = 1;
        }
        if (++inextp >= 56)
        {
            inextp = 1;
        }
        num = SeedArray[inext] - SeedArray[inextp];
        if (num < 0)
        {
            num += MBIG;
        }
        SeedArray[inext] = num;
        return num * 4.6566128752457969E-10;
    }

    public virtual int Next()
    {
        return (int)(Sample() * int.MaxValue);
    }

    public virtual int Next(int maxValue)
    {
        if (maxValue < 0)
        {
            return 0;
        }
        return (int)(Sample() * maxValue);
    }

    public virtual int Next(int minValue, int maxValue)
    {
        if (minValue > maxValue)
        {
            return 0;
        }
        unchecked
        {
            uint num = (uint)(maxValue - minValue);
            // Next(5,6) gives num 1 and returns 5; Next(3,5) with Sample 0.6 gives 3 + 1 = 4; the
            // uint span lets ranges wider than int.MaxValue work.
            if (num <= 1)
            {
                return minValue;
            }
            return (int)((long)(ulong)(uint)(Sample() * num) + minValue);
        }
    }

    public virtual void NextBytes(byte[] buffer)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = (byte)(Sample() * 256.0);
        }
    }

    public virtual double NextDouble()
    {
        return Sample();
    }
}
