// Stand-in for the game's server: the data it keeps (players, clubs, reviews, support messages, tokens, web rooms).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>One player as the server knows it. Ids are kept without the "_#$_bundle" suffix.</summary>
    public class Player
    {
        public string Id;
        public string Name = "";
        public string CountryCode = "";
        public string DeviceModel = "";
        public string Ip = "";
        /// <summary>The edition (bundle) the player's boards belong to, as their PostGameData says; "" lists them in every edition.</summary>
        public string Bundle = "";
        public byte[] Avatar;
        public long JoinDate;    // unix seconds
        public long LastOnline;  // unix seconds
        /// <summary>Board values by key: score, day_score, week_score, month_score, easy_score, medium_score,
        /// hard_score, multi_score, competition_score (the running competition; competition_ID an ended one), like_score,
        /// goal_score, gold_medals, silver_medals, bronze_medals, ad_video_watched_max (sent back by PostGameData), race, race2,
        /// race3, dune, dune2.</summary>
        public Dictionary<string, double> Scores = new Dictionary<string, double>();
        /// <summary>The "achivements" object PostGameData answers with.</summary>
        public JsonObject Achivements = new JsonObject();
        public List<string> Badges = new List<string>();
        public string PinnedBadge = "";
        public string FavouriteCar = "";
        public string FavouriteArea = "";
        public int CarsOwned, DaysPlayed, FriendsCount;
        public int[] GameResult = new int[5];
        public bool ReviewBan, AvatarBan, GiftBan, PmBan;
        public string PmBanReason = "";
        public long PmBanUntil; // unix ms
        /// <summary>Counts and entitlements get_consumable.jsp answers: Nos, Smoke, Effect, DriftClub,
        /// EventPremium, EventGold, EventPlatinum.</summary>
        public Dictionary<string, int> Items = new Dictionary<string, int>();
        public bool EnableAds = true;
        public List<Receipt> Receipts = new List<Receipt>();
        public List<WinReward> WinRewards = new List<WinReward>();
        public DailyXp DailyXp = new DailyXp();
        public List<string> DailyRewards = new List<string>();

        public double Score(string key) { return Scores.TryGetValue(key, out var v) ? v : 0; }
        public int Item(string key) { return Items.TryGetValue(key, out var v) ? v : 0; }
    }

    /// <summary>A store receipt as GetListOfCars/VerifyReceipts answer it (Status 0 unverified, 1 verified, 2 invalid, 3 gift).</summary>
    public class Receipt
    {
        public string ProductID = "";
        public int Status;
        public string Message = "";
        public string Reciept = "";
    }

    /// <summary>A prize a player has won and not claimed yet (get_rewards.jsp).</summary>
    public class WinReward
    {
        public string Type = "";
        public int ID;
        public string Name = "";
        public string Message = "";
        public int NumberOfWinners;
        public List<string> Rewards = new List<string>();
        public List<int> AllCompetitionID = new List<int>();
        public string Start = "";
        public string End = "";
        public string ImageURL = "";
        public string ImageURL2 = "";
        public string CompetitionURL = "";
    }

    public class DailyXp
    {
        public int RewardDays, ConsecutiveDays, RewardXP, TotalXP;
        public string Text = "";
        public string Image = "";
    }

    public class Club
    {
        public int ID;
        public string Name = "", Password = "", OwnerId = "", Title = "", Description = "";
        public bool IsPublic = true, Active = true;
        public int Point, Popularity;
        public long CreationTime, UpdateTime, UpdateTimeMemberInfo, UpdateTimeMemberXP; // unix ms
        public List<ClubMember> Members = new List<ClubMember>();
        public ClubEvent Event;
    }

    public class ClubMember
    {
        public string ProfileID = "", Name = "";
        public int Xp, Days, Status;
        public long LastTime, UpdateTime; // unix ms
    }

    public class ClubEvent
    {
        public int ID, Type, NumberOfWinners;
        public string Title = "", Description = "", TextPushNotification = "";
        public byte[] Image;
        public long CreationTime, UpdateTime, Start, End; // unix ms
        public List<string> Cars = new List<string>();
    }

    /// <summary>A profile review, field names as get_review.jsp sends them.</summary>
    public class Review
    {
        public string userID, to, time, avatarURL, name, review, badge;
        public int rating;
    }

    /// <summary>One line of a player's support conversation (PostSupport, and get_news.jsp's msgText).</summary>
    public class SupportMessage
    {
        public string UserID = "", Message = "", Time = "", AdminName = "";
        public bool IsAdmin;
    }

    /// <summary>Everything the server holds. Lock on this object when reading it while the game runs.</summary>
    public class ServerState
    {
        public Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public List<Club> Clubs = new List<Club>();
        public long ClubsUpdateTime;
        public List<Review> Reviews = new List<Review>();
        public List<SupportMessage> SupportMessages = new List<SupportMessage>();
        /// <summary>Race tokens handed out by token_request_3.jsp: token → user id.</summary>
        public Dictionary<string, string> Tokens = new Dictionary<string, string>();
        /// <summary>Photon rooms as the cloud's webhooks tell of them (GameCreate's body; ActorNr kept as the players count), by GameId.</summary>
        public Dictionary<string, JsonObject> WebRooms = new Dictionary<string, JsonObject>();
        public int NextClubId = 1, NextEventId = 1;
    }
}
