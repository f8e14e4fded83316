/*
 * Checks three small data types directly, without the game: a counter that sums only its last few
 * samples, a bit array spread over several longs, and the comparisons of an operating system
 * version.
 */
using Xunit;

// The engine stand-in is one process-wide player, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class DataStructureTests
    {
        [Fact]
        public void DpsCounterKeepsTheSumOfTheLastSamplesOnly()
        {
            var counter = new DPSCounter(3);
            counter.Add(1);
            counter.Add(2);
            Assert.Equal(3, counter.Sum);
            // With room for 3 samples, adding 3 and 10 drops the 1, so the sum is 2 + 3 + 10 = 15.
            counter.Add(3);
            counter.Add(10);
            Assert.Equal(15, counter.Sum);
        }

        [Fact]
        public void BitArraySpansSeveralLongsAndRefusesIndexesPastItsCount()
        {
            var bits = new PGBitArray(100);
            bits[70] = true;
            Assert.True(bits[70]);
            // Bit 70 lies in the second long (70 / 64 = 1), at bit 70 - 64 = 6.
            Assert.Equal(1L << 6, bits.LongValues[1]);
            bits[70] = false;
            Assert.False(bits[70]);
            // Index 100 is one past a count of 100, so reading it throws.
            Assert.Throws<System.IndexOutOfRangeException>(() => bits[100]);
        }

        [Fact]
        public void TwoNullOperatingSystemVersionsAreEqual()
        {
            iOSOperatingSystemVersion none = null;
            Assert.True(none == null);
            Assert.True(new iOSOperatingSystemVersion(11, 4, 0) < new iOSOperatingSystemVersion(12, 0, 0));
        }
    }
}
