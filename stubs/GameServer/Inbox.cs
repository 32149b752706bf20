// Stand-in for the game's inbox service: a websocket at /inbox carrying "Type:json" lines (the protocol of src/InboxManager.cs).
// It keeps friendships, private messages, news reads and car gifts, pushes what changed to the players connected, and answers
// server-time requests, flagging a client whose clocks run ahead of the server's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>A link between two players: A asked B ("request"), both are "friends", or A blocked B ("blocked").</summary>
    public class Friendship { public string A = "", B = "", Status = "friends"; }

    public class InboxMessage
    {
        public string userID = "", name = "", to = "", message = "", time = "", type = "";
        public bool read;
        public HashSet<string> DeletedFor = new HashSet<string>();
    }

    public class Gift
    {
        public long id;
        public string from = "", fromName = "", to = "", toName = "", productID = "", time = "";
        public int status; // GiftStatus: 0 pending, 1 accepted, 2 refused
    }

    /// <summary>What the inbox keeps. Lock on Server.State while reading it as the game runs.</summary>
    public class InboxState
    {
        public List<Friendship> Friendships = new List<Friendship>();
        public List<InboxMessage> Messages = new List<InboxMessage>();
        public List<Gift> Gifts = new List<Gift>();
        /// <summary>Cars each player owns for gifting: player id -> product id -> count.</summary>
        public Dictionary<string, Dictionary<string, int>> Items = new Dictionary<string, Dictionary<string, int>>();
        public Dictionary<string, List<string>> NewsRead = new Dictionary<string, List<string>>();
        /// <summary>Every line the players sent, in arrival order (user id, line).</summary>
        public List<KeyValuePair<string, string>> Received = new List<KeyValuePair<string, string>>();
        public long NextGiftId = 1;

        public Dictionary<string, int> ItemsOf(string id)
        {
            if (!Items.TryGetValue(id, out var d)) Items[id] = d = new Dictionary<string, int>();
            return d;
        }
    }

    public sealed partial class Server
    {
        public InboxState Inbox { get; } = new InboxState();

        private class InboxClient
        {
            public WebSocket Socket;
            public string UserId;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
            /// <summary>Per server-time request kind: the server's clock and the client's clocks at its last request.</summary>
            public readonly Dictionary<string, (long server, long tick, double time)> Clocks = new Dictionary<string, (long, long, double)>();
        }

        private readonly List<InboxClient> inboxClients = new List<InboxClient>();

        /// <summary>The players with an authenticated inbox connection.</summary>
        public bool IsInboxOnline(string id) { lock (State) return Online(Key(id)); }

        private bool Online(string id) { lock (inboxClients) return inboxClients.Any(c => c.UserId == id && c.Socket.State == WebSocketState.Open); }

        private async Task InboxSession(HttpListenerContext ctx)
        {
            WebSocket ws;
            try { ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket; }
            catch (Exception) { try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { } return; }
            var client = new InboxClient { Socket = ws };
            lock (inboxClients) inboxClients.Add(client);
            var buffer = new byte[16384];
            try
            {
                while (ws.State == WebSocketState.Open && listener != null)
                {
                    var text = new StringBuilder();
                    WebSocketReceiveResult got;
                    do
                    {
                        got = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (got.MessageType == WebSocketMessageType.Close) break;
                        text.Append(Encoding.UTF8.GetString(buffer, 0, got.Count));
                    } while (!got.EndOfMessage);
                    if (got.MessageType == WebSocketMessageType.Close) break;
                    List<(InboxClient, string)> outgoing;
                    lock (State) outgoing = InboxLine(client, text.ToString());
                    foreach (var (to, line) in outgoing) await SendLine(to, line);
                }
            }
            catch (Exception) { }
            finally
            {
                lock (inboxClients) inboxClients.Remove(client);
                if (client.UserId != null)
                {
                    List<(InboxClient, string)> outgoing;
                    lock (State) outgoing = OnlineNotice(client.UserId, false);
                    foreach (var (to, line) in outgoing) await SendLine(to, line);
                }
                try { if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived) await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
                ws.Dispose();
            }
        }

        private static async Task SendLine(InboxClient to, string line)
        {
            await to.SendLock.WaitAsync();
            try { if (to.Socket.State == WebSocketState.Open) await to.Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(line)), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception) { }
            finally { to.SendLock.Release(); }
        }

        private static string Line(string type, object data) { return type + ":" + JsonSerializer.Serialize(data, Json); }

        private List<InboxClient> ClientsOf(string id) { lock (inboxClients) return inboxClients.Where(c => c.UserId == id).ToList(); }

        /// <summary>Handles one line of a connection; returns the lines to send and to whom.</summary>
        private List<(InboxClient, string)> InboxLine(InboxClient client, string line)
        {
            var outgoing = new List<(InboxClient, string)>();
            int colon = line.IndexOf(':');
            if (colon < 0) return outgoing;
            string type = line.Substring(0, colon);
            JsonObject data = (JsonNode.Parse(line.Substring(colon + 1)) as JsonObject) ?? new JsonObject();
            string S(string name) => data[name]?.ToString() ?? "";
            Inbox.Received.Add(new KeyValuePair<string, string>(client.UserId ?? "", line));

            if (type == "IMAuthenticate")
            {
                string id = Key(S("userID"));
                if (id.Length == 0 || S("accessToken").Length == 0) { outgoing.Add((client, Line("IMWelcome", new { error = "Missing token or user id" }))); return outgoing; }
                var p = P(id);
                if (S("name").Length > 0) p.Name = S("name");
                p.LastOnline = NowS();
                client.UserId = id;
                outgoing.Add((client, Line("IMWelcome", new { serverTime = NowMs().ToString(), reviewBan = p.ReviewBan, avatarBan = p.AvatarBan, giftBan = p.GiftBan })));
                outgoing.AddRange(OnlineNotice(id, true));
                return outgoing;
            }
            string me = client.UserId;
            if (me == null) return outgoing;
            switch (type)
            {
                case "IMRequestFriends": outgoing.Add((client, FriendsLine(me))); break;
                case "IMRequestMessages":
                    outgoing.Add((client, Line("IMResponeMessages", new { messages = Inbox.Messages.Where(m => (m.userID == me || m.to == me) && !m.DeletedFor.Contains(me)).Select(MessageJson).ToList() })));
                    break;
                case "IMRequestNews":
                    {
                        long.TryParse(S("from"), out long from);
                        var news = (Settings["InboxNews"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                            .Where(n => long.TryParse(n["createTime"]?.ToString(), out long t) && t > from).Select(n => n.DeepClone()).ToList();
                        string last = news.Select(n => n["createTime"].ToString()).DefaultIfEmpty(from.ToString()).Max(t => long.Parse(t)).ToString();
                        outgoing.Add((client, Line("IMResponeNews", new { news, lastTime = last })));
                        break;
                    }
                case "IMUserNewsRead":
                    if (!Inbox.NewsRead.TryGetValue(me, out var read)) Inbox.NewsRead[me] = read = new List<string>();
                    read.Add(S("newsID"));
                    break;
                case "IMSendMessage":
                    {
                        string to = Key(S("to"));
                        var m = new InboxMessage { userID = me, name = P(me).Name, to = to, message = S("message"), type = S("type"), time = Stamp().ToString() };
                        Inbox.Messages.Add(m);
                        foreach (var c in ClientsOf(to)) outgoing.Add((c, Line("IMMessage", MessageJson(m))));
                        break;
                    }
                case "IMReadMessages":
                    foreach (var m in Inbox.Messages.Where(m => m.to == me && m.userID == Key(S("friendID")))) m.read = true;
                    break;
                case "IMDeleteFriendChat":
                    {
                        string other = Key(S("friendID"));
                        long until = long.TryParse(S("time"), out long t) ? t : long.MaxValue;
                        foreach (var m in Inbox.Messages.Where(m => ((m.userID == me && m.to == other) || (m.userID == other && m.to == me)) && long.Parse(m.time) <= until))
                            m.DeletedFor.Add(me);
                        break;
                    }
                case "IMAcceptFriend":
                    {
                        string other = Key(S("friendID"));
                        var f = Inbox.Friendships.FirstOrDefault(x => x.A == other && x.B == me && x.Status == "request");
                        if (f != null) { f.Status = "friends"; outgoing.AddRange(FriendsLines(me, other)); }
                        break;
                    }
                case "IMDeleteFriendRequest":
                    {
                        string other = Key(S("friendID"));
                        Inbox.Friendships.RemoveAll(x => x.A == other && x.B == me && x.Status == "request");
                        outgoing.AddRange(FriendsLines(me));
                        break;
                    }
                case "IMUnBlockFriend":
                    {
                        string other = Key(S("friendID"));
                        Inbox.Friendships.RemoveAll(x => x.A == me && x.B == other && x.Status == "blocked");
                        outgoing.AddRange(FriendsLines(me));
                        break;
                    }
                case "IMGetServerTime":
                case "IMGetServerTime2":
                    outgoing.Add((client, Line(type == "IMGetServerTime2" ? "IMGetServerTimeReply2" : "IMGetServerTimeReply", new { serverTime = NowMs().ToString(), speedHacker = SpeedHacker(client, type, data), message = "" })));
                    break;
                case "IMRequestGifts": outgoing.Add((client, GiftsLine(me))); break;
                case "IMSendGift":
                    {
                        string to = Key(S("to"));
                        Inbox.Gifts.Add(new Gift
                        {
                            id = Inbox.NextGiftId++, from = me, fromName = P(me).Name, to = to, toName = S("toName"), productID = S("productID"), time = Stamp().ToString(),
                        });
                        foreach (var id in new[] { me, to }) foreach (var c in ClientsOf(id)) outgoing.Add((c, GiftsLine(id)));
                        break;
                    }
                case "IMClaimGift":
                    {
                        long.TryParse(S("id"), out long id);
                        var g = Inbox.Gifts.FirstOrDefault(x => x.id == id && x.to == me && x.status == 0);
                        if (g == null) break;
                        g.status = S("response") == "1" ? 1 : 2;
                        if (g.status == 1) { var items = Inbox.ItemsOf(me); items[g.productID] = (items.TryGetValue(g.productID, out int n) ? n : 0) + 1; }
                        foreach (var u in new[] { g.from, g.to }) foreach (var c in ClientsOf(u)) outgoing.Add((c, GiftsLine(u)));
                        break;
                    }
            }
            return outgoing;
        }

        /// <summary>
        /// How far the client's clocks moved since its last request of this kind, against the server's own clock: its tick
        /// count, its local time, and its frame clock, which waits 30 s (60 s for the second kind) after a reply before asking
        /// again. Clocks that ran more than a quarter ahead (past 2 s of network slack) mark a speed hacker.
        /// </summary>
        private static bool SpeedHacker(InboxClient client, string type, JsonObject data)
        {
            long now = Environment.TickCount64, tick = data["clientTick"]?.GetValue<long>() ?? 0;
            double time = data["clientTime"]?.GetValue<double>() ?? 0;
            bool hacker = false;
            if (client.Clocks.TryGetValue(type, out var last))
            {
                double moved = Math.Max(Math.Max(unchecked((int)tick - (int)last.tick), (time - last.time) * 86400000.0), type == "IMGetServerTime2" ? 60000 : 30000);
                hacker = moved > (now - last.server) * 1.25 + 2000;
            }
            client.Clocks[type] = (now, tick, time);
            return hacker;
        }

        private object MessageJson(InboxMessage m) { return new { m.userID, m.name, m.to, m.message, m.time, m.type }; }

        private List<(InboxClient, string)> OnlineNotice(string id, bool online)
        {
            var outgoing = new List<(InboxClient, string)>();
            foreach (var f in Inbox.Friendships.Where(x => x.Status == "friends" && (x.A == id || x.B == id)))
                foreach (var c in ClientsOf(f.A == id ? f.B : f.A)) outgoing.Add((c, Line("IMFriendOnline", new { friendID = id, isOnline = online })));
            return outgoing;
        }

        private List<(InboxClient, string)> FriendsLines(params string[] ids)
        {
            var outgoing = new List<(InboxClient, string)>();
            foreach (var id in ids) foreach (var c in ClientsOf(id)) outgoing.Add((c, FriendsLine(id)));
            return outgoing;
        }

        private string FriendsLine(string me)
        {
            var list = new List<object>();
            foreach (var f in Inbox.Friendships)
            {
                bool request = f.Status == "request" && f.B == me, friends = f.Status == "friends" && (f.A == me || f.B == me), blocked = f.Status == "blocked" && f.A == me;
                if (!request && !friends && !blocked) continue;
                string other = f.A == me ? f.B : f.A;
                var unread = Inbox.Messages.Where(m => m.userID == other && m.to == me && !m.read && !m.DeletedFor.Contains(me)).ToList();
                list.Add(new
                {
                    friendID = other, name = P(other).Name, isOnline = Online(other), isRequest = request, isBlocked = blocked,
                    UnReadMessageCount = unread.Count(m => m.type != "banWarning"), UnReadWarningCount = unread.Count(m => m.type == "banWarning"),
                    lastNewMsgTime = unread.Select(m => m.time).LastOrDefault() ?? "0",
                });
            }
            return Line("IMResponeFriends", new { friends = list });
        }

        private string GiftsLine(string me)
        {
            return Line("IMResponeGifts", new
            {
                gifts = Inbox.Gifts.Where(g => g.from == me || g.to == me).ToList(),
                items = Inbox.ItemsOf(me).Select(kv => new { produdctID = kv.Key, quantity = kv.Value }).ToList(),
            });
        }
    }
}
