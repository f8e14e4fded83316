using System.Collections.Generic;
using CalviNor;
using Xunit;

namespace Game.Tests
{
    public class FormatTests
    {
        [Fact]
        public void BigNumbersShowInThousandsWithAUnit()
        {
            Assert.Equal("12.5", 12.5.ToDecimalDisplay());
            Assert.Equal("1.23M", 1234567.0.ToDecimalDisplay());
            Assert.Equal("1M", 999999.0.ToDecimalDisplay());
            Assert.Equal("1.5aa", 1.5e15.ToDecimalDisplay());
            Assert.Equal("2.4K", 2375.0.ToDecimalDisplay(1));
            Assert.Equal("1.5K", 1500L.ToDecimalDisplay());
            Assert.Equal("999", 999.ToDecimalDisplay());
        }

        [Fact]
        public void TimesShowAsCountdownAndPlayedTime()
        {
            Assert.Equal("01:15", 75.ToTimeFormat());
            Assert.Equal("01:02:05", 3725.ToTimeFormat());
            Assert.Equal("01:00", 59.6f.ToTimeFormat());
            Assert.Equal("25:01:01", 90061.ToPlayTimeFormat());
            Assert.Equal("12.34%", 0.1234f.ToPercentage());
        }

        [Fact]
        public void ConvertKeyTurnsTheDataIdsIntoIntKeys()
        {
            var data = new Dictionary<string, string> { { "1", "a" }, { "20", "b" } }.ConvertKey<string>();
            Assert.Equal("a", data[1]);
            Assert.Equal("b", data[20]);
        }

        [Fact]
        public void WeightedPickSkipsZeroWeightsAndRepeatsForASeed()
        {
            var set = new List<Entry> { new Entry(1, 0f), new Entry(2, 3f), new Entry(3, 0f) };
            for (int seed = 0; seed < 20; seed++)
            {
                Assert.Equal(2, Calculation.GetRandomIdInSet(set, seed));
            }
            set.Add(new Entry(4, 3f));
            Assert.Equal(Calculation.GetRandomIdInSet(set, 7), Calculation.GetRandomIdInSet(set, 7));
            Assert.Null(Calculation.GetRandomObjectInSet(new List<string> { "x", "y" }, new List<float> { 0f, 0f }));
        }

        private class Entry : IProbability
        {
            public Entry(int id, float probability) { Id = id; Probability = probability; }
            public int Id { get; set; }
            public float Probability { get; set; }
        }
    }
}
