using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PawnRulesTests
    {
        [Fact]
        public void MpInfoCountsFullTiersAndTheRatioOfTheNext()
        {
            GameHost.Start();
            var pawn = new GameObject("Pawn").AddComponent<garterexPawn>();
            pawn.MpTiers = new[] { 30f, 30f, 40f };
            pawn.CurrentMp = 70;
            pawn.GetCurrentMpInfo(out int level, out float ratio);
            Assert.Equal(1, level);
            Assert.Equal(0.25f, ratio, 5);
            pawn.CurrentMp = 100;
            pawn.GetCurrentMpInfo(out level, out ratio);
            Assert.Equal((2, 0f), (level, ratio));
            pawn.CurrentMp = 29;
            pawn.GetCurrentMpInfo(out level, out ratio);
            Assert.Equal(-1, level);
            Assert.Equal(29f / 30f, ratio, 5);
        }
    }
}
