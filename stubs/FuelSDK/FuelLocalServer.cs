// Stand-in for the Fuel tournament service's server: one cascade of tournaments on this machine, with times relative to the first start, a leaderboard and prizes, kept in fuel.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using FuelSDKIntegration.Structures;
using UnityEngine;

/// <summary>
/// Tournament "local-1" starts when the service is first asked and runs a day; each next one ("local-2" ...)
/// starts an hour after the last ends. Players are the local player (once joined) and those listed under an
/// event's "Players" in fuel.json; its leaderboard's name and its prizes are its "Board", "Prizes" and "Participation" there.
/// </summary>
public static class FuelLocalServer
{
    public const string CascadeId = "local";
    public static readonly TimeSpan EventLength = TimeSpan.FromDays(1);
    public const int CascadeInterval = 3600;

    static readonly Dictionary<string, string> goodNames = new Dictionary<string, string>
    {
        { "gem", "Gems" }, { "key", "Keys" }, { "weaponpoint", "Weapon Points" }, { "tournamentpoint", "Tournament Points" },
    };

    class Player
    {
        public string Name;
        public long Score;
        public string CountryCode;
    }

    /// <summary>The prize of the ranks First to Last, a bundle of "good:value".</summary>
    class Prize
    {
        public int First;
        public int Last;
        public string[] Goods;
    }

    /// <summary>An event's entry; its board name and prizes are those a new entry gets until fuel.json is edited.</summary>
    class EventRecord
    {
        public string Id;
        public int Number;
        public DateTime Start;
        public DateTime End;
        public bool Joined;
        public long Score;
        public List<Player> Players = new List<Player>();
        public string Board = "Highest stage reached";
        public List<Prize> Prizes = new List<Prize>
        {
            new Prize { First = 1, Last = 1, Goods = new[] { "gem:100", "key:20" } },
            new Prize { First = 2, Last = 3, Goods = new[] { "gem:50", "key:10" } },
            new Prize { First = 4, Last = 10, Goods = new[] { "gem:20", "weaponpoint:10" } },
        };
        public string[] Participation = { "tournamentpoint:10" };
        public IgniteVisualData Visual = new IgniteVisualData();
    }

    class Store
    {
        public string Nickname;
        public bool NicknameChosen;
        public List<EventRecord> Events = new List<EventRecord>();
        public List<string> Acknowledged = new List<string>();
    }

    sealed class Dispatcher : ServiceReplies
    {
        void OnApplicationPause(bool paused) { Save(); }

        void OnApplicationQuit() { Save(); }
    }

    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    static Store store;
    static string loadedFrom;
    static readonly Dictionary<string, IgniteEvent> views = new Dictionary<string, IgniteEvent>();

    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "fuel.json"); } }

    static Store Data
    {
        get
        {
            string path = FilePath;
            if (store == null || path != loadedFrom)
            {
                store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
                if (store.Nickname == null) store.Nickname = string.IsNullOrEmpty(Environment.UserName) ? "Player" : Environment.UserName;
                loadedFrom = path;
                views.Clear();
            }
            Schedule(store);
            return store;
        }
    }

    /// <summary>Outside the service: ends an event now, as its end time would.</summary>
    public static void EndEvent(string eventId)
    {
        EventRecord r = Find(eventId);
        if (r.End > DateTime.UtcNow) r.End = DateTime.UtcNow;
        View(r);
        Save();
    }

    internal static void Save()
    {
        if (store != null) File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, options));
    }

    /// <summary>Runs an answer on a later frame, as the service's replies arrive.</summary>
    internal static void Later(Action reply)
    {
        ServiceReplies.Get<Dispatcher>("FuelSDK").Later(reply);
    }

    internal static void SocialName(string name)
    {
        if (Data.NicknameChosen || string.IsNullOrEmpty(name)) return;
        Data.Nickname = name;
        Save();
    }

    internal static bool Rename(string nickname)
    {
        if (string.IsNullOrWhiteSpace(nickname)) return false;
        Data.Nickname = nickname;
        Data.NicknameChosen = true;
        Save();
        return true;
    }

    internal static List<IgniteEvent> Events()
    {
        List<IgniteEvent> events = Data.Events.Select(View).ToList();
        Save();
        return events;
    }

    internal static bool Join(string eventId)
    {
        EventRecord r = Data.Events.FirstOrDefault(e => e.Id == eventId);
        if (r == null || DateTime.UtcNow < r.Start || DateTime.UtcNow >= r.End) return false;
        r.Joined = true;
        View(r);
        Save();
        return true;
    }

    internal static bool PostScore(string eventId, long score)
    {
        EventRecord r = Data.Events.FirstOrDefault(e => e.Id == eventId);
        if (r == null || !r.Joined || DateTime.UtcNow >= r.End) return false;
        r.Score = Math.Max(r.Score, score);
        Save();
        return true;
    }

    /// <summary>The event with its leaderboard as activity; null for an unknown event.</summary>
    internal static IgniteEvent LeaderBoard(string eventId)
    {
        EventRecord r = Data.Events.FirstOrDefault(e => e.Id == eventId);
        if (r == null) return null;
        List<IgniteLeaderData> leaders = Leaders(r);
        int rank = leaders.FindIndex(l => l.IsCurrentUser) + 1;
        int range = r.Prizes.FindIndex(p => rank >= p.First && rank <= p.Last);
        int next = range < 0 ? r.Prizes.Count - 1 : range - 1;
        IgniteEvent view = View(r);
        view.activity = new IgniteLeaderBoard
        {
            Leaders = leaders,
            LastUpdate = DateTime.UtcNow,
            Metadata = new IgniteMetadata { Name = r.Board },
            rank = rank,
            score = r.Joined ? r.Score : 0,
            prize = range < 0 ? null : new VirtualGoodLeaderBoardData { VirtualGood = RankingGood(r, range, rank) },
            nextPrize = next < 0 ? null : new VirtualGoodLeaderBoardData { VirtualGood = RankingGood(r, next, rank) },
            participationPrize = r.Joined ? Good(r.Id + ":participation", r.Participation, r.Id, rank, "All") : null,
        };
        return view;
    }

    /// <summary>The prizes of ended events the player joined, not yet acknowledged.</summary>
    internal static List<VirtualGoodData> PendingGoods()
    {
        var goods = new List<VirtualGoodData>();
        foreach (EventRecord r in Data.Events.Where(e => e.Joined && e.End <= DateTime.UtcNow).ToList())
        {
            var board = (IgniteLeaderBoard)LeaderBoard(r.Id).activity;
            if (board.RankingPrize() != null) goods.Add(board.RankingPrize().VirtualGood);
            goods.Add(board.ParticipationPrize());
        }
        return goods.Where(g => !Data.Acknowledged.Contains(g.AcknowledgementToken)).ToList();
    }

    /// <summary>Accepts the tokens only when every one is a pending prize.</summary>
    internal static bool Acknowledge(List<object> tokens)
    {
        var pending = PendingGoods().Select(g => g.AcknowledgementToken).ToList();
        if (!tokens.All(t => pending.Contains(t as string))) return false;
        Data.Acknowledged.AddRange(tokens.Cast<string>());
        Save();
        return true;
    }

    static EventRecord Find(string eventId)
    {
        EventRecord r = Data.Events.FirstOrDefault(e => e.Id == eventId);
        if (r == null) throw new ArgumentException("no tournament " + eventId);
        return r;
    }

    /// <summary>Adds the cascade's next events up to the one not yet ended; keeps the last two and those with prizes to collect.</summary>
    static void Schedule(Store s)
    {
        if (s.Events.Count == 0) s.Events.Add(NewEvent(1, DateTime.UtcNow));
        while (s.Events[s.Events.Count - 1].End <= DateTime.UtcNow)
        {
            EventRecord last = s.Events[s.Events.Count - 1];
            s.Events.Add(NewEvent(last.Number + 1, last.End.AddSeconds(CascadeInterval)));
        }
        int keepFrom = s.Events.Count - 2;
        s.Events = s.Events.Where((e, i) => i >= keepFrom || (e.Joined && !s.Acknowledged.Contains(e.Id + ":participation"))).ToList();
    }

    static EventRecord NewEvent(int number, DateTime start)
    {
        return new EventRecord { Id = "local-" + number, Number = number, Start = start, End = start + EventLength };
    }

    static IgniteEvent View(EventRecord r)
    {
        IgniteEvent view;
        if (!views.TryGetValue(r.Id, out view))
        {
            view = new IgniteEvent { Id = r.Id, Metadata = new IgniteMetadata { Name = "Tournament " + r.Number, CascadeId = CascadeId, CascadeInterval = CascadeInterval } };
            views[r.Id] = view;
        }
        view.StartTime = r.Start;
        view.EndTime = r.End;
        view.Joined = r.Joined;
        view.VisualData = r.Visual;
        return view;
    }

    /// <summary>Best score first; the player after those with the same score.</summary>
    static List<IgniteLeaderData> Leaders(EventRecord r)
    {
        var rows = r.Players.OrderByDescending(p => p.Score)
                            .Select(p => new IgniteLeaderData { Name = p.Name, Score = p.Score, CountryCode = p.CountryCode }).ToList();
        if (r.Joined) rows.Insert(rows.Count(p => p.Score >= r.Score), new IgniteLeaderData { Name = Data.Nickname, Score = r.Score, IsCurrentUser = true });
        for (int i = 0; i < rows.Count; i++) rows[i].Rank = i + 1;
        return rows;
    }

    static VirtualGoodData RankingGood(EventRecord r, int range, int rank)
    {
        Prize p = r.Prizes[range];
        return Good(r.Id + ":rank", p.Goods, r.Id, rank, p.First == p.Last ? p.First.ToString() : p.First + "-" + p.Last);
    }

    static VirtualGoodData Good(string token, string[] goods, string eventId, int rank, string description)
    {
        var rewards = goods.Select(g => g.Split(':')).Select(g => new VellafenIgniteVirtualGood { Id = g[0], Value = int.Parse(g[1]), name = goodNames[g[0]] });
        return new VirtualGoodData
        {
            AcknowledgementToken = token,
            GameVirtualGood = new VellafenIgniteVirtualGoodBundle { Rewards = rewards.ToList() },
            Metadata = new Dictionary<string, object> { { "eventId", eventId }, { "rank", rank } },
            PrizeDescription = description,
        };
    }
}
