// Stand-in for the game's server: HTTP on 127.0.0.1 answering each endpoint the game calls in the shape its caller parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    /// <summary>One request the server received, as tests read it back.</summary>
    public class ReceivedRequest
    {
        public string Path;
        /// <summary>The last non-empty path segment, which picks the endpoint (e.g. "get_config.jsp", "crashlogs").</summary>
        public string Endpoint;
        /// <summary>Query and form fields (url-encoded or multipart).</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        /// <summary>Multipart file parts by field name (AddBinaryData).</summary>
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public byte[] Body = new byte[0];
        public string BodyText = "";
        public string RemoteAddress = "";

        public string Field(string name) { return Fields.TryGetValue(name, out var v) ? v : null; }
    }

    public sealed partial class Server : IDisposable
    {
        public string Url { get; private set; }
        /// <summary>The settings file's content; tests may change it while the server runs.</summary>
        public JsonObject Settings { get; private set; }
        /// <summary>What the server keeps. Lock on it (or use WithState) while the game runs.</summary>
        public ServerState State { get; } = new ServerState();

        private HttpListener listener;
        private readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
        private readonly Dictionary<string, Func<ReceivedRequest, Reply>> endpoints;
        private long lastStamp;

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        private class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public string Text;
            public byte[] Bytes;
        }

        /// <summary>Starts on a free port of 127.0.0.1. settingsPath defaults to settings.json beside this assembly.</summary>
        public static Server Start(string settingsPath = null)
        {
            settingsPath = settingsPath ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location) ?? ".", "settings.json");
            var server = new Server(File.Exists(settingsPath) ? JsonNode.Parse(File.ReadAllText(settingsPath)) as JsonObject : null);
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (attempt < 20) { l.Close(); continue; }
                server.listener = l;
                server.Url = "http://127.0.0.1:" + port;
                break;
            }
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        public void Dispose() { Stop(); }

        /// <summary>The requests received for one endpoint (last path segment, e.g. "PostSupport").</summary>
        public IReadOnlyList<ReceivedRequest> RequestsTo(string endpoint)
        {
            lock (requests) return requests.Where(r => string.Equals(r.Endpoint, endpoint, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public T WithState<T>(Func<ServerState, T> read) { lock (State) return read(State); }

        public void WithState(Action<ServerState> change) { lock (State) change(State); }

        /// <summary>The player with this id (suffix "_#$_bundle" ignored), made with the settings' defaults if new.</summary>
        public Player GetPlayer(string id) { lock (State) return P(id); }

        private async Task Loop()
        {
            while (true)
            {
                var l = listener;
                if (l == null) return;
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { return; }
                if (ctx.Request.IsWebSocketRequest && ctx.Request.Url.AbsolutePath.TrimEnd('/').EndsWith("/inbox")) _ = Task.Run(() => InboxSession(ctx)); // Inbox.cs
                else _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var r = new ReceivedRequest { Path = ctx.Request.Url.AbsolutePath, RemoteAddress = ctx.Request.RemoteEndPoint?.Address.ToString() ?? "" };
            Reply reply;
            try
            {
                var segments = r.Path.Split('/').Select(s => Uri.UnescapeDataString(s).Trim()).Where(s => s.Length > 0).ToArray();
                r.Endpoint = segments.Length > 0 ? segments[segments.Length - 1] : "";
                AddFields(r.Fields, ctx.Request.Url.Query.TrimStart('?'));
                using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); r.Body = ms.ToArray(); }
                r.BodyText = Encoding.UTF8.GetString(r.Body);
                string type = ctx.Request.ContentType ?? "";
                if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)) ParseMultipart(r, type);
                else if (r.Body.Length > 0) AddFields(r.Fields, r.BodyText);
                lock (State)
                {
                    if (endpoints.TryGetValue(r.Endpoint, out var handler))
                    {
                        reply = handler(r);
                    }
                    else reply = new Reply { Status = 404, ContentType = "text/plain", Text = "Not found" };
                }
            }
            catch (Exception ex)
            {
                reply = new Reply { Status = 500, ContentType = "text/plain", Text = ex.ToString() };
            }
            if (reply.Text != null) reply.Text = reply.Text.Replace("{ServerUrl}", Url);
            lock (requests) requests.Add(r);
            try
            {
                var bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Text ?? "");
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        private static void AddFields(Dictionary<string, string> fields, string encoded)
        {
            if (string.IsNullOrEmpty(encoded)) return;
            var nv = HttpUtility.ParseQueryString(encoded, Encoding.UTF8);
            foreach (string key in nv.AllKeys)
                if (key != null) fields[key] = nv[key];
        }

        private static void ParseMultipart(ReceivedRequest r, string contentType)
        {
            string boundary = contentType.Split(';').Select(p => p.Trim())
                .Where(p => p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Substring(9).Trim('"')).FirstOrDefault();
            if (boundary == null) return;
            byte[] body = r.Body, marker = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, marker, 0);
            while (pos >= 0)
            {
                int start = pos + marker.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                start += 2; // CRLF after the boundary
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, marker, start);
                if (headerEnd < 0 || next < 0) break;
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int dataStart = headerEnd + 4, dataEnd = next - 2; // CRLF before the next boundary
                var data = new byte[Math.Max(0, dataEnd - dataStart)];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = HeaderParam(headers, "name"), file = HeaderParam(headers, "filename");
                if (name != null)
                {
                    if (file != null) r.Files[name] = data;
                    else r.Fields[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        private static string HeaderParam(string headers, string param)
        {
            foreach (var part in headers.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = part.Trim();
                if (p.StartsWith(param + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(param.Length + 1).Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        // ---------------------------------------------------------------- helpers

        private static Reply Ok(object value) { return new Reply { Text = value as string ?? JsonSerializer.Serialize(value, Json) }; }
        private static Reply Text(string text) { return new Reply { ContentType = "text/plain; charset=utf-8", Text = text }; }
        private static Reply Bytes(byte[] bytes, string type) { return new Reply { ContentType = type, Bytes = bytes }; }

        private static string F(ReceivedRequest r, string name, string def = "") { return r.Field(name) ?? def; }
        private static int FI(ReceivedRequest r, string name, int def = 0) { return int.TryParse(r.Field(name), out var v) ? v : def; }
        private static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        private static long NowS() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        /// <summary>A time stamp in ms that is always later than the previous one, for "something changed" checks.</summary>
        private long Stamp() { lastStamp = Math.Max(NowMs(), lastStamp + 1); return lastStamp; }

        private static string Key(string id)
        {
            id = id ?? "";
            int i = id.IndexOf("_#$_", StringComparison.Ordinal);
            return i > 0 ? id.Substring(0, i) : id;
        }

        private JsonNode S(string key) { return Settings[key]; }
        private T SV<T>(string key, T def) { var n = Settings[key]; return n == null ? def : n.GetValue<T>(); }
        private JsonNode Copy(string key, JsonNode def) { return Settings[key]?.DeepClone() ?? def; }

        private Player P(string id)
        {
            string key = Key(id);
            if (State.Players.TryGetValue(key, out var p)) return p;
            var d = Settings["NewPlayer"] as JsonObject ?? new JsonObject();
            p = new Player { Id = key, JoinDate = NowS(), LastOnline = NowS() };
            p.CountryCode = d["CountryCode"]?.GetValue<string>() ?? "";
            p.EnableAds = d["EnableAds"]?.GetValue<bool>() ?? true;
            if (d["Items"] is JsonObject items) foreach (var kv in items) p.Items[kv.Key] = kv.Value.GetValue<int>();
            if (d["Badges"] is JsonArray badges) p.Badges.AddRange(badges.Select(b => b.GetValue<string>()));
            if (d["DailyXp"] != null) p.DailyXp = d["DailyXp"].Deserialize<DailyXp>(Json);
            if (d["DailyRewards"] is JsonArray dr) p.DailyRewards.AddRange(dr.Select(x => x.GetValue<string>()));
            p.Achivements = new JsonObject { ["userID"] = key, ["car_ad_video_watched"] = new JsonObject(), ["share_clicked"] = new JsonObject() };
            State.Players[key] = p;
            return p;
        }

        private string AvatarUrl(Player p) { return p.Avatar == null ? "" : Url + "/avatar?userID=" + Uri.EscapeDataString(p.Id); }

        /// <summary>Players with a positive value on one board (of one country, of one edition), best first (times: lowest first).</summary>
        private List<Player> Ranked(string key, bool lowestFirst = false, string country = null, string bundle = null)
        {
            var list = State.Players.Values.Where(p => p.Score(key) > 0 && (country == null || p.CountryCode == country)
                && (string.IsNullOrEmpty(bundle) || p.Bundle.Length == 0 || p.Bundle == bundle));
            return (lowestFirst ? list.OrderBy(p => p.Score(key)) : list.OrderByDescending(p => p.Score(key))).ToList();
        }

        private static int RankOf(List<Player> list, Player p) { return list.IndexOf(p) + 1; }

        private JsonArray Rows(List<Player> list, string key, int limit, bool asDouble = false)
        {
            var rows = new JsonArray();
            foreach (var p in list.Take(limit))
                rows.Add(new JsonObject
                {
                    ["name"] = p.Name, ["guid"] = p.Id, ["country_code"] = p.CountryCode,
                    ["score"] = asDouble ? JsonValue.Create(p.Score(key)) : JsonValue.Create((int)p.Score(key)),
                });
            return rows;
        }

        private Club ClubOf(string userId) { return State.Clubs.FirstOrDefault(c => c.Members.Any(m => m.ProfileID == userId)); }
        private Club OwnedClub(string userId) { return State.Clubs.FirstOrDefault(c => c.OwnerId == userId); }
        private int ClubRank(Club c) { return State.Clubs.OrderByDescending(x => x.Point).ToList().IndexOf(c) + 1; }
        private void Touch(Club c) { c.UpdateTime = Stamp(); State.ClubsUpdateTime = Stamp(); }

        private object ClubJson(Club c, bool withPassword)
        {
            return new
            {
                ID = c.ID, memberCount = c.Members.Count, creationTime = c.CreationTime.ToString(), updateTime = c.UpdateTime.ToString(),
                updateTimeMemberInfo = c.UpdateTimeMemberInfo.ToString(), updateTimeMemberXP = c.UpdateTimeMemberXP.ToString(),
                name = c.Name, password = withPassword ? c.Password : null, ownerId = c.OwnerId, isPublic = c.IsPublic, active = c.Active,
                title = c.Title, description = c.Description, point = c.Point, popularity = c.Popularity,
            };
        }

        private object EventJson(Club c, ClubEvent e)
        {
            if (e == null) return null;
            return new
            {
                ID = e.ID, clubID = c.ID, creationTime = e.CreationTime.ToString(), updateTime = e.UpdateTime.ToString(), type = e.Type,
                title = e.Title, description = e.Description, imageUrl = e.Image == null ? "" : Url + "/image?club_event=" + e.ID,
                start = e.Start.ToString(), end = e.End.ToString(), numberOfWinners = e.NumberOfWinners, cars = e.Cars,
                textPushNotification = e.TextPushNotification,
            };
        }

        private object ClubInfoJson(Club c, bool owner)
        {
            if (c == null) return null;
            return new
            {
                club_info = ClubJson(c, owner), club_event = EventJson(c, c.Event), rank = ClubRank(c),
                members = c.Members.Select(m => new
                {
                    profileID = m.ProfileID, clubID = c.ID, xp = m.Xp, days = m.Days, last_time = m.LastTime.ToString(),
                    updateTime = m.UpdateTime.ToString(), name = m.Name, status = m.Status,
                }).ToList(),
            };
        }

        // ---------------------------------------------------------------- endpoints

        private Server(JsonObject settings)
        {
            Settings = settings ?? new JsonObject();
            endpoints = new Dictionary<string, Func<ReceivedRequest, Reply>>(StringComparer.OrdinalIgnoreCase)
            {
                // start, account (NetworkChecker, NamePoster)
                ["get_config.jsp"] = r => Ok(Copy("Config", new JsonObject { ["MultiVersion"] = 1, ["ProductConfig"] = new JsonArray(), ["Variables"] = new JsonObject() })),
                ["verify_id.jsp"] = VerifyId,
                ["update_info.jsp"] = r => { var p = P(F(r, "userID")); p.DeviceModel = F(r, "deviceModel", p.DeviceModel); p.Ip = r.RemoteAddress; p.LastOnline = NowS(); return Text("OK"); },
                ["update_name.jsp"] = r => { P(F(r, "userID")).Name = F(r, "name"); return Text("OK"); },
                ["get_server_time.jsp"] = r => Ok(new { serverTime = (NowMs() + SV("ClockOffsetMs", 0L)).ToString() }),   // "ClockOffsetMs" sets the server clock apart
                ["heart_beat.jsp"] = r =>
                {
                    var p = P(F(r, "userID"));
                    p.LastOnline = NowS();
                    long left = p.PmBan ? Math.Max(0, p.PmBanUntil - NowMs()) : 0;
                    return Ok(new { refresh = SV("HeartbeatRefresh", 60), banned = left > 0, message = left > 0 ? p.PmBanReason : "", timeRemain = left.ToString() });
                },
                // ads (AdManager, NetworkChecker)
                ["get_ad_priority.jsp"] = r => Ok(Copy("AdPriority", new JsonArray())),
                ["get_splash_ad.jsp"] = r => Ok(Copy("SplashAd", new JsonObject { ["release"] = false })),
                ["getmoregames"] = r => Ok(new { data = Copy("MoreGames", new JsonArray()) }),
                ["getimage"] = r => Bytes(BlankPng, "image/png"),
                ["image"] = GetImage,
                ["avatar"] = r => { var p = P(F(r, "userID")); return p.Avatar == null ? new Reply { Status = 404, ContentType = "text/plain", Text = "No avatar" } : Bytes(p.Avatar, "image/jpeg"); },
                // game data, scores (GameDataUploader, GameData, LeaderBoardView/2, GetRaceHighscore, GetDuneHighscore, CompetitionManager/Board)
                ["PostGameData"] = PostGameData,
                ["GetScore5"] = GetScore5,
                ["get_score_race.jsp"] = r => Ok(new JsonObject
                {
                    ["race_scores"] = Rows(Ranked("race", true), "race", 10, true),
                    ["race2_scores"] = Rows(Ranked("race2", true), "race2", 10, true),
                    ["race3_scores"] = Rows(Ranked("race3", true), "race3", 10, true),
                }),
                ["get_score_dune.jsp"] = r => Ok(new JsonObject
                {
                    ["dune_scores"] = Rows(Ranked("dune", true), "dune", 10, true),
                    ["dune2_scores"] = Rows(Ranked("dune2", true), "dune2", 10, true),
                }),
                ["get_competition_2.jsp"] = GetCompetition,
                // profile (AvatarManager, *Item rows, UserInfo, BadgesSystem, ReviewSystem, AdminPanel)
                ["get_player_info.jsp"] = r => { var p = P(F(r, "userID")); return Ok(new { name = p.Name, avatar_url = AvatarUrl(p), country_code = p.CountryCode }); },
                ["post_avatar.jsp"] = PostAvatar,
                ["profile_info.jsp"] = ProfileInfo,
                ["get_badge.jsp"] = r => { var p = P(F(r, "userID")); return Ok(new { badges = p.Badges, selectedBadge = p.PinnedBadge }); },
                ["post_badge.jsp"] = r => { P(F(r, "userID")).PinnedBadge = F(r, "badge"); return Ok(new { message = "OK" }); },
                ["get_review.jsp"] = r => { string to = Key(F(r, "userID")); return Ok(new { reviews = State.Reviews.Where(v => v.to == to).Reverse().ToList() }); },
                ["add_review.jsp"] = AddReview,
                ["add_report.jsp"] = r => Ok(new { message = "Thank you, your report was sent." }),
                ["user_report.jsp"] = r => Ok(new { message = "Thank you, your report was sent." }),
                ["player_inspect.jsp"] = PlayerInspect,
                ["player_inspect_action.jsp"] = PlayerInspectAction,
                // store, tokens, rewards (InAppRecieptManager, BundleManager, RewardsChecker, RewardClaimGui, DailyXPReward, GetMonthlyReturnCars)
                ["GetListOfCars"] = r => Ok(new { Products = P(F(r, "userID")).Receipts }),
                ["VerifyReceipts"] = VerifyReceipts,
                ["token_request_3.jsp"] = TokenRequest,
                ["TokenCheck"] = TokenCheck,
                ["get_consumable.jsp"] = GetConsumable,
                ["get_product_bundles.jsp"] = r => Ok(new { bundles = Copy("ProductBundles", new JsonArray()) }),
                ["get_daily_xp.jsp"] = r => Ok(P(F(r, "userID")).DailyXp),
                ["get_rewards.jsp"] = r =>
                {
                    var now = NowMs().ToString();
                    return Ok(new { WinRewards = P(F(r, "userID")).WinRewards.Select(w => new { w.Type, w.ID, w.Name, w.Message, w.NumberOfWinners, w.Rewards, w.AllCompetitionID, w.Start, w.End, Now = now, w.ImageURL, w.ImageURL2, w.CompetitionURL }).ToList() });
                },
                ["claim_reward.jsp"] = ClaimReward,
                ["get_daily_rewards.jsp"] = r => Ok(new { Rewards = P(F(r, "userID")).DailyRewards }),
                // clubs (DriftClubManager)
                ["club_info.jsp"] = r => { string id = Key(F(r, "userID")); return Ok(new { club_join = ClubInfoJson(ClubOf(id), OwnedClub(id) == ClubOf(id)), club_own = ClubInfoJson(OwnedClub(id), true) }); },
                ["club_check_update.jsp"] = r => Ok(new { updateTime = (ClubOf(Key(F(r, "userID")))?.UpdateTime ?? 0).ToString(), refreshInterval = SV("ClubRefreshInterval", "30000") }),
                ["club_create.jsp"] = ClubCreate,
                ["club_join.jsp"] = ClubJoin,
                ["club_leave.jsp"] = ClubLeave,
                ["club_lock.jsp"] = ClubLock,
                ["club_kick.jsp"] = ClubKick,
                ["club_member_name.jsp"] = ClubMemberName,
                ["club_search_2.jsp"] = ClubSearch,
                ["event_create.jsp"] = r => ClubEventPost(r, false),
                ["event_upgrade.jsp"] = r => ClubEventPost(r, true),
                ["get_score_event.jsp"] = r =>
                {
                    var c = ClubOf(Key(F(r, "userID")));
                    var rows = c == null ? new List<object>() : c.Members.OrderByDescending(m => m.Xp)
                        .Select(m => (object)new { name = m.Name, score = m.Xp, guid = m.ProfileID, country_code = P(m.ProfileID).CountryCode }).ToList();
                    return Ok(new { scores = rows });
                },
                // Photon webhooks (the cloud posts each room's life) and the room list they make (NetworkLobby with UseWebRooms)
                ["GameCreate"] = r => WebRoom(r, (room, hook) => { hook["ActorNr"] = 1; State.WebRooms[hook["GameId"].GetValue<string>()] = hook; }),
                ["GameJoin"] = r => WebRoom(r, (room, hook) => { if (room != null) room["ActorNr"] = room["ActorNr"].GetValue<int>() + 1; }),
                ["GameLeave"] = r => WebRoom(r, (room, hook) => { if (room != null) room["ActorNr"] = room["ActorNr"].GetValue<int>() - 1; }),
                ["GameClose"] = r => WebRoom(r, (room, hook) => State.WebRooms.Remove(hook["GameId"].GetValue<string>())),
                ["GameProperties"] = r => WebRoom(r, (room, hook) =>
                {
                    var props = room?["CreateOptions"]["CustomProperties"] as JsonObject;
                    if (props != null && hook["Properties"] is JsonObject changed)
                        foreach (var kv in changed.ToList()) { if (kv.Value == null) props.Remove(kv.Key); else props[kv.Key] = kv.Value.DeepClone(); }
                }),
                ["get_web_rooms.jsp"] = r => Ok(new JsonObject { ["Rooms"] = new JsonArray(State.WebRooms.Values.Select(w => (JsonNode)w.DeepClone()).ToArray()) }.ToJsonString(Json)),
                // information (UILabelNews, UILabelInGameNews, UILabelSupport, SupportChatView, RamadanManager, QualityManager, ChatFilter)
                ["get_news.jsp"] = GetNews,
                ["get_news_2.jsp"] = r => Ok(new { News = SV("InGameNews", ""), NextUpdate = SV("NewsNextUpdate", 60) }),
                ["PostSupport"] = PostSupport,
                ["on_ramadan.jsp"] = r => Text(SV("Ramadan", false) ? "true" : "false"),
                ["get_schedule_event.jsp"] = r => Ok(new { Events = Copy("ScheduleEvents", new JsonArray()) }),
                ["get_device_info.jsp"] = r =>
                {
                    var q = (S("Devices") as JsonObject)?[F(r, "deviceModel")];
                    return q == null ? Ok(new { Error = "Unknown device" }) : Ok(new { Details = new { DeviceQuality = q.GetValue<int>() } });
                },
                ["get_word_filter.jsp"] = r =>
                {
                    string time = SV("WordFilterTime", "1");
                    return Ok(new { is_new = F(r, "time", "0") != time, update_time = time, filter_list = Copy("WordFilter", new JsonObject()) });
                },
                // logs and stats (CrashReport, CrashReportUpload, AppEngineUtility)
                ["crashlogs"] = r => Text("OK"),
                ["post_crash.jsp"] = r => Ok(new { Message = "OK" }),
                ["gamestats"] = r => Text("OK"),
                ["multistats"] = r => Text("OK"),
                ["packagestats"] = r => Text("OK"),
                ["gamelogs"] = r => Text("OK"),
            };
        }

        /// <summary>A webhook: its JSON body and the room it names (null if unknown); answered as Photon expects.</summary>
        private Reply WebRoom(ReceivedRequest r, Action<JsonObject, JsonObject> change)
        {
            var hook = JsonNode.Parse(r.BodyText) as JsonObject;
            if (hook?["GameId"] == null) return Ok(new { ResultCode = 1, Message = "Missing GameId" });
            State.WebRooms.TryGetValue(hook["GameId"].GetValue<string>(), out var room);
            change(room, hook);
            return Ok(new { ResultCode = 0 });
        }

        private Reply VerifyId(ReceivedRequest r)
        {
            string id = Key(F(r, "userID"));
            if (string.IsNullOrEmpty(F(r, "token")) || id.Length == 0) return Ok(new { error = "Missing token or user id" });
            var p = P(id);
            p.LastOnline = NowS();
            p.Ip = r.RemoteAddress;
            return Ok(new { userID = id });
        }

        private Reply GetImage(ReceivedRequest r)
        {
            int.TryParse(F(r, "club_event"), out int eventId);
            var e = State.Clubs.Select(c => c.Event).FirstOrDefault(x => x != null && x.ID == eventId && x.Image != null);
            return Bytes(e?.Image ?? BlankPng, "image/png");
        }

        private Reply PostGameData(ReceivedRequest r)
        {
            var p = P(F(r, "user"));
            if (r.Field("userName") != null) p.Name = F(r, "userName");
            if (r.Field("deviceModel") != null) p.DeviceModel = F(r, "deviceModel");
            if (r.Field("bundle") != null) p.Bundle = F(r, "bundle");
            p.Ip = r.RemoteAddress;
            p.LastOnline = NowS();
            var shares = p.Achivements["share_clicked"] as JsonObject;
            foreach (var a in ActionLog.Read(r.Files.TryGetValue("actions", out var log) ? log : null))
                if (a.Id == ActionLog.Share) shares[(string)a.Values[0]] = (shares[(string)a.Values[0]]?.GetValue<int>() ?? 0) + 1;
            var o = new JsonObject();
            foreach (var key in new[] { "score", "day_score", "week_score", "month_score", "easy_score", "hard_score", "medium_score", "multi_score",
                "competition_score", "gold_medals", "silver_medals", "bronze_medals", "ad_video_watched_max" })
                o[key] = (int)p.Score(key);
            o["achivements"] = p.Achivements.DeepClone();
            o["need_avatar"] = p.Avatar == null;
            o["rank"] = RankOf(Ranked("score"), p);
            return Ok(o.ToJsonString(Json));
        }

        private Reply GetScore5(ReceivedRequest r)
        {
            var me = P(F(r, "userID"));
            int limit = FI(r, "limit", 10);
            var o = new JsonObject { ["succeed"] = true, ["country_code"] = me.CountryCode };
            foreach (var (board, key) in new[] { ("easy", "easy_score"), ("medium", "medium_score"), ("hard", "hard_score"), ("multi", "multi_score"),
                ("overall", "score"), ("country", "score"), ("day", "day_score"), ("week", "week_score"), ("month", "month_score"),
                ("competition", "competition_score"), ("like", "like_score"), ("goal", "goal_score") })
            {
                var list = Ranked(key, false, board == "country" ? me.CountryCode : null, r.Field("bundle"));
                o[board + "_scores"] = Rows(list, key, limit);
                o[board + "_rank"] = RankOf(list, me);
            }
            o["rank"] = o["overall_rank"].GetValue<int>();
            return Ok(o.ToJsonString(Json));
        }

        private Reply GetCompetition(ReceivedRequest r)
        {
            var me = P(F(r, "userID"));
            var all = (S("Competitions") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            long now = NowMs();
            Func<JsonObject, string, long> time = (c, key) => long.Parse(c[key].GetValue<string>());
            var running = all.FirstOrDefault(c => time(c, "Start") <= now && now <= time(c, "End"));
            JsonObject detail;
            if (r.Field("id") != null) detail = all.FirstOrDefault(c => c["ID"]?.GetValue<int>() == FI(r, "id"));
            else detail = running;
            if (r.Field("id") != null && detail == null) return Ok(new { Error = "No such competition" });
            // The running competition's board is "competition_score"; an ended one keeps its own, "competition_<ID>".
            string key = detail == null || detail == running ? "competition_score" : "competition_" + detail["ID"].GetValue<int>();
            var ranked = Ranked(key);
            var top = ranked.Take(SV("CompetitionTop", 20)).Select(p => new
            {
                name = p.Name, score = (int)p.Score(key), guid = p.Id, country_code = p.CountryCode,
                image_url = AvatarUrl(p), update_time = p.LastOnline.ToString(),
            }).ToList();
            // "list": the ended competitions, oldest first (the game adds the running one after them).
            var ended = all.Where(c => time(c, "End") < now).OrderBy(c => time(c, "Start")).Select(c => c["ID"].GetValue<int>()).ToList();
            return Ok(new
            {
                Detail = detail?.DeepClone() ?? new JsonObject { ["Start"] = "-1", ["End"] = "-1" },
                Now = now.ToString(), Top = top, list = ended, Rank = RankOf(ranked, me), Score = (int)me.Score(key),
            });
        }

        private Reply PostAvatar(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            if (p.AvatarBan) return Ok(new { Error = "You are not allowed to change your avatar" });
            if (r.Files.TryGetValue("image", out var image)) p.Avatar = image;
            return Ok(new { Message = "OK" });
        }

        private Reply ProfileInfo(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            var club = ClubOf(p.Id);
            var reviews = State.Reviews.Where(v => v.to == p.Id).ToList();
            return Ok(new
            {
                userId = p.Id, name = p.Name, favourite_area = p.FavouriteArea, favourite_car = p.FavouriteCar,
                overall_rank = RankOf(Ranked("score"), p), country_rank = RankOf(Ranked("score", false, p.CountryCode), p),
                current_xp = (int)p.Score("score"), badges = p.Badges, join_date = p.JoinDate.ToString(), last_online = p.LastOnline.ToString(),
                avatar_url = AvatarUrl(p), country = p.CountryCode, no_club = club == null, is_online = NowS() - p.LastOnline < 120,
                club_name = club?.Name ?? "", club_rank = club == null ? 0 : ClubRank(club), club_members_count = club?.Members.Count ?? 0,
                club_image_url = club == null ? "" : AvatarUrl(P(club.OwnerId)), like_count = (int)p.Score("like_score"),
                multi_cones = (int)p.Score("multi_score"), cars_owned = p.CarsOwned, days_played = p.DaysPlayed, friends_count = p.FriendsCount,
                game_result = p.GameResult, rating_count = reviews.Count, rating = reviews.Count == 0 ? 0.0 : reviews.Average(v => v.rating),
            });
        }

        private Reply AddReview(ReceivedRequest r)
        {
            var from = P(F(r, "userID"));
            if (from.ReviewBan) return Ok(new { error = "You are banned from writing reviews" });
            string to = Key(F(r, "to"));
            State.Reviews.Add(new Review
            {
                userID = from.Id, to = to, time = Stamp().ToString(), avatarURL = AvatarUrl(from), name = F(r, "name", from.Name),
                review = F(r, "review"), badge = from.PinnedBadge, rating = FI(r, "rating"),
            });
            var all = State.Reviews.Where(v => v.to == to).ToList();
            return Ok(new { message = "Review added", rating = all.Average(v => v.rating), rating_count = all.Count });
        }

        private Reply PlayerInspect(ReceivedRequest r)
        {
            if (!P(F(r, "userID")).Badges.Contains("admin")) return Ok(new { error = "Not allowed" });
            if (!State.Players.TryGetValue(Key(F(r, "playerID")), out var p)) return Ok(new { error = "No player found" });
            long left = Math.Max(0, p.PmBanUntil - NowMs());
            return Ok(new
            {
                name = p.Name, playerId = p.Id, countryCode = p.CountryCode, ip = p.Ip, device = p.DeviceModel, reviewBan = p.ReviewBan,
                avatarBan = p.AvatarBan, giftBan = p.GiftBan, pmBan = p.PmBan, timeRemaining = left.ToString(), reason = p.PmBanReason,
            });
        }

        private Reply PlayerInspectAction(ReceivedRequest r)
        {
            if (!P(F(r, "userID")).Badges.Contains("admin")) return Ok(new { error = "Not allowed" });
            var p = P(F(r, "playerID"));
            if (r.Field("reviewBan") != null) p.ReviewBan = F(r, "reviewBan") == "true";
            if (r.Field("avatarBan") != null) p.AvatarBan = F(r, "avatarBan") == "true";
            if (r.Field("giftBan") != null) p.GiftBan = F(r, "giftBan") == "true";
            if (r.Field("pmBan") != null)
            {
                p.PmBan = F(r, "pmBan") == "true";
                p.PmBanReason = p.PmBan ? F(r, "reason") : "";
                p.PmBanUntil = p.PmBan && long.TryParse(F(r, "period"), out var period) ? NowMs() + period : 0;
            }
            return Ok(new { message = "OK" });
        }

        private Reply VerifyReceipts(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            var answers = new List<Receipt>();
            var posted = JsonNode.Parse(F(r, "receipts", "{}"))?["Reciepts"] as JsonArray ?? new JsonArray();
            foreach (var item in posted)
            {
                string id = item?["ProductID"]?.GetValue<string>() ?? "";
                var known = p.Receipts.FirstOrDefault(x => x.ProductID == id);
                answers.Add(known ?? new Receipt { ProductID = id, Status = 2, Message = "Receipt could not be verified" });
            }
            return Ok(new { Products = answers });
        }

        private Reply TokenRequest(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            string car = F(r, "car");
            if (p.Receipts.Any(x => x.ProductID == car && x.Status == 2)) return Ok(new { Error = "Car is invalid!" });
            string token = Guid.NewGuid().ToString("N");
            State.Tokens[token] = p.Id;
            var cars = S("TokenCars") as JsonObject ?? new JsonObject();
            Func<string, bool> listed = k => (cars[k] as JsonArray)?.Any(x => x?.GetValue<string>() == car) == true;
            return Ok(new { Token = token, Vip = listed("Vip"), SandKing = listed("SandKing"), Beast = listed("Beast"), ClubCar = listed("ClubCar") });
        }

        private Reply TokenCheck(ReceivedRequest r)
        {
            string token = JsonNode.Parse(F(r, "token", "{}"))?["Token"]?.ToString() ?? "";
            return State.Tokens.ContainsKey(token) ? Ok(new { Token = token }) : Ok(new { Token = token, Error = "Invalid token" });
        }

        private Reply GetConsumable(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            foreach (var (item, field) in new[] { ("Nos", "consumedNos"), ("Smoke", "consumedSmoke"), ("Effect", "consumedEffect") })
                p.Items[item] = Math.Max(0, p.Item(item) - FI(r, field));
            return Ok(new
            {
                Nos = p.Item("Nos"), Smoke = p.Item("Smoke"), Effect = p.Item("Effect"), EnableAds = p.EnableAds, DriftClub = p.Item("DriftClub"),
                EventPremium = p.Item("EventPremium"), EventGold = p.Item("EventGold"), EventPlatium = p.Item("EventPlatinum"),
            });
        }

        private Reply ClaimReward(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            var ids = JsonNode.Parse(F(r, "competitionIDs", "[]")) as JsonArray ?? new JsonArray();
            var claimed = p.WinRewards.Where(w => ids.Any(i => i?.GetValue<int>() == w.ID)).ToList();
            if (claimed.Count == 0) return Ok(new { Error = "Nothing to claim" });
            foreach (var w in claimed) p.WinRewards.Remove(w);
            // A prize car (not a NOS/smoke/effect amount) becomes the player's: a receipt GetListOfCars answers.
            var currency = new System.Text.RegularExpressions.Regex(@"^(dws_)?(nos|smoke|effect)_\d+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (var product in (JsonNode.Parse(F(r, "products", "[]")) as JsonArray ?? new JsonArray()).Select(x => x?.GetValue<string>() ?? ""))
            {
                if (currency.IsMatch(product) || !claimed.Any(w => w.Rewards.Contains(product))) continue;
                p.Receipts.RemoveAll(x => x.ProductID == product);
                p.Receipts.Add(new Receipt { ProductID = product, Status = 1, Message = "Reward" });
            }
            return Ok(new { Message = "Claimed" });
        }

        private Reply ClubCreate(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            if (p.Item("DriftClub") < 1) return Ok(new { error = "You have not bought a club" });
            if (OwnedClub(p.Id) != null) return Ok(new { error = "You already own a club" });
            string name = F(r, "name").Trim();
            if (name.Length == 0) return Ok(new { error = "Club name is missing" });
            if (State.Clubs.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))) return Ok(new { error = "Club name is taken" });
            ClubOf(p.Id)?.Members.RemoveAll(m => m.ProfileID == p.Id);
            long now = Stamp();
            var club = new Club
            {
                ID = State.NextClubId++, Name = name, Title = F(r, "title"), Description = F(r, "description"), OwnerId = p.Id,
                IsPublic = !string.Equals(F(r, "isPublic", "true"), "false", StringComparison.OrdinalIgnoreCase),
                Password = new Random().Next(1000, 10000).ToString(), CreationTime = now, UpdateTimeMemberInfo = now, UpdateTimeMemberXP = now,
            };
            club.Members.Add(new ClubMember { ProfileID = p.Id, Name = F(r, "memberName", p.Name), LastTime = now, UpdateTime = now });
            State.Clubs.Add(club);
            p.Items["DriftClub"] = p.Item("DriftClub") - 1;
            Touch(club);
            return Ok(new { club = ClubInfoJson(club, true) });
        }

        private Reply ClubJoin(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            string wanted = F(r, "club").Trim();
            var club = State.Clubs.FirstOrDefault(c => string.Equals(c.Name, wanted, StringComparison.OrdinalIgnoreCase) || c.ID.ToString() == wanted);
            if (club == null) return Ok(new { error = "Club not found" });
            if (club.Members.Any(m => m.ProfileID == p.Id)) return Ok(new { message = "You are already a member of " + club.Name });
            if (!club.IsPublic && club.OwnerId != p.Id && F(r, "password") != club.Password) return Ok(new { error = "Wrong password!" });
            var old = ClubOf(p.Id);
            if (old != null) { old.Members.RemoveAll(m => m.ProfileID == p.Id); Touch(old); }
            long now = Stamp();
            club.Members.Add(new ClubMember { ProfileID = p.Id, Name = F(r, "name", p.Name), LastTime = now, UpdateTime = now });
            club.UpdateTimeMemberInfo = now;
            Touch(club);
            return Ok(new { message = "You joined " + club.Name });
        }

        private Reply ClubLeave(ReceivedRequest r)
        {
            string id = Key(F(r, "userID"));
            var club = ClubOf(id);
            if (club == null) return Ok(new { error = "You are not in a club" });
            club.Members.RemoveAll(m => m.ProfileID == id);
            club.UpdateTimeMemberInfo = Stamp();
            Touch(club);
            return Ok(new { message = "You left " + club.Name });
        }

        private Reply ClubLock(ReceivedRequest r)
        {
            string id = Key(F(r, "userID"));
            var club = State.Clubs.FirstOrDefault(c => c.ID == FI(r, "clubID"));
            if (club == null || club.OwnerId != id) return Ok(new { error = "Only the club owner can do this" });
            club.IsPublic = string.Equals(F(r, "isPublic"), "true", StringComparison.OrdinalIgnoreCase);
            Touch(club);
            return Ok(new { });
        }

        private Reply ClubKick(ReceivedRequest r)
        {
            string id = Key(F(r, "userID"));
            var club = OwnedClub(id);
            if (club == null) return Ok(new { error = "Only the club owner can do this" });
            var ids = (JsonNode.Parse(F(r, "memberIDs", "[]")) as JsonArray ?? new JsonArray()).Select(x => Key(x?.GetValue<string>())).ToList();
            int removed = club.Members.RemoveAll(m => m.ProfileID != id && ids.Contains(m.ProfileID));
            club.UpdateTimeMemberInfo = Stamp();
            Touch(club);
            return Ok(new { message = removed + " member(s) removed" });
        }

        private Reply ClubMemberName(ReceivedRequest r)
        {
            string id = Key(F(r, "userID")), name = F(r, "name");
            P(id).Name = name;
            foreach (var club in State.Clubs)
                foreach (var m in club.Members.Where(m => m.ProfileID == id)) { m.Name = name; m.UpdateTime = Stamp(); club.UpdateTimeMemberInfo = m.UpdateTime; Touch(club); }
            return Ok(new { message = "OK" });
        }

        private Reply ClubSearch(ReceivedRequest r)
        {
            string text = F(r, "txtSearch").Trim();
            if (State.ClubsUpdateTime == 0) State.ClubsUpdateTime = Stamp();
            var found = State.Clubs.Where(c => text.Length == 0 || c.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(c => c.Point).Select(c => new { club = ClubJson(c, false), count = c.Members.Count }).ToList();
            return Ok(new { driftClubs = found, refreshInterval = SV("ClubRefreshInterval", "30000"), lastUpdateTime = State.ClubsUpdateTime.ToString() });
        }

        private Reply ClubEventPost(ReceivedRequest r, bool upgrade)
        {
            var p = P(F(r, "userID"));
            var club = State.Clubs.FirstOrDefault(c => c.ID == FI(r, "club"));
            if (club == null || club.OwnerId != p.Id) return Ok(new { error = "Only the club owner can do this" });
            if (upgrade && (club.Event == null || club.Event.ID != FI(r, "event"))) return Ok(new { error = "Event not found" });
            if (!upgrade && club.Event != null) return Ok(new { error = "Your club already has an event" });
            int type = FI(r, "type");
            var t = (S("ClubEventTypes") as JsonObject)?[type.ToString()];
            if (t == null) return Ok(new { error = "Unknown event type" });
            string entitlement = t["Entitlement"]?.GetValue<string>() ?? "";
            if (entitlement.Length > 0 && p.Item(entitlement) < 1) return Ok(new { error = "You have not bought this event" });
            if (entitlement.Length > 0) p.Items[entitlement] = p.Item(entitlement) - 1;
            long now = Stamp();
            var e = upgrade ? club.Event : new ClubEvent { ID = State.NextEventId++, CreationTime = now, Start = now };
            e.Type = type;
            e.Title = F(r, "title");
            e.Description = F(r, "description");
            e.End = e.Start + (long)(t["Days"]?.GetValue<double>() ?? 7) * 86400000L;
            e.NumberOfWinners = t["NumberOfWinners"]?.GetValue<int>() ?? 1;
            if (t["Cars"] is JsonArray cars) e.Cars = cars.Select(c => c.GetValue<string>()).ToList();
            if (r.Files.TryGetValue("image", out var image)) e.Image = image;
            e.UpdateTime = now;
            club.Event = e;
            Touch(club);
            return Ok(new { club_event = EventJson(club, e) });
        }

        private Reply GetNews(ReceivedRequest r)
        {
            string user = Key(r.Field("userId"));
            if (user.Length > 0 && !string.IsNullOrEmpty(r.Field("msgText")))
                State.SupportMessages.Add(new SupportMessage { UserID = user, Message = r.Field("msgText"), Time = NowMs().ToString() });
            var support = user.Length == 0 ? null : State.SupportMessages.Where(m => m.UserID == user)
                .Select(m => new { Text = m.Message, m.Time, m.IsAdmin }).ToList();
            return Ok(new { News = SV("News", ""), NextUpdate = SV("NewsNextUpdate", 60), SupportMessages = support });
        }

        private Reply PostSupport(ReceivedRequest r)
        {
            var p = P(F(r, "userID"));
            if (r.Field("playerName") != null && p.Name.Length == 0) p.Name = F(r, "playerName");
            if (!string.IsNullOrEmpty(r.Field("message")))
                State.SupportMessages.Add(new SupportMessage { UserID = p.Id, Message = r.Field("message"), Time = NowMs().ToString() });
            var mine = State.SupportMessages.Where(m => m.UserID == p.Id).Skip(Math.Max(0, FI(r, "from")))
                .Select(m => new { m.Message, m.Time, m.AdminName }).ToList();
            return Ok(new { Messages = mine, NextUpdate = SV("SupportNextUpdate", 5), Reset = false });
        }
    }
}
