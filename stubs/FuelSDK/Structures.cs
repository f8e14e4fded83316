// Stand-in for the Fuel SDK integration package's data structures (FuelSDKIntegration.Structures): tournament events, leaderboards and virtual-good prizes, as FuelSDK hands them to its listener.
using System;
using System.Collections.Generic;
using FuelSDKIntegration.Utils;

namespace FuelSDKIntegration.Structures
{
    public class IgniteMetadata
    {
        public string Name { get; internal set; }
        public string CascadeId { get; internal set; }
        /// <summary>Seconds from one event's end to the start of the next event of its cascade.</summary>
        public int CascadeInterval { get; internal set; }
        public string LeaderListHeaderStageText { get; internal set; }
    }

    /// <summary>The game's display state of one event; kept with the event across starts.</summary>
    public class IgniteVisualData
    {
        public bool StartAnimationShown;
        public bool EndAnimationShown;
        public bool UIUpdate;
        public bool VirtualGoodProcessed;
        public bool VirtualGoodCollected;
        public DateTime ProcessingStartDateTime = DateTime.MinValue;

        public void SaveProcessingStartDateTime()
        {
            ProcessingStartDateTime = DateTime.UtcNow;
            FuelLocalServer.Save();
        }
    }

    /// <summary>A tournament. Times are UTC; ComingSoon, Active and Ended follow the clock.</summary>
    public class IgniteEvent
    {
        public string Id { get; internal set; }
        public DateTime StartTime { get; internal set; }
        public DateTime EndTime { get; internal set; }
        public bool Joined { get; internal set; }
        public IgniteMetadata Metadata { get; internal set; }
        public IgniteVisualData VisualData { get; internal set; }
        /// <summary>The event's IgniteLeaderBoard once FuelSDK.GetLeaderBoard has answered.</summary>
        public object activity { get; internal set; }

        public bool ComingSoon { get { return DateTime.UtcNow < StartTime; } }
        public bool Ended { get { return DateTime.UtcNow >= EndTime; } }
        public bool Active { get { return !ComingSoon && !Ended; } }

        public string RemainingEndTimeShortString
        {
            get { return TimeUtility.RemainingTimeString(EndTime, TimeUtility.TimeStringType.Short); }
        }
    }

    public class IgniteLeaderData
    {
        public int Rank { get; internal set; }
        public string Name { get; internal set; }
        public long Score { get; internal set; }
        public string CountryCode { get; internal set; }
        public bool IsCurrentUser { get; internal set; }
    }

    public class IgniteLeaderBoard
    {
        internal int rank;
        internal long score;
        internal VirtualGoodLeaderBoardData prize;
        internal VirtualGoodLeaderBoardData nextPrize;
        internal VirtualGoodData participationPrize;

        /// <summary>Best first; the player's row is among them once joined.</summary>
        public List<IgniteLeaderData> Leaders { get; internal set; }
        public DateTime LastUpdate { get; internal set; }
        public IgniteMetadata Metadata { get; internal set; }

        /// <summary>The player's rank, 0 when not joined.</summary>
        public int CurrentRank() { return rank; }

        public long CurrentScore() { return score; }

        /// <summary>The prize of the player's rank, null when that rank wins none.</summary>
        public VirtualGoodLeaderBoardData CurrentPrize() { return prize; }

        /// <summary>The prize of the next better prize range, null at the top.</summary>
        public VirtualGoodLeaderBoardData NextPrize() { return nextPrize; }

        public VirtualGoodLeaderBoardData RankingPrize() { return prize; }

        /// <summary>Every player who joined gets it; null when not joined.</summary>
        public VirtualGoodData ParticipationPrize() { return participationPrize; }
    }

    public class VirtualGoodData
    {
        public string AcknowledgementToken { get; internal set; }
        /// <summary>A VellafenIgniteVirtualGoodBundle.</summary>
        public object GameVirtualGood { get; internal set; }
        /// <summary>"eventId" and "rank" (the player's final rank).</summary>
        public Dictionary<string, object> Metadata { get; internal set; }
        /// <summary>The ranks the prize is for: "1", "2-3" ..., "All" for the participation prize.</summary>
        public string PrizeDescription { get; internal set; }
    }

    public class VirtualGoodLeaderBoardData
    {
        public VirtualGoodData VirtualGood { get; internal set; }
    }

    public class VellafenIgniteVirtualGoodBundle
    {
        public List<VellafenIgniteVirtualGood> Rewards { get; internal set; }
    }

    public class VellafenIgniteVirtualGood
    {
        internal string name;

        /// <summary>gem, key, weaponpoint or tournamentpoint.</summary>
        public string Id { get; internal set; }
        public int Value { get; internal set; }

        public string GetName() { return name; }

        public string GetIconPrefabPath() { return "Prefab/TournamentRewards/" + Id; }
    }
}
